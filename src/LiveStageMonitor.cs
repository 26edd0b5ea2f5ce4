/*
 * Clones the renderer's shared material on wake so texture, ease-rate and shader changes stay
 * local to this monitor, then plays an ease-in clip on animator layer 1 and runs a stored callback
 * when it finishes.
 */
using System;
using UnityEngine;

public class LiveStageMonitor : MonoBehaviour
{
	private Animator animator;

	private Material cloneMat;

	private event Action EndInEvent = delegate
	{
	};

	private void Awake()
	{
		cloneMat = UnityEngine.Object.Instantiate(base.gameObject.GetComponent<MeshRenderer>().sharedMaterial);
		base.gameObject.GetComponent<MeshRenderer>().sharedMaterial = cloneMat;
		cloneMat.SetFloat("_EaseRate", 0f);
	}

	private void Start()
	{
		animator = base.gameObject.GetComponent<Animator>();
	}

	public void EaseIn(Action endInEvent)
	{
		// Assignment replaces any earlier callback rather than adding to it.
		this.EndInEvent = endInEvent;
		animator.Play("EaseEffect", 1, 0f);
	}

	private void OnEaseInFinished()
	{
		this.EndInEvent();
	}

	public void SetTexture(Texture tex)
	{
		cloneMat.SetTexture("_MainTex", tex);
	}

	public void SetNormalShader()
	{
		cloneMat.shader = Shader.Find("Unlit/Texture");
	}
}
