/*
 * Destroys a target GameObject, by default its own, once the legacy Animation on it has been seen
 * playing and has then stopped; without an Animation component the script removes only itself.
 */
using UnityEngine;
/// <summary>
/// アニメーションが完了したら削除するスクリプト
/// </summary>
public class AnimationDestructor : MonoBehaviour
{
    /// <summary>
    /// 削除対象ゲームオブジェクト
    /// </summary>
    public GameObject destructorTarget = null;

    /// <summary>
    /// プレイ中判定
    /// </summary>
    private bool isPlaying = false;

    private void Awake()
    {
        if (GetComponent<Animation>() == null)
        {
            Destroy(this);
            return;
        }

        isPlaying = GetComponent<Animation>().playAutomatically;

        if (destructorTarget == null)
        {
            destructorTarget = gameObject;
        }
    }

    private void Update()
    {
        if (GetComponent<Animation>() == null)
        {
            Destroy(this);
            return;
        }

        // The flag latches: once a playing frame is seen it stays true, so the first later frame
        // with the animation stopped destroys the target.
        if (!isPlaying)
        {
            isPlaying = GetComponent<Animation>().isPlaying;
        }

        if (isPlaying && !GetComponent<Animation>().isPlaying && destructorTarget != null)
        {
            Destroy(destructorTarget);
        }
    }
}
