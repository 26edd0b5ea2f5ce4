/*
 * Makes this object's Graphic copy a target Image's color every frame, with or without its alpha,
 * and optionally its material too. The component removes itself in Awake when no target Image is
 * set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Graphic))]
public class FollowImageColor : MonoBehaviour
{
	private Graphic myGraphic;

	[SerializeField]
	private Image targetImage;

	[SerializeField]
	private bool isAlsoFollowingMaterial;

	[SerializeField]
	private bool isOtherMaterial;

	[SerializeField]
	private bool isFollowingAlpha = true;

	private void Awake()
	{
		if (this.targetImage != null)
		{
			this.myGraphic = base.GetComponent<Graphic>();
		}
		else
		{
			// Destroys only this component, not its GameObject, so Update never runs without a
			// target.
			UnityEngine.Object.Destroy(this);
		}
	}

	private void Update()
	{
		if (this.isFollowingAlpha)
		{
			this.myGraphic.color = this.targetImage.color;
		}
		else
		{
			// The three-argument Color constructor sets alpha to 1, so the Graphic stays fully
			// opaque.
			this.myGraphic.color = new Color(this.targetImage.color.r, this.targetImage.color.g, this.targetImage.color.b);
		}
		if (!this.isOtherMaterial)
		{
			if (this.isAlsoFollowingMaterial && this.myGraphic.material != this.targetImage.material)
			{
				this.myGraphic.material = this.targetImage.material;
			}
			else if (!this.isAlsoFollowingMaterial && this.myGraphic.GetType() == typeof(Text))
			{
				// For a Text that does not follow the material, the color just set is replaced by
				// the target color doubled. For example, (0.4, 0.3, 0.2, 0.5) becomes (0.8, 0.6,
				// 0.4, 1.0). Alpha is doubled too, even when isFollowingAlpha is false.
				this.myGraphic.color = this.targetImage.color * 2f;
			}
		}
	}
}
