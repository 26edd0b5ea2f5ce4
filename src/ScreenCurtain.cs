using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScreenCurtain : SingletonMonoBehaviour<ScreenCurtain>
{
	[SerializeField] Image[] curtains;
	private bool isAction;
	private Color endColor;
	
	/// <summary>
	/// 現在設定されている画面暗幕を、指定した色に変更
	/// </summary>
	/// <param name="actionTime"></param>
	/// <param name="endColor"></param>
	public void ChangeCurtain(float actionTime, Color endColor)
	{
		// Starts from curtain 0's current colour, so the change is smooth from whatever is
		// showing.
		StartCoroutine(CurtainAnimation(0, actionTime, curtains[0].color, endColor));
	}

	/// <summary>
	/// 画面暗幕を変更する
	/// </summary>
	/// <param name="actionId"></param>
	/// <param name="actionTime"></param>
	/// <param name="startColor"></param>
	/// <param name="endColor"></param>
	public void ChangeCurtain(int actionId, float actionTime, Color startColor, Color endColor)
	{
		StartCoroutine(CurtainAnimation(actionId, actionTime, startColor, endColor));
	}

	/// <summary>
	/// アニメ
	/// </summary>
	/// <param name="actionTime"></param>
	/// <param name="endColor"></param>
	/// <returns></returns>
	public IEnumerator CurtainAnimation(float actionTime, Color endColor)
	{
		yield return StartCoroutine(CurtainAnimation(0, actionTime, curtains[0].color, endColor));
	}

	public IEnumerator CurtainAnimation(int actionId, float actionTime, Color startColor, Color endColor)
	{
		if(actionId < 0 || curtains.Length <= actionId)
			yield break;

		curtains[actionId].color = startColor;
		curtains[actionId].enabled = true;
		// endColor field holds the most recently requested target; a running fade keeps its own.
		this.endColor = endColor;
		if (0 < actionTime)
		{
			// While one timed fade runs, other timed fades wait for it to finish
			// before animating.
			while(isAction)
				yield return null;

			isAction = true;

			var time = 0f;
			while (time < actionTime)
			{
				curtains[actionId].color = Color.Lerp(startColor, endColor, time / actionTime);
				time += Time.deltaTime;
				yield return null;
			}
			curtains[actionId].color = endColor;
			// A fully transparent curtain is disabled so it doesn't draw.
			curtains[actionId].enabled = endColor.a > 0;

			isAction = false;
		}
		else
		{
			curtains[actionId].color = this.endColor;
			curtains[actionId].enabled = this.endColor.a > 0;
		}
	}

	// 開放　終了
	public void Release(int actionId)
	{
		curtains[actionId].enabled = false;
	}
}
