/*
 * Content of the vote confirmation popup. It exposes the title, decide and cancel sprites for the
 * popup frame, forwards the chosen character ids to the combination display and formats the vote
 * count into the message.
 */
using UnityEngine;
using UnityEngine.UI;

using VELBEVEX;

namespace Vote{
	public class VoteConfirmationPopup : MonoBehaviour {

		[SerializeField]
		private Text text;
		[SerializeField]
		private Sprite decideSprite;
		[SerializeField]
		private Sprite cancelSprite;
		[SerializeField]
		private VoteCombinationObject combObj;
		[SerializeField]
		private Sprite titleSprite;

		public Sprite TitleSprite{
			get{return titleSprite;}
		}

		public Sprite DecideSprite{
			get{return decideSprite;}
		}

		public Sprite CancelSprite{
			get{return cancelSprite;}
		}		

		public void SetChara(int[] charaIdArray){
			combObj.SetCombData(charaIdArray);
		}

		public void SetVoteNum(int voteNum){
			text.text = string.Format(TextManager.Get(TextType.Vote.Comfirmation),voteNum.ToString());
		}
	}
	
}
