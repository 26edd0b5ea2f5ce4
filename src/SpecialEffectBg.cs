/*
 * Passes a texture to the serialized background RawImage.
 */
using Live;
using UnityEngine;
using UnityEngine.UI;

public class SpecialEffectBg : MonoBehaviour
{
	[SerializeField] private RawImage bgImg;
	private Material material;

	public void SetTexture(Texture tex)
	{
		bgImg.texture = tex;
	}

}
