/*
 * Holds the two banner textures for one vote and exposes them read-only; VoteController copies
 * them into a VoteData after loading.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Vote{
	[CreateAssetMenu(fileName = "VoteAssetDatas", menuName = "ScriptableObject/VoteAssetDatas", order = 302)]

	public class VoteAssetDatas : ScriptableObject {

		[SerializeField]
		private Texture banner1;
		[SerializeField]
		private Texture banner2;

		public Texture Banner1{
			get{ return banner1; }
		}
		public Texture Banner2{
			get{ return banner2; }
		}

	}

}
