using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// アニメーションでSEを鳴らすためのクラス
/// </summary>
public class AnimeSoundHelper : MonoBehaviour
{
	#region パブリック変数
	/// <summary>
	/// 鳴らすSE
	/// </summary>
	public DelaySound[] delaySounds;
	#endregion

	#region ステート
	/// <summary>
	/// 鳴らすサウンド群
	/// </summary>
	[Serializable]
	public class DelaySound
	{
		public string seName;
		public float delayTime;
	}
	#endregion


	#region プライベート処理
	/// <summary>
	/// 有効化時.
	/// </summary>
	void OnEnable()
	{
		// Every entry gets its own coroutine, so the sounds play independently; a null array
		// throws here when the object is enabled.
		foreach (var delaySound in this.delaySounds)
		{
			StartCoroutine(DelayPlay(delaySound));
		}		
	}

	/// <summary>
	/// しばらくしてから再生する.<br />
	/// Delays the play.
	/// </summary>
	/// <returns>The play.</returns>
	/// <param name="delaySound">Delay sound.</param>
	IEnumerator DelayPlay(DelaySound delaySound)
	{
		// The delay counts from each enable, so disabling and re-enabling the object restarts
		// every sound from the beginning.
		yield return new WaitForSeconds(delaySound.delayTime);

		// The effect is skipped when the sound manager singleton does not exist.
		if( CriSoundManager.Instance != null )
        {
            CriSoundManager.Instance.PlayLocal( delaySound.seName, false );
        }       
	}
	#endregion
}
