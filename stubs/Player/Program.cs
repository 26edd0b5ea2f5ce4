// Stand-in for the Unity player: sets the application folders, starts the game server stand-in,
// builds each scene from the scene list, loads "Top" (or the scene named), runs the frames and reads typed commands.
using System;
using System.IO;
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using VELBEVEX.Network;

namespace Player
{
	public static class Program
	{
		const string Usage = "usage: Player [--data-path DIR] [--server URL | --server-data DIR] [--scene NAME]\n"
			+ "  --data-path DIR    the app's saved data (PlayerPrefs, downloads); kept across runs\n"
			+ "  --server URL       use the game server at URL instead of starting the stand-in\n"
			+ "  --server-data DIR  JSON answers for the server stand-in (DIR/home/index.json answers /home/index/)\n"
			+ "  --scene NAME       start the scene of that name instead of Top, as the editor plays the open scene\n"
			+ "commands, one a line: " + Screen.Commands;

		public static int Main(string[] args)
		{
			string dataPath = DefaultDataPath();
			string serverUrl = null;
			string serverData = null;
			string scene = SceneList.FirstScene;
			for (int i = 0; i < args.Length; i++)
			{
				string value = i + 1 < args.Length ? args[i + 1] : null;
				switch (args[i])
				{
				case "--data-path": dataPath = value; i++; break;
				case "--server": serverUrl = value; i++; break;
				case "--server-data": serverData = value; i++; break;
				case "--scene": scene = value; i++; break;
				default: value = null; break;
				}
				if (value == null)
				{
					Console.Error.WriteLine(Usage);
					return args[i] == "--help" || args[i] == "-h" ? 0 : 2;
				}
			}

			Application.persistentDataPath = Path.GetFullPath(dataPath);
			Console.WriteLine("data: " + Application.persistentDataPath);
			GameServer server = null;
			if (serverUrl == null)
			{
				server = new GameServer(GameServer.DefaultPort, serverData);
				server.Start();
				Console.WriteLine("server: " + server.Url);
			}
			else
			{
				Resources.Load<NwConfig>("NwConfig").BaseURL = serverUrl.TrimEnd('/');
				Console.WriteLine("server: " + serverUrl);
			}
			try
			{
				Start(scene);
				Screen screen = new Screen();
				screen.Settle();
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					if (Console.IsInputRedirected)
					{
						Console.WriteLine("> " + line);
					}
					if (!screen.Execute(line))
					{
						break;
					}
				}
			}
			finally
			{
				Application.Quit();
				if (server != null)
				{
					server.Stop();
				}
			}
			return 0;
		}

		/// <summary>Sets the scene builder and loads the first scene, or the one named (it is built at the next frame).</summary>
		public static void Start(string scene = SceneList.FirstScene)
		{
			SceneManager.SceneBuilder = SceneList.Build;
			SceneManager.LoadScene(scene);
		}

		/// <summary>A folder under the user's home, so a second start finds the stored account.</summary>
		static string DefaultDataPath()
		{
			string home = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			return string.IsNullOrEmpty(home) ? "PlayerData" : Path.Combine(home, "GamePlayer");
		}
	}
}
