/*
 * Plays rhythm guide animations on an Animator, choosing a state name from the checker side, the
 * rhythm type and the isSame flag. Left uses layer 1 and Right uses layer 2, always starting the
 * state at normalized time 0. Release plays the matching long-tap release state on the same layer.
 * Other checker types play nothing.
 */
using UnityEngine;

public class LiveTapGuide : MonoBehaviour
{
    /// <summary>アニメーター</summary>
    [SerializeField]
    private Animator animator;

    /// <summary>リズムガイド開始</summary>
    /// <param name="checkerType"></param>
    /// <param name="rhythmType"></param>
    /// <param name="isSame"></param>
    public void Play(CheckerType checkerType, RhythmType rhythmType, bool isSame)
    {
        string type = string.Empty;
        switch (checkerType)
        {
            case CheckerType.Left:
                switch (rhythmType)
                {
                    case RhythmType.Tap:
                        // Tap and LongTap have separate Same variants, while Flick ignores isSame.
                        type = isSame ? "Tap_L_Same" : "Tap_L";
                        break;
                    case RhythmType.Flick:
                        type = "Flick_L";
                        break;
                    case RhythmType.LongTap:
                        type = isSame ? "LongTap_L_Same" : "LongTap_L";
                        break;
                    default:
                        break;
                }
                // For a rhythm type outside the three cases, type stays empty and Play is still
                // called with it on layer 1.
                animator.Play(type, 1, 0.0f);
                break;
            case CheckerType.Right:
                switch (rhythmType)
                {
                    case RhythmType.Tap:
                        type = isSame ? "Tap_R_Same" : "Tap_R";
                        break;
                    case RhythmType.Flick:
                        type = "Flick_R";
                        break;
                    case RhythmType.LongTap:
                        type = isSame ? "LongTap_R_Same" : "LongTap_R";
                        break;
                    default:
                        break;
                }
                animator.Play(type, 2, 0.0f);
                break;
            default:
                break;
        }
    }

    /// <summary>リズムガイド　ロングタップの終了処理</summary>
    /// <param name="checkerType"></param>
    /// <param name="isSame"></param>
    public void Release(CheckerType checkerType, bool isSame)
    {
        string type = string.Empty;
        switch (checkerType)
        {
            case CheckerType.Left:
                // Release states exist only for long taps, so no rhythm type is taken here.
                type = isSame ? "LongTap_L_Same_Release" : "LongTap_L_Release";
                animator.Play(type, 1, 0.0f);
                break;
            case CheckerType.Right:
                type = isSame ? "LongTap_R_Same_Release" : "LongTap_R_Release";
                animator.Play(type, 2, 0.0f);
                break;
            default:
                break;
        }
    }
}
