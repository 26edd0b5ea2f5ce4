/*
 * Shows the given texture in the confirmation popup's raw image.
 */
using UnityEngine;
using UnityEngine.UI;

public class IllustCardConfirm : MonoBehaviour
{
	[SerializeField]
	private RawImage illustImage = default;

	public void Init(Texture2D illustTexture)
	{
		illustImage.texture = illustTexture;
	}
}
