/*
 * Stores a grid of flags indexed by a bottoms name and then a shoes name, which is used to decide
 * whether a skirt counts as short. IsShort turns the two meshes' matching names into positions in
 * the two name lists and reads the flag in that row and column.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MatchingCostumes : ScriptableObject
{

	public List<string> BottomsNameList { get { return bottomsNameList; } set { bottomsNameList = value; } }
	[SerializeField]
	private List<string> bottomsNameList = new List<string>();

	public List<string> ShoesNameList { get { return shoesNameList; } set { shoesNameList = value; } }
	[SerializeField]
	private List<string> shoesNameList = new List<string>();

	public MatchingData[] MatchingList { get { return matchingList; } set { matchingList = value; } }
	[SerializeField]
	private MatchingData[] matchingList = new MatchingData[0];

	/// <summary> shortスカートか否か　有れば　TRUE</summary>
	public bool IsShort(CharaMeshData bottomsData, CharaMeshData shoesData)
	{
		var matchingIndex = BottomsNameList.IndexOf(bottomsData.matchingName);
		var shoesIndex = ShoesNameList.IndexOf(shoesData.matchingName);

		bool isShort = false;
		// A missing name or a row shorter than the shoe position gives false; for example, bottoms
		// at position 1 and shoes at position 3 read matchingList[1].IsMatchings[3].
		if (0 <= matchingIndex && 0 <= shoesIndex && matchingIndex < matchingList.Length && shoesIndex < matchingList[matchingIndex].IsMatchings.Length)
		{
			isShort = matchingList[matchingIndex].IsMatchings[shoesIndex];
		}

		return isShort;
	}

	[Serializable]
	public class MatchingData
	{
		public bool[] IsMatchings { get { return isMatchings; } set { isMatchings = value; } }
		[SerializeField]
		private bool[] isMatchings = new bool[0];
	}
}
