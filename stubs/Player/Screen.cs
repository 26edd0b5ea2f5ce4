// Stand-in for the Unity player's screen and touch input: typed commands tap buttons, type into
// fields and show the active objects and texts; between commands the frames run until things settle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
	public class Screen
	{
		public const string Commands = "click NAME | input NAME TEXT | frames N | texts | tree | scene | quit";

		/// <summary>Frames the screen must stay unchanged, with nothing busy, to count as settled.</summary>
		const int QuietFrames = 180;
		const int MaxSettleFrames = 3600;

		/// <summary>Runs one typed command and prints what it shows; false on quit.</summary>
		public bool Execute(string line)
		{
			string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
			{
				return true;
			}
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			try
			{
				switch (parts[0])
				{
				case "click":
					Click(arg);
					Settle();
					break;
				case "input":
					string[] nameText = arg.Split(new[] { ' ' }, 2);
					Input(nameText[0], nameText.Length > 1 ? nameText[1] : "");
					Settle();
					break;
				case "frames":
					int n;
					EngineLoop.Run(int.TryParse(arg, out n) ? n : 1);
					break;
				case "texts":
					Console.Write(Texts());
					break;
				case "tree":
					Console.Write(Tree());
					break;
				case "scene":
					Console.WriteLine(SceneManager.GetActiveScene().name);
					break;
				case "quit":
					return false;
				default:
					Console.WriteLine("commands: " + Commands);
					break;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return true;
		}

		/// <summary>Runs frames until the screen has not changed for a while and nothing is busy.</summary>
		public int Settle()
		{
			string last = null;
			int quiet = 0;
			int frames = 0;
			while (frames < MaxSettleFrames && quiet < QuietFrames)
			{
				EngineLoop.Step();
				frames++;
				string now = SceneManager.GetActiveScene().name + Tree() + Texts();
				quiet = now == last && !SceneList.IsBusy() ? quiet + 1 : 0;
				last = now;
			}
			return frames;
		}

		/// <summary>Taps the first active Button on an object of that name.</summary>
		public static void Click(string name)
		{
			Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
			if (button == null)
			{
				Console.WriteLine("no active button " + name);
			}
			else if (!button.IsInteractable())
			{
				Console.WriteLine(name + " is not interactable");
			}
			else
			{
				button.onClick.Invoke();
			}
		}

		/// <summary>Types the text into the first active InputField on an object of that name, then ends the edit.</summary>
		public static void Input(string name, string text)
		{
			InputField field = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault(f => f.name == name);
			if (field == null)
			{
				Console.WriteLine("no active input field " + name);
				return;
			}
			field.ActivateInputField();
			field.text = text;
			field.DeactivateInputField();
		}

		/// <summary>The active Text values, one "object: text" a line.</summary>
		public static string Texts()
		{
			StringBuilder sb = new StringBuilder();
			foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
			{
				if (!string.IsNullOrEmpty(t.text))
				{
					sb.Append(t.name).Append(": ").Append(t.text.Replace("\n", "\\n")).Append('\n');
				}
			}
			return sb.ToString();
		}

		/// <summary>The active objects, indented by depth, each with its components other than the transform.</summary>
		public static string Tree()
		{
			StringBuilder sb = new StringBuilder();
			List<Transform> roots = new List<Transform>();
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			{
				if (!roots.Contains(t.root))
				{
					roots.Add(t.root);
				}
			}
			foreach (Transform root in roots)
			{
				Append(sb, root, 0);
			}
			return sb.ToString();
		}

		static void Append(StringBuilder sb, Transform t, int depth)
		{
			if (!t.gameObject.activeInHierarchy)
			{
				return;
			}
			string[] types = t.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name).ToArray();
			sb.Append(' ', depth * 2).Append(t.name);
			if (types.Length > 0)
			{
				sb.Append(" [").Append(string.Join(", ", types)).Append(']');
			}
			sb.Append('\n');
			for (int i = 0; i < t.childCount; i++)
			{
				Append(sb, t.GetChild(i), depth + 1);
			}
		}
	}
}
