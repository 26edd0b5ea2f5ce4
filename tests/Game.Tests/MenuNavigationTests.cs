/*
 * Drives the whole program from an empty save through the title, the terms and the name entry into
 * the menu, then walks between screens to check the menu's back history. Each screen is loaded as
 * its own scene, so every step waits until the menu reports that type, is no longer busy and has a
 * scene of that name loaded. ChangeMenu pushes onto the history, PrevMenu steps back one entry,
 * and returning to MenuTop empties it again.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VELBEVEX.Network;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The menu as the program joins it: a new player comes from the title into scene "Menu", which
	/// shows MenuTop first and loads each screen from the player's scene list.
	/// </summary>
	public class MenuNavigationTests : IDisposable
	{
		/// <summary>
		/// A fresh folder per test instance, so runs never share a save; it becomes
		/// persistentDataPath, and Dispose deletes it with all its contents.
		/// </summary>
		readonly string folder = Path.Combine(Path.GetTempPath(), "menutest-" + Guid.NewGuid().ToString("N"));
		readonly GameServer server;

		public MenuNavigationTests()
		{
			Directory.CreateDirectory(folder);
			server = TestServer.Start(null);
		}

		public void Dispose()
		{
			server.Stop();
			EngineLoop.Reset();
			Directory.Delete(folder, true);
		}

		static void Click(string name)
		{
			// Waits up to 1200 frames for an interactable button of that name, then runs five more
			// frames before clicking it.
			Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<Button>().Any(b => b.name == name && b.IsInteractable()), 1200), name);
			EngineLoop.Run(5);
			Player.Screen.Click(name);
		}

		static void RunUntilShown(MenuType type)
		{
			Assert.True(EngineLoop.RunUntil(() => Menu.CurMenuType == type && !Menu.IsBusy, 1200), type.ToString());
			Assert.NotNull(SceneManager.GetSceneByName(type.ToString()).name);
		}

		[Fact]
		public void TheMenuStartsAtHomeAndChangingScreensKeepsTheWayBack()
		{
			EngineLoop.Reset();
			Application.persistentDataPath = folder;
			// Drops any save data still held statically from an earlier run, so the SaveData used
			// below belongs to this test's folder.
			typeof(UserDataLoader).GetField("saveData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Top.isCheckLandalinLogin = true;
			// Must be set before Program.Start so that the login requests reach the local server.
			Resources.Load<NwConfig>("NwConfig").BaseURL = server.Url;
			Player.Program.Start();
			Assert.True(EngineLoop.RunUntil(() => LoginController.IsInitialized, 600));
			Click("touchNext");
			// A new user taken up at the tutorial's last save point, where it goes back to the title to register.
			UserDataLoader.SaveData.TutorialSavePointId = 6;
			Click("acceptButton");
			EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectsOfType<InputField>().Any(), 600);
			Player.Screen.Input("inputField", "Ｈａｎａｋｏ");
			Click("nextButton");
			Click("okButton");

			RunUntilShown(MenuType.MenuTop);
			// At home there is no screen to go back to.
			Assert.True(Menu.IsDeadEnd);

			Menu.Instance.ChangeMenu(MenuType.Option);
			RunUntilShown(MenuType.Option);
			Menu.Instance.ChangeMenu(MenuType.OptionSupport);
			RunUntilShown(MenuType.OptionSupport);
			// OptionSupport was opened from Option, and MenuTop's scene is unloaded while another
			// screen shows.
			Assert.Equal(MenuType.Option, Menu.PrevSelectMenu);
			Assert.Null(SceneManager.GetSceneByName("MenuTop").name);

			Menu.Instance.PrevMenu();
			RunUntilShown(MenuType.Option);
			// Stepping back one screen leaves MenuTop as the previous entry, so the history works
			// like a stack.
			Assert.Equal(MenuType.MenuTop, Menu.PrevSelectMenu);
			Assert.False(Menu.IsDeadEnd);

			Menu.Instance.ChangeMenu(MenuType.OptionSupport);
			RunUntilShown(MenuType.OptionSupport);
			// Going to MenuTop directly makes it a dead end again, even though the history had
			// entries.
			Menu.Instance.ChangeMenu(MenuType.MenuTop);
			RunUntilShown(MenuType.MenuTop);
			Assert.True(Menu.IsDeadEnd);
		}
	}
}
