using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>Movie viewer (no MenuType; its root built here as a scene would hold it): the list and playing a movie.</summary>
	public class MovieViewerJobTests : ScreenFixture
	{
		[Fact]
		public void ATappedMovieIsFetchedAndPlayedToItsEnd()
		{
			Reply("movieviewer/info", "{\"movie_list\": [{\"movie_id\": 4, \"thumbnail_url\": \"http://127.0.0.1:1/t.png\", \"title\": \"Live\"}]}");
			Reply("movieviewer/get_url", "{\"movie_url\": \"http://movie/4.mp4\"}");
			GameObject root = new GameObject("MovieViewer");
			MovieViewer.MovieViewer viewer = root.AddComponent<MovieViewer.MovieViewer>();
			GameObject item = new GameObject("pref");
			item.AddComponent<MovieViewer.MovieObject>();
			Player.Placeholders.Fill(item);
			Player.Placeholders.Fill(root);
			Player.Placeholders.Set(viewer, "pref", item.GetComponent<MovieViewer.MovieObject>());
			bool ready = false;
			viewer.Init(() => ready = true);
			Assert.True(EngineLoop.RunUntil(() => ready, 600));
			var movies = (List<MovieViewer.MovieObject>)Get(viewer, "movieList");
			Assert.Equal("Live", ((Text)Get(movies[0], "title")).text);
			var log = new List<string>();
			Application.LogCallback played = (text, trace, type) => log.Add(text);
			Application.logMessageReceived += played;
			Click((Button)Get(movies[0], "thumbnailButton"));
			Assert.True(EngineLoop.RunUntil(() => log.Contains("PlayFullScreenMovie: http://movie/4.mp4") && Get(viewer, "playMovie") == null, 600));
			Application.logMessageReceived -= played;
			Assert.False((bool)Get(movies[0], "isPlaying"));
		}
	}
}
