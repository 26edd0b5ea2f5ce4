/*
 * Sets the same shared material on every listed SkinnedMeshRenderer: mat2 when
 * LiveSelect.SelectMusicType is Event, mat1 otherwise. The Animator is exposed read-only through
 * TicketCollectAnim.
 */
using UnityEngine;

public class TicketCollectController : MonoBehaviour
{
    [SerializeField]
    private Material mat1;
    [SerializeField]
    private Material mat2;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private SkinnedMeshRenderer[] renders;

    public Animator TicketCollectAnim { get { return this.animator; } }

    public void Set()
    {
        if (LiveSelect.SelectMusicType == Live.MusicType.Event)
        {
            foreach (var render in this.renders)
            {
                // sharedMaterial assigns the material asset itself, so no per-renderer material
                // instance is created.
                render.sharedMaterial = this.mat2;
            }
        }
        else
        {
            foreach (var render in this.renders)
            {
                render.sharedMaterial = this.mat1;
            }
        }
    }
}
