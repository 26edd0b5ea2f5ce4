/*
 * Draws a clickable list of registered Api entries in a 200-pixel-wide, full-height scroll area at
 * the left edge of the screen. Clicking an entry stores its index, and SelectAPI reads that index.
 * Buttons are drawn only while the Auth of the ApiChecker on the same object reports a login, so
 * Awake must run before OnGUI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ApiDebugger : MonoBehaviour
{
	public class Api
	{
		public NwDataBase data;

		public string name;

		public Action<Action<string>> ExecEvent;

		public Action GUIEvent;

		public Api(NwDataBase data, string name, Action<Action<string>> execEvent, Action guiEvent = null)
		{
			this.data = data;
			this.name = name;
			ExecEvent = execEvent;
			GUIEvent = guiEvent;
		}
	}

	private List<Api> apis = new List<Api>();

	private ApiChecker apiChecker;

	private Vector2 scrollPos;

	private int selectIndex;

	/// <summary>
	/// Indexes the list directly, so reading it throws while apis is empty; selectIndex starts at
	/// 0.
	/// </summary>
	public Api SelectAPI => apis[selectIndex];

	public float ListWidth => 200f;

	private void Awake()
	{
		apiChecker = GetComponent<ApiChecker>();
	}

	private void OnGUI()
	{
		GUILayout.BeginArea(new Rect(0f, 0f, ListWidth, Screen.height));
		scrollPos = GUILayout.BeginScrollView(scrollPos);
		if (apiChecker.Auth.IsLogin)
		{
			for (int i = 0; i < apis.Count; i++)
			{
				if (GUILayout.Button(apis[i].name))
				{
					selectIndex = i;
				}
			}
		}
		GUILayout.EndScrollView();
		GUILayout.EndArea();
	}
}
