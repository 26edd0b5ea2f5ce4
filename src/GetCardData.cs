/*
 * Record of one obtained card, holding an id, its card data and whether it is new, plus an
 * animation object that can be replaced later.
 */
using UnityEngine;

public class GetCardData
{
	private int getId;
	private CardOverAllData cardData;
	private bool isNewToGet;
	private GameObject animationObject;

	/// <summary>
	/// anim is optional and stays null unless it is given here or through AnimationPrefab.
	/// </summary>
	public GetCardData(int getId, CardOverAllData cardData, bool isNewToGet ,GameObject anim= null)
	{
		this.getId = getId;
		this.cardData = cardData;
		this.isNewToGet = isNewToGet;
		this.animationObject = anim;
	}

	/// <summary>獲得できたid.</summary>
	public int GetId
	{
		get{ return this.getId; }
	}
	/// <summary>カードのデータ.</summary>
	public CardOverAllData CardData
	{
		get{ return this.cardData; }
	}
	/// <summary>新規獲得かどうか.</summary>
	public bool IsNewToGet
	{
		get{ return this.isNewToGet ; }
	}

	/// <summary>アニメーションのオブジェクト.</summary>
	public GameObject AnimationPrefab
	{
		get{ return this.animationObject ; }
		set { this.animationObject = value; }
	}
}
