/*
 * Draws an integer as a row of digit images, picking each sprite from a list indexed by digit
 * value and laying the images out right-, left- or center-aligned around a base position.
 * SetSprite does all the work: it zero-pads the value to the image count, enables the needed
 * images, positions them with optional half-gaps for up to two separator images, places the
 * optional leading and trailing images, tints everything, and records the value. CountUp animates
 * from the recorded value to a target by calling SetSprite every frame. The setters for the
 * separator flag and sprites only store state that the next SetSprite call reads.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using UniLinq;

public class NumberSpriteController : MonoBehaviour
{
	/// <summary>
	/// Must hold the sprites for digits 0 through 9 in order, since each character of the padded
	/// value is parsed and used as the index.
	/// </summary>
	[SerializeField]
	private List<Sprite> numberSprites = new List<Sprite>();

	/// <summary>
	/// Index 0 is the most significant digit; the array length fixes the padded width, so five
	/// images turn 42 into 00042 before leading images are hidden.
	/// </summary>
	[SerializeField]
	private Image[] numberImages;

	[SerializeField]
	private LocateType locateType;

	[SerializeField]
	private Vector3 basePosition;

	[SerializeField]
	private float margin;

	//  区切りありなしフラグ
	[SerializeField]
	private bool isDeliminated;

	//  区切り記号の間隔
	[SerializeField]
	private float deliminateMargin = 10;

	// 区切り画像
	[SerializeField]
	private Image deliminateImage;

	[SerializeField]
	private Image deliminateImage2;

	// 数値のカウントアップ演出時間
	[SerializeField]
	private float countUpSecond = 1;

	//  現在の数値
	private int currentValue;

	// 区切り記号間の数値
	[SerializeField]
	private int deliminateDigit = 3;

	/// <summary>
	/// Counted from the right like deliminateDigit: with six images and the default 6, the second
	/// separator index is 0, which CalcDeliminatorPosition turns into the zero vector.
	/// </summary>
	[SerializeField]
	private int deliminate2Digit = 6;

	// 単位画像
	[SerializeField]
	private Image lastObject;

	[SerializeField]
	private float lastObjectOffsetX;

	[SerializeField]
	private Image firstObject;

	[SerializeField]
	private float firstObjectOffsetX;

	// スプライト設定
	public void SetSprite(int value, bool isZeroFill = false, bool isGray = false)
	{
		// 数値の桁数
		var digit = 0;

		// 数値表示可能な桁数
		var maxDigit = numberImages.Length;

		// 数値の桁数
		var maxValueDigit = value.ToString().Length;

		// フォーマットする
		string format = string.Format("{{0:D{0}}}", maxDigit);
		// With four images the format becomes {0:D4}, so 42 becomes "0042" and each character then
		// selects one sprite.
		string formatValue = string.Format(format, value);

		//	スプライト設定
		for(var i = 0; i < maxDigit; i++)
		{
			// 数値を0埋めするかしないか
			if (maxDigit - i - 1 >= maxValueDigit)
			{
				// Positions left of the value's own digits show only when zero-filling; the
				// rightmost image always counts as a value digit because any value has at least
				// one character, so at least one image stays enabled.
				numberImages[i].enabled = isZeroFill;
			}
			else
			{
				numberImages[i].enabled = true;
			}

			// スプライト差し替え
			numberImages[i].sprite = numberSprites[int.Parse(formatValue[i].ToString())];

			// 何桁目から有効になっているかチェック
			if (numberImages[i].enabled)
			{
				// Ends as the number of visible images, e.g. 2 for 42 without zero fill, and
				// drives the left and center offsets.
				digit++;
			}

		}

		// 区切りの間隔
		float deliminateMarginHalfLeft = 0;
		float deliminateMarginHalfRight = 0;

		// 区切り開始設置インデックス
		var deliminateIndex = maxDigit - deliminateDigit;
		// With six images and deliminateDigit 3, the first separator falls before image 3, between
		// the thousands and hundreds digits.
		var deliminate2Index = maxDigit - deliminate2Digit;

		//  区切ありなしフラグ
		if (isDeliminated)
		{
			// Separator visibility follows maxValueDigit, the character count of value, not the
			// number of images shown.
			SetDeliminateImage(maxValueDigit);
		}
		else
		{
			// 区切り画像を非表示に
			if (deliminateImage != null)
			{
				deliminateImage.gameObject.SetActive(false);
			}

			if (deliminateImage2 != null)
			{
				deliminateImage2.gameObject.SetActive(false);
			}
		}

		// 配置
		if (locateType == LocateType.Right)
		{
			// 右寄せ
			for (int i = 0; i < maxDigit; i++)
			{
				if (isDeliminated && deliminateIndex == i)
				{
					// Once a separator index is passed, its half-gap stays added for every later
					// image, so images right of it shift by half of deliminateMargin.
					deliminateMarginHalfLeft = deliminateMargin * 0.5f;
				}

				if (isDeliminated && deliminate2Index == i)
				{
					deliminateMarginHalfRight = deliminateMargin * 0.5f;
				}

				// The GameObject is always activated; padding digits are hidden only through
				// Image.enabled, so they keep their slots in this layout.
				numberImages[i].gameObject.SetActive(true);

				// Slots end at basePosition.x: with margin 20 and four images, images 0 to 3 sit
				// at -60, -40, -20 and 0 before separator gaps.
				numberImages[i].gameObject.transform.localPosition = new Vector3(
					basePosition.x + (i + 1 - maxDigit) * margin + deliminateMarginHalfLeft + deliminateMarginHalfRight,
					basePosition.y,
					basePosition.z);
			}

			if (isDeliminated)
			{
				for (int i = 0; i < maxDigit; i++)
				{
					// Subtracting the accumulated half-gaps puts the rightmost image back on
					// basePosition.x, so separators push the earlier digits left instead.
					numberImages[i].gameObject.transform.localPosition = numberImages[i].gameObject.transform.localPosition - new Vector3(deliminateMarginHalfLeft + deliminateMarginHalfRight, 0, 0);
				}

				// 区切り画像設置位置を計算する
				deliminateImage.transform.localPosition = CalcDeliminatorPosition(deliminateIndex, deliminateImage.transform.localPosition.y);

				if (deliminateImage2 != null)
				{
					deliminateImage2.transform.localPosition = CalcDeliminatorPosition(deliminate2Index, deliminateImage2.transform.localPosition.y);
				}
			}

			// 単位オブジェクト
			if (lastObject != null)
			{
				// Anchored to the leftmost enabled image, which always exists because the
				// rightmost image is always enabled.
				lastObject.gameObject.transform.localPosition = new Vector3(numberImages.First(image => image.enabled).transform.localPosition.x - lastObjectOffsetX, lastObject.gameObject.transform.localPosition.y, lastObject.gameObject.transform.localPosition.z);
			}

			if (firstObject != null)
			{
				// Anchored to the rightmost enabled image.
				firstObject.gameObject.transform.localPosition = new Vector3(numberImages.Last(image => image.enabled).transform.localPosition.x - firstObjectOffsetX, firstObject.gameObject.transform.localPosition.y, firstObject.gameObject.transform.localPosition.z);
			}
		}
		else if (locateType == LocateType.Left)
		{
			// 左寄せ
			var emptyDigit = maxDigit - digit;

			for (int i = 0; i < maxDigit; i++)
			{
				if (isDeliminated && deliminateIndex == i)
				{
					deliminateMarginHalfLeft = deliminateMargin * 0.5f;
				}

				if (isDeliminated && deliminate2Index == i)
				{
					deliminateMarginHalfRight = deliminateMargin * 0.5f;
				}

				numberImages[i].gameObject.SetActive(true);

				// emptyDigit counts hidden leading images, so the first visible one lands on
				// basePosition.x: five images showing 42 without zero fill give emptyDigit 3,
				// placing image 3 at the base and image 4 one margin right.
				numberImages[i].gameObject.transform.localPosition = new Vector3(
					basePosition.x + (i - emptyDigit) * margin + deliminateMarginHalfLeft + deliminateMarginHalfRight,
					basePosition.y,
					basePosition.z);
			}

			if (isDeliminated)
			{
				for (int i = 0; i < maxDigit; i++)
				{
					// Only the first separator's half-gap is added here, shifting every image
					// right.
					numberImages[i].gameObject.transform.localPosition = numberImages[i].gameObject.transform.localPosition + new Vector3(deliminateMarginHalfLeft, 0, 0);
				}

				// 区切り画像設置位置を計算する
				deliminateImage.transform.localPosition = CalcDeliminatorPosition(deliminateIndex, deliminateImage.transform.localPosition.y);

				// 2つ目の区切り画像
				if (deliminateImage2 != null)
				{
					deliminateImage2.transform.localPosition = CalcDeliminatorPosition(deliminate2Index, deliminateImage2.transform.localPosition.y);
				}
			}

			// 単位オブジェクト
			if (lastObject != null)
			{
				// Anchored to the last image, which is always a visible digit.
				lastObject.gameObject.transform.localPosition = new Vector3(numberImages[numberImages.Length - 1].gameObject.transform.localPosition.x + lastObjectOffsetX, lastObject.gameObject.transform.localPosition.y, lastObject.gameObject.transform.localPosition.z);
			}

			if (firstObject != null)
			{
				// Anchored to image 0 even when it is hidden padding.
				firstObject.gameObject.transform.localPosition = new Vector3(numberImages[0].gameObject.transform.localPosition.x + firstObjectOffsetX, firstObject.gameObject.transform.localPosition.y, firstObject.gameObject.transform.localPosition.z);
			}
		}
		else if(locateType == LocateType.Center)
		{
			// 中央揃え
			//   桁数が奇数かどうか
			var isOdd = maxDigit % 2 != 0;
			// Both branches equal (maxDigit - 1) / 2 margins, the offset of image 0 from the
			// center: 5 images give 2 margins, 4 give 1.5.
			var basicPosX = isOdd ? (Mathf.CeilToInt((float)maxDigit * 0.5f) - 1) * margin : ((float)maxDigit * 0.5f - 0.5f) * margin;
			// Adds half a margin per hidden image so the visible digits center on the base: five
			// images showing 42 give 3.5 margins, putting image 3 at -0.5 and image 4 at +0.5
			// margins.
			basicPosX = basicPosX + ((maxDigit - digit) * margin * 0.5f);

			for (int i = 0; i < maxDigit; i++)
			{
				if (isDeliminated && deliminateIndex == i)
				{
					deliminateMarginHalfLeft = deliminateMargin * 0.5f;
				}

				if (isDeliminated && deliminate2Index == i)
				{
					deliminateMarginHalfRight = deliminateMargin * 0.5f;
				}

				numberImages[i].gameObject.SetActive(true);

				numberImages[i].gameObject.transform.localPosition = new Vector3(
					basePosition.x - basicPosX + i * margin + deliminateMarginHalfLeft + deliminateMarginHalfRight,
					basePosition.y,
					basePosition.z);
			}

			// Unlike the other layouts, center mode keeps the accumulated half-gaps, so separators
			// shift the right part of the row.
			if (isDeliminated)
			{
				// 区切り画像設置位置を計算する
				deliminateImage.transform.localPosition = CalcDeliminatorPosition(deliminateIndex, deliminateImage.transform.localPosition.y);

				// 2つ目の区切り画像
				if (deliminateImage2 != null)
				{
					deliminateImage2.transform.localPosition = CalcDeliminatorPosition(deliminate2Index, deliminateImage2.transform.localPosition.y);
				}
			}

			// 単位オブジェクト
			if (lastObject != null)
			{
				lastObject.gameObject.transform.localPosition = new Vector3(numberImages.First(image => image.enabled).transform.localPosition.x - lastObjectOffsetX, lastObject.gameObject.transform.localPosition.y, lastObject.gameObject.transform.localPosition.z);
			}

			if (firstObject != null)
			{
				firstObject.gameObject.transform.localPosition = new Vector3(numberImages.Last(image => image.enabled).transform.localPosition.x - firstObjectOffsetX, firstObject.gameObject.transform.localPosition.y, firstObject.gameObject.transform.localPosition.z);
			}
		}

		// Tint is reapplied on every call, so omitting isGray, as CountUp does, resets the digits
		// to white.
		if (isGray)
		{
			foreach(var tempImage in numberImages)
			{
				tempImage.color = Color.gray;
			}
		}
		else
		{
			foreach(var tempImage in numberImages)
			{
				tempImage.color = Color.white;
			}
		}

		//  処理現在の数値を保持
		currentValue = value;	
	}

	/// <summary>
	/// Shows a separator only when the value has more characters than the digits it groups: with
	/// deliminateDigit 3, 1234 shows it and 999 hides it. A missing first image is always logged,
	/// the second only when it would have been shown.
	/// </summary>
	private void SetDeliminateImage(int digit)
	{
		// 区切り画像
		if (deliminateImage != null && digit - deliminateDigit  > 0)
		{
			deliminateImage.gameObject.SetActive(true);
		}
		else if (deliminateImage != null)
		{
			deliminateImage.gameObject.SetActive(false);
		}
		else
		{
			Debug.LogError("NullReferenceException: deliminateImage not set to an instance of an object.");
		}

		// 区切り画像2
		if (deliminateImage2 != null && digit - deliminate2Digit > 0)
		{
			deliminateImage2.gameObject.SetActive(true);
		}
		else if (deliminateImage2 != null)
		{
			deliminateImage2.gameObject.SetActive(false);
		}
		else if (digit - deliminate2Digit > 0)
		{
			Debug.LogError("NullReferenceException: deliminateImage2 not set to an instance of an object.");
		}
	}

	// カウントアップ演出
	public void CountUp(int value, bool isZeroFill = false, bool isTouchSkip = false)
	{
		// すでに同じ数値ならカウントアップ演出はしない
		if (value == currentValue)
		{
			return;
		}

		// カウントアップ目標値
		int aimValue = value;
		// カウントアップ開始値
		int startValue = currentValue;

		// 経過時間
		float elapsedTime = 0f;
		bool isCountUpEnd = false;

		// 最大値と開始値の差
		int diff = aimValue - currentValue;
		bool minus = diff < 0;
		// Per-frame UniRx subscription that stops after the frame setting isCountUpEnd and is
		// disposed with the GameObject; SetSprite updates currentValue each frame, so a call made
		// mid-animation starts from the displayed value.
		this.UpdateAsObservable()
		.TakeWhile(_ => !isCountUpEnd)
		.Subscribe(_ =>
		{
			// The displayed value is the start plus the elapsed fraction of diff, floored: from
			// 100 to 200 over 1 second, 0.25 seconds in gives 125.
			elapsedTime += Time.deltaTime;

			// カウントアップ実行
			int moveValue = Mathf.FloorToInt((diff * elapsedTime / countUpSecond) + startValue);

			// カウントアップ終了判定
			if (minus == false)
			{
				// Ends on reaching the target, on a press in that frame when skipping is allowed,
				// or after the duration; the final frame always shows aimValue exactly.
				if (Mathf.Abs(moveValue) >= Mathf.Abs(aimValue) || (isTouchSkip && Input.GetMouseButtonDown(0)) || elapsedTime > countUpSecond)
				{
					isCountUpEnd = true;
					moveValue = aimValue;
				}
			}
			else
			{
				// For a decreasing count the magnitude comparison is reversed.
				if (Mathf.Abs(moveValue) <= Mathf.Abs(aimValue) || (isTouchSkip && Input.GetMouseButtonDown(0)) || elapsedTime > countUpSecond)
				{
					isCountUpEnd = true;
					moveValue = aimValue;
				}
			}
		
			// 画像設定
			SetSprite(moveValue, isZeroFill);

		}).AddTo(gameObject);
	}

	public void SetLastImageSprite(Sprite sprite)
	{
		if (lastObject != null)
		{
			lastObject.sprite = sprite;
		}
	}

	public void SetFirstImageSprite(Sprite sprite)
	{
		if (firstObject != null)
		{
			firstObject.sprite = sprite;
		}
	}

	public void SetDeliminate(bool isDeliminated)
	{
		// Takes effect only at the next SetSprite call or CountUp frame.
		this.isDeliminated = isDeliminated;
	}

	/// <summary>
	/// Returns the midpoint between images index-1 and index using the distance's magnitude, so
	/// image index is taken to lie to the right; images at -65 and -40 give -52.5. An index of 0 or
	/// below, or separators off, yields the zero vector.
	/// </summary>
	private Vector3 CalcDeliminatorPosition(int deliminateIndex, float deliminatePosY)
	{
		if (isDeliminated && deliminateIndex > 0)
		{
			// 1つ前の数値画像位置
			Vector3 prevImagePosition = numberImages[deliminateIndex - 1].gameObject.transform.localPosition;
			// 1つ後の数値画像位置
			Vector3 nextImagePosition = numberImages[deliminateIndex].gameObject.transform.localPosition;

			//  1つ前と1つ後の２点間の距離
			Vector3 distance = prevImagePosition - nextImagePosition;

			// 割り込むため、２点間の距離の半分の位置を基準座標として設定
			return new Vector3(prevImagePosition.x + (distance.magnitude * 0.5f), deliminatePosY, 0);
		}

		return Vector3.zero;
	}

	/// <summary>
	/// A null or empty list keeps the current digit sprites; otherwise the passed list itself
	/// becomes numberSprites, so later changes to it affect the display. A non-null separator
	/// sprite goes to both separator images.
	/// </summary>
	public void SetChangeSprite(List<Sprite> changeSpriteList, Sprite deliminate = null)
	{
		// スプライトを差し替え
		if (changeSpriteList != null && changeSpriteList.Count > 0)
		{
			if (numberSprites != null && numberSprites.Count > 0)
			{
				numberSprites = null;
			}

			numberSprites = changeSpriteList;
		}

		if (deliminate != null)
		{
			if (deliminateImage != null)
			{
				deliminateImage.sprite = deliminate;
			}

			if (deliminateImage2 != null)
			{
				deliminateImage2.sprite = deliminate;
			}
		}
	}
}
