using UnityEngine;
using System;

/// <summary>
/// Androidの戻る処理を行うクラス
/// </summary>
public class AndroidBack : SingletonMonoBehaviour<AndroidBack>
{
	/// <summary>
    /// 戻る処理発火のイベント
    /// </summary>
	event Action BackEvent;
	
	/// <summary>
	/// 更新.<br />
	/// Updates this instance.
	/// </summary>
	void Update()
	{
		// Input.GetKeyDown is true only on the frame the key is pressed, so a held Escape invokes the
		// handler once per press.
		if ( Input.GetKeyDown( KeyCode.Escape ) )
		{
			if ( this.BackEvent != null )
			{
				this.BackEvent();
			}		
		}	
	}

	/// <summary>
	/// 戻るイベントのセット.<br />
	/// Sets the back event.
	/// </summary>
	/// <param name='backEvent'>セットするイベント</param>
	public void SetBackEvent( Action backEvent )
	{
		// Replaces any earlier handler rather than adding to it, so only the last caller's action
		// runs.
		this.BackEvent = backEvent;
	}
	
}
