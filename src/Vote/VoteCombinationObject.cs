/*
 * Shows a character combination by activating the image for each character id, with a mark image
 * between consecutive characters.
 */
using VELBEVEX;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Vote{
	public class VoteCombinationObject : MonoBehaviour {

		[SerializeField]
		private Image[] charaImageArray;
		[SerializeField]
		private Image[] markImageArray;

		public void SetCombData(int[] charaIdArray){
			// Sorts the caller's array in place. Ids are 1-based: {3,1} becomes {1,3}, which shows
			// images 0 and 2 and mark 1 before the second character.
			Array.Sort(charaIdArray);
			for(int i = 0; i < charaIdArray.Length; i++){
				int idx = charaIdArray[i] - 1;
				charaImageArray[idx].gameObject.SetActive(true);
				int markIdx = idx - 1;
				if(i != 0){
					markImageArray[markIdx].gameObject.SetActive(true);
				}
			}
		}
	}

}
