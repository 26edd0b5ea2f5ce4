/*
 * Turns screen touches on one half of the screen into note input for one lane index. Presses are
 * judged through touchEvent and remembered per touch id with their result; drags on remembered
 * touches become flick directions, and releases notify and forget the touch. Init must supply the
 * callbacks before presses are handled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LiveTouch : MonoBehaviour
{

    #region "TouchLogic"
    [Serializable]
    public class TouchData
    {
        public Vector2 pos;
        public RhythmType type;
        public TouchData(Vector3 pos, RhythmType type)
        {
            this.pos = pos;
            this.type = type;
        }
    }

    private float flickDistance = 30;

    #endregion
    /// <summary>
    /// インデックス(すべて共通の値)
    /// </summary>
    public int Index
    {
        get;
        private set;
    }
    public bool IsActive
    {
        get;
        private set;
    }
    [SerializeField]
    private bool isLeft;

    private void OnEnable()
    {
        // UITouchManager events are static, so subscribing here and unsubscribing in OnDisable
        // keeps disabled objects out of input.
        UITouchManager.pressEvent += OnPressEvent;
        UITouchManager.dragEvent += OnDragEvent;
        UITouchManager.releaseEvent += OnReleaseEvent;
    }

    private void OnDisable()
    {
        UITouchManager.pressEvent -= OnPressEvent;
        UITouchManager.dragEvent -= OnDragEvent;
        UITouchManager.releaseEvent -= OnReleaseEvent;
    }
    private event Func<int, RhythmType> touchEvent;
    private event Action<int, FlickType[]> dragEvent = (a, b) => { };
    private event Action<int> releaseEvent = (a) => { };
    Dictionary<int, TouchData> touches = new Dictionary<int, TouchData>();

    public void Init(int index, Func<int, RhythmType> touchEvent, Action<int, FlickType[]> dragEvent, Action<int> releaseEvent)
    {
        Index = index;
        this.touchEvent = touchEvent;
        this.dragEvent = dragEvent;
        this.releaseEvent = releaseEvent;
    }
    public void SetTouchActive(bool isActive)
    {
        IsActive = isActive;
        // Turning input off forgets all held touches, so their later drags and releases are
        // ignored.
        if (!IsActive)
        {
            touches.Clear();
        }
    }
    private void OnPressEvent(int touchId, Vector2 pos)
    {
        if (!IsActive||SingletonMonoBehaviour<LivePause>.Instance.IsPause) return;
        if((Screen.height * 0.8f) < pos.y ) return;
        // Left instances take x up to half the width, right ones take the rest; e.g. on a
        // 1080-wide screen x 540 counts as left.
        if ((pos.x <= (Screen.width / 2) && isLeft)
            || (pos.x > (Screen.width / 2) && !isLeft)
        )
        {
            // A touch id already held is not judged again; without touchEvent the touch is not
            // stored, so its drag and release are ignored too.
            if (!touches.ContainsKey(touchId))
            {
                if (touchEvent != null)
                {
                    RhythmType result = touchEvent(Index);
                    touches.Add(touchId, new TouchData(pos, result));
                }
            }
        }
    }

    private void OnDragEvent(int touchId, Vector2 pos, Vector2 diff)
    {
        
        if (!IsActive || SingletonMonoBehaviour<LivePause>.Instance.IsPause ) return;
        if (touches.ContainsKey(touchId))
        {
            
            List<FlickType> flickType = new List<FlickType>();
            // Beyond 30 units both directions are listed, dominant axis first; e.g. diff (40, -10)
            // gives Right then Bottom, while (20, 20) at about 28.3 gives an empty array.
            if (flickDistance < diff.magnitude)
            {
                if (Mathf.Abs(diff.y) < Mathf.Abs(diff.x))
                {
                    flickType.Add(diff.x > 0 ? FlickType.Right : FlickType.Left);
                    flickType.Add(diff.y > 0 ? FlickType.Flick_Up : FlickType.Bottom);
                }
                else
                {
                    flickType.Add(diff.y > 0 ? FlickType.Flick_Up : FlickType.Bottom);
                    flickType.Add(diff.x > 0 ? FlickType.Right : FlickType.Left);
                }

            }

            // A touch that judged a Tap or LongTap, or none (a flick note is never judged by the
            // press), forwards drags.
            if (touches[touchId].type == RhythmType.Tap || touches[touchId].type == RhythmType.LongTap || touches[touchId].type == RhythmType.None)
            {
                dragEvent(Index, flickType.ToArray());
            }
        }
    }

    private void OnReleaseEvent(int touchId)
    {
        // Unlike press and drag, release ignores pause, so a touch lifted during pause is still
        // forgotten.
        if (!IsActive) return;
        if (touches.ContainsKey(touchId))
        {
            
            if (releaseEvent != null) releaseEvent(Index);
            touches.Remove(touchId);
        }
    }

}
