using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>Movie viewer (MenuType.MovieViewer), reached from a home banner: the list, once a visit, and playing a movie.</summary>
	public class MovieViewerJobTests : ScreenFixture
	{
		[Fact]
		public void TheBannersMovieListIsShownAndATappedMovieIsFetchedAndPlayedToItsEnd()
		{
			// A banner whose link_name is MovieViewer opens the viewer.
			Reply("home/index", "{\"event_banner_list\": [{\"banner_id\": 2, \"resource_path\": \"banner/movie.png\", \"link_name\": \"MovieViewer\", \"link_type\": 1}]}");
			Reply("movieviewer/info", "{\"movie_list\": [{\"movie_id\": 3, \"thumbnail_url\": \"http://127.0.0.1:1/3.png\", \"title\": \"First\"}, {\"movie_id\": 4, \"thumbnail_url\": \"http://127.0.0.1:1/4.png\", \"title\": \"Live\"}]}");
			Reply("movieviewer/get_url", "{\"movie_url\": \"http://movie/4.mp4\"}");
			Start<MenuTop>(MenuType.MenuTop);
			Tap("bannerButton");
			MovieViewer.MovieViewer viewer = Object.FindObjectOfType<MovieViewer.MovieViewer>();
			Assert.Equal(MenuType.MovieViewer, Menu.CurMenuType);
			var movies = (List<MovieViewer.MovieObject>)Get(viewer, "movieList");
			Assert.Equal(new[] { "First", "Live" }, movies.Select(m => ((Text)Get(m, "title")).text));
			var log = new List<string>();
			// Playback shows only as the PlayFullScreenMovie log line carrying the URL from
			// get_url.
			Application.LogCallback played = (text, trace, type) => log.Add(text);
			Application.logMessageReceived += played;
			// The second thumbnail is movie 4, the one get_url answers for.
			Tap("thumbnailButton#2");
			Application.logMessageReceived -= played;
			Assert.Contains("PlayFullScreenMovie: http://movie/4.mp4", log);
			// Once full-screen playback returns, no movie is held and the row no longer counts as
			// playing.
			Assert.Null(Get(viewer, "playMovie"));
			Assert.False((bool)Get(movies[1], "isPlaying"));
			// Home holds none of the rows; a second visit lists them once.
			Tap("homeButton", () => Menu.CurMenuType == MenuType.MenuTop && !Menu.IsBusy);
			Assert.Empty(Object.FindObjectsOfType<MovieViewer.MovieObject>());
			Tap("bannerButton", () => Menu.CurMenuType == MenuType.MovieViewer && !Menu.IsBusy);
			Assert.Equal(2, Object.FindObjectsOfType<MovieViewer.MovieObject>().Length);
		}
	}
}
