/*
 * Awake gives the renderer a private copy of its shared material, so the _MainTex swaps made by
 * SetTexture from texs change only this object. Play starts an animator state.
 */
using UnityEngine;

public class LiveStageUVObject : MonoBehaviour
{
	public Animator animator;
    private Material mat;
    public Texture[] texs;

    private void Awake()
    {
        mat = Instantiate( gameObject.GetComponent< Renderer >().sharedMaterial );
        gameObject.GetComponent< Renderer >().sharedMaterial = mat;
    }

    public void Play( string animeName )
	{
		animator.Play( animeName );
    }

    public void SetTexture( int index )
    {
        mat.SetTexture( "_MainTex", texs[ index ] );
    }
}
