using UnityEngine;
using System.Collections.Generic; // List<>使うのに必要(追加)

/// <summary>
/// 任意のフラグ用構造体
/// </summary>
public struct Bool
{
	
	#region public property
	/// <summary>
	/// フラグのid
	/// </summary>
	public int Index { get; private set; }
	
	/// <summary>
	/// 任意のフラグがあるかどうか
	/// </summary>
	public bool IsFlag { get { return (NameList.Count > 0); } }
	
	/// <summary>
	/// keyのリスト
	/// </summary>
	public List<string> NameList { get; set; }
	#endregion

	#region public method
	/// <summary>
	/// 初期化を行う
	/// <para>id : フラグを立てる場所</para>
	/// </summary>
	/// <param name="id"></param>
	public void Init (int id)
	{
		// Init must be called before anything else. A default struct has NameList set to null, so
		// IsFlag and RemoveName would throw.
		Index = id;
		// Bool is a struct, so Init called on a copy does not affect the original. The copies do
		// share the same list reference once they are made.
		NameList = new List<string>();
	}

	/// <summary>
	/// フラグを削除する
	/// <para>name : 削除するフラグのキー</para>
	/// </summary>
	/// <param name="name"></param>
	public void RemoveName (string name)
	{
		// Only the first matching key is removed. An absent key does nothing.
		NameList.Remove (name);
	}
	#endregion
}
