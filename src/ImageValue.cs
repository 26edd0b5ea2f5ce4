/*
 * Draws an integer as a row of digit Images cloned from a template, optionally counting up or down
 * toward a target. Awake builds one slot per character of the widest possible value. SetVal and
 * SetValue store the target and run UpdateCR, which steps NowVal each frame through UpdateVal.
 * Each step formats the number, AllSetFigure maps its characters to sprites and positions, and
 * UpdAllVal re-lays the row around its origin.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ImageValue : MonoBehaviour
{
	Image[] figureVal;
	public int NowVal{ get; set;}
	public bool SkipFlag{ get; set;}

	[SerializeField]
	Sprite[] valSpr = new Sprite[1];

	[SerializeField]
	private Image imgBase;

	[SerializeField]
	private bool transeVal = true;

	[SerializeField]
	private bool commaFlag  = false;

	[SerializeField]
	private bool zeroFlag  = false;

	[SerializeField]
	private bool alignCenterFlag = false;

	[SerializeField]
	private bool alignRightFlag = false;

	[SerializeField]
	private float commaX  = 6f;

	[SerializeField]
	private float commaY  = -14f;

	[SerializeField]
	private bool plusVal  = false;

	[SerializeField]
	private float countupTime  = 5f;

	[SerializeField]
	private int maxValue  = 999999999;

	[SerializeField]
	private float zeroAlpha  = 0.5f;
	private int nextVal;
	private int maxFigure;

	[SerializeField]
	private float spaceX;

	[SerializeField]
	private int defaultValue;

	private Vector3 defaultPos;

	// Use this for initialization
	void Awake()
	{
		var img =this.GetComponent<Image>();
		if (img != null) 
		{
			img.enabled = false;
		}

		defaultPos = transform.localPosition;

		SetStartVal (defaultValue, maxValue);
	}


	void Start()
	{

	}

	/// <summary>
	/// Animated update; callers can yield on this until NowVal reaches val.
	/// </summary>
	public IEnumerator SetVal(int val)
	{
		nextVal = val;
		yield return StartCoroutine (UpdateCR ()); 
	}

	/// <summary>
	/// Immediate update: SkipFlag makes the first UpdateVal call jump straight to val.
	/// </summary>
	public void SetValue(int val)
	{
		SkipFlag = true;
		nextVal = val;
		StartCoroutine (UpdateCR ()); 
	}


	public void SetStartVal(int start, int maxVal)
	{
		string tmp = maxVal.ToString ();

		if (commaFlag) {
			tmp = string.Format ("{0:#,###0}",maxVal); 
		}

		// The slot count comes from the formatted maximum; e.g. 999999999 gives 9 slots, or 11
		// with commas. Shorter strings later hide the surplus slots.
		figureVal = new Image[tmp.Length];
		maxFigure = tmp.Length;

		float nowX = 0f; //まずは基点はXが０

		for (int i = 0; i < tmp.Length; i++) 
		{

			Image img = Instantiate(imgBase);
			figureVal [i] = img;
			figureVal [i].transform.SetParent (this.transform);

			nowX = SetValFigure (i, 48, nowX); //まずは基点さだめるように0で更新
		}


		SetValue (start);
	}

	private float SetValFigure(int i, int vl, float nowX)
	{
		Image img = figureVal [i];

		int spr = 0;
		float offX = 0f;
		float offY = 0f;

		float transeCol = 1.0f;

		// vl is an ASCII code. 95 '_' is a padding zero drawn at zeroAlpha when transeVal is set,
		// and 48 to 57 are digits on sprites 0 to 9. 44 ',' uses sprite 10, offset by commaX and
		// commaY, and 43 '+' uses sprite 11.
		if (vl == 95) 
		{
			spr = 0;
			if (transeVal) {
				transeCol = zeroAlpha;
			}
		}
		else if (48 <= vl && vl <= 57)
		{
			spr = vl - 48;
		}
		else if (44 == vl)
		{
			spr = 10;

			offX = commaX;
			offY = commaY;
		}  
		else if (vl == 43) 
		{
			spr = 11;
		}

		img.sprite = valSpr [spr];
		img.preserveAspect = true;
		img.SetNativeSize ();
		Color col = img.color;
		col.a = transeCol;
		img.color = col;
		img.transform.localScale = Vector3.one;

		var pos = img.rectTransform.localPosition;

		//基点xに足していく。足し算で直接代入
		nowX += img.preferredWidth + spaceX;

		// Each glyph sits at the running right edge, so the returned X is the width so far,
		// including one spaceX per glyph.
		pos.x = nowX + offX;
		pos.y = offY;

		img.rectTransform.localPosition = pos;

		return nowX;
	}

	float AllSetFigure(float nowX, string nowValStr)
	{
		for (int i = 0; i < maxFigure; i++) 
		{
			if (nowValStr.Length <= i) 
			{
				figureVal [i].enabled = false;
			} 
			else 
			{
				figureVal [i].enabled = true;
				nowX = SetValFigure (i , nowValStr[i], nowX );
			}

		}
		return nowX;
	}


	float UpdAllVal(float nowX, string nowValStr)
	{
		if (alignCenterFlag) 
		{
			// The first pass measured the width from zero. Starting at minus half of it makes the
			// row straddle the local origin.
			nowX = (-(nowX) / 2f) - figureVal [0].preferredWidth / 4;
			nowX = AllSetFigure (nowX, nowValStr); 
		} 
		else if (alignRightFlag) 
		{
			var pos = transform.localPosition;

			Vector3 sc = this.transform.localScale;

			// Right and default alignment also move the whole object from its Awake position by
			// half the measured width, in opposite directions.
			pos.x = defaultPos.x - ((nowX - spaceX) / 2f) + figureVal [0].preferredWidth * sc.x / 2f;
			transform.localPosition = pos;



			nowX = (-(nowX) / 2f) - figureVal [0].preferredWidth / 4;
			nowX = AllSetFigure (nowX, nowValStr); 
		}
		else
		{
			var pos = transform.localPosition;
			pos.x = defaultPos.x + ((nowX - spaceX) / 2f) - figureVal [0].preferredWidth / 2f;
			transform.localPosition = pos;


			nowX = (-(nowX) / 2f) - figureVal [0].preferredWidth / 4;
			nowX = AllSetFigure (nowX, nowValStr); 
		}

		return nowX;
	}




	IEnumerator UpdateCR()
	{
		// Splits the gap into 60 × countupTime steps, truncated; e.g. 0 to 3000 with countupTime 5
		// gives 10 per frame. A gap under 300 truncates to 0 and is forced to a step of 1.
		var addVal = (int)((nextVal - NowVal) / (60f * countupTime));

		if (addVal == 0) 
		{
			if (nextVal < NowVal) {

				addVal = -1;
			} 
			else if (nextVal > NowVal) {

				addVal = 1;
			}
		}

		// One step runs before the loop, so an equal target, where addVal stays 0, still redraws
		// once.
		UpdateVal (ref addVal);

		while (addVal != 0) 
		{
			UpdateVal (ref addVal);
			yield return null;
		}
	}


	private void UpdateVal(ref int addVal)
	{
		NowVal += addVal;

		if (addVal < 0) {
			if (NowVal < nextVal) {
				NowVal = nextVal;
				addVal = 0;
			}
		} else {
			if (NowVal > nextVal) {
				addVal = 0;
				NowVal = nextVal;
			}
		}

		if (SkipFlag) {
			NowVal = nextVal;
			addVal = 0;
			SkipFlag = false;
		}


		string tmp = NowVal.ToString ();

		if (commaFlag) {

			tmp = string.Format ("{0:#,###0}", NowVal);

		} else if (zeroFlag) {
			// Pads with '_', drawn as a faded zero, up to the digit count of maxValue. It is
			// skipped when commaFlag is set.
			tmp = tmp.PadLeft (maxValue.ToString ().Length, '_');
		}

		if (plusVal) {
			// plusVal replaces any comma or padding format with a plain '+' and the number.
			tmp = string.Format("+{0}", NowVal);
		}

		float nowX = 0;
		nowX = AllSetFigure (nowX, tmp);
		UpdAllVal (nowX, tmp);
	}
}
