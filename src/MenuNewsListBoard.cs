/*
 * One row of the news list, showing an update date and a caption.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuNewsListBoard : MonoBehaviour 
{
	[SerializeField] Text update;
	[SerializeField] Text caption;

	/// <summary>
	/// Every hyphen becomes a slash; a date in any other format passes through unchanged.
	/// </summary>
	public void SetUpdate(string update)
	{
		//2017-7-12=>2017/7/12に変形

		this.update.text = update.Replace('-', '/');
	}

	public void SetCaption(string caption)
	{
		this.caption.text = caption;
	}
}
