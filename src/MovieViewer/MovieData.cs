/*
 * Holds one movie entry copied from a network response and exposes it through read-only
 * properties, so the values stay as they were at construction.
 */
using System;

namespace MovieViewer
{
    /// <summary>
    /// 動画情報
    /// </summary>
    [Serializable]
    public class MovieData
    {
        private int movieId;
        public int MovieId { get { return movieId; } }

        private string thumbnailUrl;
        public string ThumbnailUrl { get { return thumbnailUrl; } }

        private string thumbnailHash;
        public string ThumbnailHash { get { return thumbnailHash; } }

        private string title;
        public string Title { get { return title; } }

        private string subTitle;
        public string SubTitle { get { return subTitle; } }

        private string endDate;
        public string EndDate { get { return endDate; } }

        /// <summary>
        /// Controls whether MovieObject shows its new badge.
        /// </summary>
        private bool isNew;
        public bool IsNew { get { return isNew; } }

        /// <summary>
        /// Fields are copied as received; EndDate may be null or empty, which MovieObject shows as
        /// having no limit.
        /// </summary>
        public MovieData(NwDataMovieviewerInfo.OutParameter.Movie movieInfo)
        {
            movieId = movieInfo.movie_id;
            thumbnailUrl = movieInfo.thumbnail_url;
            thumbnailHash = movieInfo.thumbnail_hash;
            title = movieInfo.title;
            subTitle = movieInfo.sub_title;
            endDate = movieInfo.end_date;
            isNew = movieInfo.is_new;
        }
    }
}
