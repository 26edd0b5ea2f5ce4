/*
 * Moves a note along a circular arc as Progress goes from 0 to 1, keeping it rotated like the
 * rhythm camera; Init places it at the start angle and LateUpdateData follows until it snaps to
 * the end angle and stops.
 */
using System;
using UnityEngine;

public class NotePath : MonoBehaviour
{
    NoteBase note;
    Transform cameraTransform;

    public bool IsMove { get; set; }

    //描画位置データの更新処理
    public void LateUpdateData()
    {
        if (!IsMove) return;

        var angle = 0f;

        if (note.Progress < 1f)
        {
            // Angles are in half-turns: startAngle 0.5 gives π/2, placing the note at (0, radius −
            // 0.5).
            angle = Mathf.PI * Mathf.Lerp(note.PathData.startAngle, note.PathData.endAngle, note.Progress);
        }
        else
        {
            angle = Mathf.PI * note.PathData.endAngle;
            // Stops further updates once the hit time is reached.
            IsMove = false;
        }
        transform.rotation = cameraTransform.rotation;
        transform.localPosition = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * note.PathData.radius + Vector3.up * -0.5f;
    }

    public void Init(NoteBase note)
    {
        this.note = note;
        cameraTransform = SingletonMonoBehaviour<RhythmCamera>.Instance.transform;
        IsMove = true;
        var angle = Mathf.PI * this.note.PathData.startAngle;
        transform.rotation = cameraTransform.rotation;
        transform.localPosition = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * this.note.PathData.radius + Vector3.up * -0.5f;
    }
}
