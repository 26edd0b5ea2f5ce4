using UnityEngine;

/// <summary>
/// The bloom image effect of a camera: its settings, used by the renderer.
/// </summary>
public class BloomEffect : MonoBehaviour
{
	public float intensity;
	public float threshhold;
	public float blurWidth;
	public int downsampleSize;
	public Material bloomMaterial;
}
