/*
 * Shows a note's sprite and fades it through a CanvasGroup. SetImage binds the note, picks a
 * NoteSprite sprite from the note's type, checker side and same or end flags, and moves the image
 * to first sibling; NoteBase then calls LateUpdateData each frame to derive alpha from Progress.
 * SetDisabled hides the image and stops fading until SetImage runs again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NoteImage : MonoBehaviour
{
    [SerializeField]
    NoteSprite noteSprite;
    [SerializeField]
    Image img;
    [SerializeField]
    CanvasGroup group;

    NoteBase note;
    bool isFadeDisabled;
    /// <summary>
    /// Cleared for long-tap end notes, which then skip the fade-in and show at full alpha.
    /// </summary>
    bool isFadeIn = true;

    public bool IsFadeOut { get; set; }

    //描画位置データの更新処理
    public void LateUpdateData()
    {
        if (isFadeDisabled) return;

        // Fades in from spawn and out after the hit time: with FadeInRate 0.05, Progress 0.025
        // gives alpha 0.5; with LateMissRate 1.05, Progress 1.025 gives 0.5, reaching 0 at
        // LateMissRate.
        if (note.Progress < note.FadeInRate && isFadeIn)
            group.alpha = note.Progress / note.FadeInRate;
        else if (1f < note.Progress && IsFadeOut)
            group.alpha = 1f - (note.Progress - 1f) / (note.LateMissRate - 1f);
        else
        {
            // Between the fades, or when a fade is switched off, alpha is restored to 1.
            if (group.alpha < 1f)
                group.alpha = 1f;
        }
    }

    public void SetImage(NoteBase note)
    {
        this.note = note;
        isFadeDisabled = false;

        Sprite sprite = null;
        // A type or checker side not listed leaves sprite null.
        switch (note.Data.type)
        {
            case RhythmType.Tap:
                // The same-tap flag overrides the checker side.
                if (note.Data.isSameTap)
                {
                    sprite = noteSprite.SameSprite;
                }
                else
                {
                    switch (note.Data.checkerType)
                    {
                        case CheckerType.Left: sprite = noteSprite.LeftTapSprite; break;
                        case CheckerType.Right: sprite = noteSprite.RightTapSprite; break;
                        case CheckerType.Same: sprite = noteSprite.SameSprite; break;
                    }
                }
                break;
            case RhythmType.Flick:
                sprite = noteSprite.FlickSprite;
                break;
            case RhythmType.LongTap:
                // Exact LongTapNote is the start of a long tap; any other note of this type is its
                // end, which uses isSameEnd and endFlickType.
                if (note.GetType() == typeof(LongTapNote))
                {
                    if (note.Data.isSameTap)
                    {
                        sprite = noteSprite.SameSprite;
                    }
                    else
                    {
                        switch (note.Data.checkerType)
                        {
                            case CheckerType.Left: sprite = noteSprite.LeftTapSprite; break;
                            case CheckerType.Right: sprite = noteSprite.RightTapSprite; break;
                            case CheckerType.Same: sprite = noteSprite.SameSprite; break;
                        }
                    }
                }
                else
                {
                    if (note.Data.endFlickType == FlickType.None)
                    {
                        if (note.Data.isSameEnd)
                        {
                            sprite = noteSprite.SameSprite;
                        }
                        else
                        {
                            switch (note.Data.checkerType)
                            {
                                case CheckerType.Left: sprite = noteSprite.LeftTapSprite; break;
                                case CheckerType.Right: sprite = noteSprite.RightTapSprite; break;
                                case CheckerType.Same: sprite = noteSprite.SameSprite; break;
                            }
                        }
                    }
                    else
                    {
                        sprite = noteSprite.FlickSprite;
                    }
                    isFadeIn = false;
                }
                break;
        }
        img.sprite = sprite;
        // As first sibling this image is drawn before its siblings, so it appears behind them.
        gameObject.GetComponent<RectTransform>().SetAsFirstSibling();
    }

    public void SetArrow(FlickType flickType)
    {
        // Counterclockwise rotation about Z: Left 90, Down 180, Right 270; any other value keeps
        // 0.
        var rotZ = 0f;
        switch (flickType)
        {
            case FlickType.Right: rotZ = 270f; break;
            case FlickType.Down: rotZ = 180f; break;
            case FlickType.Left: rotZ = 90f; break;
        }
        img.transform.localEulerAngles = new Vector3(0f, 0f, rotZ);
    }

    public void SetDisabled()
    {
        // LateUpdateData returns early until SetImage clears this.
        isFadeDisabled = true;
        group.alpha = 0f;
    }
}
