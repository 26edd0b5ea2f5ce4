/*
 * Runs the movie viewer menu. Init requests the movie list, creates one MovieObject per entry
 * under the scroll content, sets up scrolling and the notes text, then completes the menu. A tile
 * click looks up the tile by id, requests a playback URL and plays it full screen in a coroutine.
 * During playback the coroutine pauses game sounds and marks the tile as playing. playMovie is the
 * state shared between the click handler and that coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniLinq;

using VELBEVEX;
using VELBEVEX.Network;

namespace MovieViewer
{
    /// <summary>
    /// MOVIE VIEWER Scene Controller
    /// </summary>
    public class MovieViewer : MenuObject 
    {
        /// <summary>
        /// スクロールビュー
        /// </summary>
        [SerializeField]
        private ScrollRect scrollRect;

        /// <summary>
        /// グリッドのレイアウトグループ
        /// </summary>
        [SerializeField]
        private GridLayoutGroup layoutGroup;

        /// <summary>
        /// スクロール部分を調整するUpdater
        /// </summary>
        [SerializeField]
        private RectTransformUpdater rectUpdater;

        private List<MovieObject> movieList = new List<MovieObject>();

        /// <summary>
        /// MOVIE VIEWERリスト表示用オブジェクト
        /// </summary>
        [SerializeField]
        private MovieObject pref;

        /// <summary>
        /// テキスト（注意事項）
        /// </summary>
        [SerializeField]
        private Text attentionText;

        /// <summary>
        /// 再生中の動画オブジェクト
        /// </summary>
        private MovieObject playMovie = null; 

        /// <summary>
        /// メニュー起動<br />
        /// (Menuクラスから起動)
        /// </summary>
        public override void Init(Action finished)
        {
            SetNwMovieInfo(err => {
                if(err != null) {
                    // The error is recorded but setup continues, so the menu still opens with
                    // whatever tiles were built.
                    networkError = err;
                }

                // Scrolling turns on only when there are more tiles than the grid's constraint
                // count; with a count of 3, four tiles scroll and three do not.
                scrollRect.vertical = movieList.Count > layoutGroup.constraintCount;
                if(scrollRect.vertical) {
                    this.ObserveEveryValueChanged(_ => ScreenManager.AspectDiffRate)
                        .Subscribe(rate => {
                            // Only the y offset follows the aspect rate: a rate of 1.2 makes it
                            // 1.2 times its default, while x stays at its default.
                            rectUpdater.OffsetRate = new Vector2(rectUpdater.DefaultOffsetRate.x, rectUpdater.DefaultOffsetRate.y * ScreenManager.AspectDiffRate);
                        })
                        .AddTo(gameObject);
                }

                attentionText.text = VELBEVEX.TextManager.Get(VELBEVEX.TextType.MovieViewer.Attention);
                // Completes the menu when there are no tiles or every tile is ready; otherwise
                // finished is not called here.
                if(movieList.Count == 0 || movieList.Count(movie => movie.IsReady == true) == movieList.Count) {
                    base.Init(finished);
                }
            });
        }

        /// <summary>
        /// Movieのデータを取得・処理する
        /// </summary>
        /// <param name="endEvent">コールバック</param>
        private void SetNwMovieInfo(Action<NetworkError> endEvent)
        {
            var dataCmd = new NwCmdMovieviewerInfo();
            dataCmd.SucceededEvent = data => 
            {
                if(movieList == null) movieList = new List<MovieObject>();
                foreach(var movie in data.movie_list) {
                    var addData = new MovieData(movie);
                    var movieObj = Instantiate<MovieObject>(pref);
                    movieObj.Set(addData, ExeNwCmdMovie);

                    movieObj.transform.SetParent(scrollRect.content);
                    movieList.Add(movieObj);
                }
            };
            NetworkManager.ExecCmd(dataCmd, err => {
                endEvent(err);
            });
        }

        /// <summary>
        /// Movieの再生を行うためのデータを取得・処理する
        /// </summary>
        /// <param name="movieId">動画ID</param>
        private void ExeNwCmdMovie(int movieId)
        {
            // First needs a tile with this id; ids reach here only from the tiles' own buttons.
            playMovie = movieList.First(movie => movie.MovieData.MovieId == movieId);
            var cmd = new NwCmdMovieviewerGetUrl(movieId);
            NetworkManager.ExecCmd(cmd, err => 
            {
                if(err == null) {
                    StartCoroutine(PlayVideo(cmd.Data.OutParam.movie_url));
                } else {
                    // On a URL error nothing plays and the tile stays clickable.
                    NwErrorProcess.Analyze(err, null);
                }
            });
        }

        /// <summary>
        /// 動画の再生
        /// </summary>
        /// <param name="videoUrl">再生する動画のURL</param>
        private IEnumerator PlayVideo(string videoUrl)
        {
            playMovie.IsPlaying = true;

            SingletonMonoBehaviour<CriSoundManager>.Instance.PauseSounds();

            // Unity pauses during full-screen playback, so the lines after this run once the movie
            // ends; the two end-of-frame waits come before the sounds resume.
            Handheld.PlayFullScreenMovie(videoUrl, Color.black, FullScreenMovieControlMode.Minimal, FullScreenMovieScalingMode.AspectFit);
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            SingletonMonoBehaviour<CriSoundManager>.Instance.ResumeSounds();

            playMovie.IsPlaying = false;
            playMovie = null;
        }

        private void OnDestroy()
        {
            if(movieList != null) {
                for(int i = 0; i < movieList.Count; i++) {
                    // Entries are nulled, the list is dropped, and the playing tile reference is
                    // cleared below.
                    movieList[i] = null;
                }
                movieList.Clear();
                movieList = null;
            }

            playMovie = null;
        }
    }
}
