/*
 * Shows one movie tile. Set fills the texts, the new badge and the end date, stores the click
 * callback and starts a thumbnail download. Start passes the movie id to that callback on click.
 * It does so only when data is set, the id is positive, and the owner has not marked the tile as
 * playing through IsPlaying.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using RichTextUtility;

namespace MovieViewer
{
    /// <summary>
    /// 動画オブジェクト
    /// </summary>
    public class MovieObject : MonoBehaviour
    {
        /// <summary>
        /// 動画再生を開始するボタン
        /// </summary>
        [SerializeField]
        private Button thumbnailButton;

        [SerializeField]
        private RawImage image;

        [SerializeField]
        private Image newImage;

        [SerializeField]
        private Text title;

        [SerializeField]
        private Text subTitle;

        [SerializeField]
        private Text endDate;

        private Action<int> buttonEvent;

        /// <summary>
        /// Written only through IsPlaying, which the owning viewer sets around playback to block
        /// repeat clicks.
        /// </summary>
        private bool isPlaying;

        public MovieData MovieData { get; private set; }

        public bool IsReady { get; private set; }

        public bool IsPlaying
        {
            set
            {
                isPlaying = value;
            }
        }

        private void Start()
        {
            thumbnailButton.OnClickAsObservable()
                .Where(_ => MovieData != null && MovieData.MovieId > 0 && !isPlaying)
                .Subscribe(_ => 
               {
                   if(buttonEvent != null) {
                    buttonEvent(MovieData.MovieId);
                   }
               })
                .AddTo(gameObject);
        }

        public void Set(MovieData movieData, Action<int> buttonEvent)
        {
            MovieData = movieData;

            title.text = MovieData.Title;
            subTitle.text = MovieData.SubTitle;
            endDate.text = !string.IsNullOrEmpty(MovieData.EndDate) ?
                string.Format(VELBEVEX.TextManager.Get(VELBEVEX.TextType.MovieViewer.EndDate), MovieData.EndDate.GetStringDate("yyyy/MM/dd HH:mm:ss", "ja-JP")) :
                VELBEVEX.TextManager.Get(VELBEVEX.TextType.MovieViewer.NoLimit);

            newImage.gameObject.SetActive(MovieData.IsNew);

            this.buttonEvent = buttonEvent;

            // The second argument is the text after the last '/', so a URL ending in /thumb_01.png
            // gives thumb_01.png.
            LoaderManager.LoadTextureDirect(MovieData.ThumbnailUrl, MovieData.ThumbnailUrl.Substring(MovieData.ThumbnailUrl.LastIndexOf('/') + 1), MovieData.ThumbnailHash, asset => {
                if(asset != null) 
                {
                    image.texture = asset;
                    var width = image.rectTransform.sizeDelta.x;
                    var ratio = (float)asset.height / (float)asset.width;
                    // Keeps the set width and scales the height by the texture's aspect: width 300
                    // with a 640x360 texture gives 300 × 0.5625 = 168.75.
                    image.rectTransform.sizeDelta = new Vector2(width, width * ratio);
                }
            }, error => 
            {
                image.gameObject.SetActive(false);
            });

            // Set right after the download is requested, not when it finishes, so IsReady is true
            // as soon as Set returns.
            IsReady = true;
        }

        private void OnDestroy()
        {
            if(MovieData != null) {
                MovieData = null;
            }

        }
    }
}
