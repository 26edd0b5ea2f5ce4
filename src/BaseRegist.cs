/*
 * Abstract base that, while enabled, hands its FinishRegist callback to the serialized
 * RegistController.
 */
using UnityEngine;

public abstract class BaseRegist : MonoBehaviour
{
	[SerializeField]
	private RegistController register = null;
	protected RegistController Register { get { return register; } }

	protected virtual void OnEnable()
	{
		Register.FinishRegist = FinishRegist;
	}

	protected virtual void OnDisable()
	{
		// Cleared so a disabled component is not called back.
		Register.FinishRegist = null;
	}

	protected abstract void RegistCard(string serialCodeFull);

	protected virtual void FinishRegist()
	{ }
}
