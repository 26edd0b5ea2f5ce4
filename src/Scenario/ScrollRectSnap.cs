/*
 * Adds page-based paging to a horizontal ScrollRect. Init sets the page count and subscribes three
 * streams: one derives Page from the scroll position, one eases toward a page chosen by ScrollTo
 * or ScrollFast, and one snaps to the nearest page once dragging ends. Pages map to normalized x
 * as page divided by the number of content items minus one. While IsScroll is true, drag events
 * are ignored, so a button-driven move cannot be interrupted.
 */
namespace Scenario
{
    using System;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using UniRx;

    public class ScrollRectSnap : ScrollRect
    {
        /// <summary>
        /// Normalized distance below which snapping jumps straight to the target.
        /// </summary>
        const float SnapEndDistance = 0.0001f;
        /// <summary>
        /// Per-frame movement at or below which a button scroll is treated as finished.
        /// </summary>
        const float ScrollEndVelocity = 0.0004f;
        const float ScrollSmooth = 8f;
        const float SnapSmooth = 8f;

        Vector2 targetPosition;

        bool isDrag;

        public int Page { get; private set; }
        public int MaxPage { get; private set; }

        Vector2 scrollEndPosition;

        /// <summary>
        /// Number of page gaps, one less than the content count.
        /// </summary>
        int horizontalPages;

        public bool IsScroll { get; private set; }

        Vector2 previousNormalizedPosition;

        public void Init(int contentNum)
        {
            this.IsScroll = false;
            // With 4 content items, horizontalPages is 3, and pages 0 to 3 sit at x = 0, 0.333,
            // 0.667 and 1.
            horizontalPages = contentNum - 1;
            this.MaxPage = horizontalPages;

            this.ObserveEveryValueChanged(x => this.normalizedPosition)
            .Subscribe(x => {
                // Rounds to the nearest page; for example, with 3 gaps, x = 0.4 gives floor(1.7) =
                // 1.
                this.Page = Mathf.FloorToInt(this.normalizedPosition.x * this.horizontalPages + 0.5f);
            })
            .AddTo(gameObject);

            // With a single item there is nothing to page through, so the component disables
            // itself after 300 ms.
            if(horizontalPages == 0)
            {
                Observable.Timer(TimeSpan.FromMilliseconds(300))
                .Subscribe(x => {
                        this.enabled = false;
                })
                .AddTo(gameObject);
            }

            if (horizontalPages > 0)
            {
                Observable.EveryUpdate()
                .Where(x => {
                    var isScroll = true;
                    return this.IsScroll ==isScroll;
                })
                .Subscribe(x => {
                    previousNormalizedPosition = this.normalizedPosition;
                    // Moves a fraction of 8 × deltaTime of the remaining distance each frame, so
                    // the scroll slows as it approaches the end position.
                    this.normalizedPosition = Vector2.Lerp(this.normalizedPosition, scrollEndPosition, ScrollSmooth * Time.deltaTime);
                    if((this.normalizedPosition - previousNormalizedPosition).magnitude <= ScrollEndVelocity)
                    {
                        this.normalizedPosition = scrollEndPosition;
                        this.IsScroll = false;
                    }
                })
                .AddTo(gameObject);

                // Runs whenever no drag is active and the position differs from the target, easing
                // back to the page chosen in OnEndDrag or ScrollTo.
                Observable.EveryUpdate()
                .Where(x => !isDrag && this.normalizedPosition != targetPosition)
                .Subscribe(x => {
                    if (Vector2.Distance(this.normalizedPosition, targetPosition) > SnapEndDistance)
                    {
                        this.normalizedPosition = Vector2.Lerp(this.normalizedPosition, targetPosition, SnapSmooth * Time.deltaTime);
                    }
                    else
                    {
                        this.normalizedPosition = targetPosition;
                    }
                    // Only x is clamped to the 0 to 1 range.
                    this.normalizedPosition = new Vector2(Mathf.Clamp01(this.normalizedPosition.x), this.normalizedPosition.y);
                })
                .AddTo(gameObject);
            }
        }

        protected override void Start()
        {
            base.Start();

            // Sets the initial snap target from the starting position.
            targetPosition = FindSnapPosition();
        }

        /// <summary>
        /// ドラッグ開始時のイベント
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public override void OnBeginDrag(PointerEventData eventData)
        {
            // Drags that begin during a button scroll are ignored, so isDrag stays false and
            // snapping continues.
            if (!this.IsScroll)
            {
                base.OnBeginDrag(eventData);
                isDrag = true;
            }
        }

        /// <summary>
        /// ドラッグ終了時のイベント
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public override void OnEndDrag(PointerEventData eventData)
        {
            if (!this.IsScroll)
            {
                base.OnEndDrag(eventData);
                // Setting the target before clearing isDrag makes the snap stream head for the new
                // page from its next frame.
                targetPosition = FindSnapPosition();
                isDrag = false;
            }
        }

        /// <summary>
        /// Prev or Next ボタン用のスクロール処理
        /// </summary>
        /// <param name="page">Page.</param>
        public void ScrollTo(int page)
        {
            scrollEndPosition = GetTargetPosition(page);
            // Both targets are set to the same point, so the scroll and snap streams pull toward
            // the same position.
            targetPosition = scrollEndPosition;
            this.IsScroll = true;
        }

        /// <summary>
        /// ページを高速に移動させる(初回のみ使用)
        /// </summary>
        /// <param name="page">Page.</param>
        public void ScrollFast(int page)
        {
            scrollEndPosition = GetTargetPosition(page);
            targetPosition = scrollEndPosition;
            // Jumps to the position at once; the scroll stream then sees no movement and clears
            // IsScroll on its next frame.
            this.normalizedPosition = scrollEndPosition;
            previousNormalizedPosition = this.normalizedPosition;
            this.IsScroll = true;
            this.Page = page;
        }

		/// <summary>
		/// ターゲットの位置を取得
		/// </summary>
		/// <returns>The target position.</returns>
		/// <param name="page">Page.</param>
		private Vector2 GetTargetPosition(int page)
		{
			if (horizontalPages == 0)
			{
				return Vector2.zero;
			}
			// For example, page 2 with 3 gaps gives x ≈ 0.667; y is always 0.
			return new Vector2((float) page / (float) horizontalPages, 0);
		}

        /// <summary>
        /// ドラッグ終了後の位置
        /// </summary>
        /// <returns>ドラッグ終了後の位置</returns>
        private Vector2 FindSnapPosition()
        {
            float normalized_x = 0;
            float normalized_y = 0;

            if (horizontal)
            {
                if (horizontalPages > 0)
                {
                    // Rounds to the nearest page position; for example, x = 0.4 with 3 gaps gives
                    // floor(1.7) / 3 ≈ 0.333.
                    normalized_x = Mathf.Floor(horizontalPages * normalizedPosition.x + 0.5f)
                    / horizontalPages;
                }
            }
            else
            {
                // When not horizontal, x is kept as it is and y is still returned as 0.
                normalized_x = normalizedPosition.x;
			}

			return new Vector2(normalized_x, normalized_y);
		}
	}
}
