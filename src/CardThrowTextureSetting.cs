/*
 * At Start, gives the thrown-card meshes the back textures of the currently selected deck's cards,
 * plus each card's back stamp where one exists. When the Tops card is a combined top-and-bottom
 * piece, the last mesh takes the card one index further along. In that case mesh slots and deck
 * slots no longer line up one to one.
 */
using UnityEngine;

public class CardThrowTextureSetting : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer[] meshs;

    [SerializeField]
    private MeshRenderer[] stampMeshs;

    private void Start()
    {
		var deck = SingletonClass<DeckDataManager>.Instance.GetSelectDeckCards();
		bool twoPiece = (deck[(int)PartsType.Tops].Values.Category == (int)CategoryType.TopsBottoms);
		
		if (!twoPiece)
		{
			for (var i = 0; i < this.meshs.Length; i++)
			{
				// Cloning the material keeps the texture change off the shared asset that other
				// renderers use.
				var mat = Instantiate(this.meshs[i].sharedMaterial) as Material;
				mat.mainTexture = deck[i].Resource.NormalTexs.BackTex;
				this.meshs[i].sharedMaterial = mat;
				
				var stamp = SingletonClass<CardDataManager>.Instance.GetBackStamp(deck[i]);
				
				// Stamp meshes are only ever switched on here; with no stamp, they keep their
				// current state.
				if (stamp != null)
				{
					stampMeshs[i].gameObject.SetActive(true);
					stampMeshs[i].sharedMaterial = new Material(stampMeshs[i].sharedMaterial);
					stampMeshs[i].sharedMaterial.mainTexture = stamp.texture;
				}
			}
		}
		else
		{
			for (var i = 0; i < this.meshs.Length; i++)
			{	
				var index = i;
				
				// With three meshes, the last mesh reads deck[3], skipping deck[2].
				if (this.meshs.Length - 1 == i)
				{
					index = i + 1;
				}
				
				var mat = Instantiate(this.meshs[i].sharedMaterial) as Material;
				mat.mainTexture = deck[index].Resource.NormalTexs.BackTex;
				this.meshs[i].sharedMaterial = mat;
				
				var stamp = SingletonClass<CardDataManager>.Instance.GetBackStamp(deck[index]);
								
				if (stamp != null)
				{
					stampMeshs[i].gameObject.SetActive(true);
					stampMeshs[i].sharedMaterial = new Material(stampMeshs[i].sharedMaterial);
					stampMeshs[i].sharedMaterial.mainTexture = stamp.texture;
				}
			}
		}
    }
}
