/*
 * Asset type holding a gacha's background, result background and main textures. It is created from
 * the editor asset menu and loaded by GachaData.SetGachaData through an image-id path.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/GachaResource", fileName = "GachaData", order = 300)]
public class GachaResouceData : ScriptableObject
{
	[SerializeField] private Texture2D backGroundTexture;
	[SerializeField] private Texture2D resultBackGroundTexture;
	[SerializeField] private Texture2D mainTexture;

	public Texture2D BackGroundTexture { get { return backGroundTexture; } }
	public Texture2D ResultBackGroundTexture { get { return resultBackGroundTexture; } }
	public Texture2D MainTexture { get { return mainTexture; } }
}
