using UnityEngine;

/// <summary>
/// The flat shadow a character casts on the floor, projected from a light.
/// </summary>
public class PlaneShadow : MonoBehaviour
{
	bool isAvailable = true;
	Transform lightTrans;
	Vector3 lightDirection = Vector3.down;

	/// <summary>
	/// Turns the shadow on or off.
	/// </summary>
	public void SetAvailable(bool isAvailable)
	{
		this.isAvailable = isAvailable;
	}

	/// <summary>
	/// The light the shadow is cast from.
	/// </summary>
	public void SetLight(Transform lightTrans)
	{
		this.lightTrans = lightTrans;
	}

	/// <summary>
	/// Takes the light's direction again when forced or while the shadow is on; without a light
	/// the last direction stays.
	/// </summary>
	public void UpdateMatrix(bool isForce)
	{
		if ((isForce || isAvailable) && lightTrans != null)
		{
			lightDirection = lightTrans.forward;
		}
	}
}
