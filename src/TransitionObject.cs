using System;
using System.Collections.Generic;
using UnityEngine;
using AnimatorExtension;

/// <summary>
/// A part of a menu page that animates when the page comes in or goes out.
/// </summary>
public class TransitionObject : MonoBehaviour
{
	/// <summary>
	/// A named command: the animator state it plays.
	/// </summary>
	[Serializable]
	public class CmdData
	{
		public string name;
		public string stateName;
	}

	[SerializeField] private Animator animator;

	public List<CmdData> cmdDatas = new List<CmdData>();

	/// <summary>
	/// Runs the command of that name and calls endEvent once its animation has played.
	/// </summary>
	public void Play(string cmdName, Action endEvent)
	{
		var cmd = cmdDatas.Find(data => data.name == cmdName);
		if (cmd == null || animator == null)
		{
			endEvent();
			return;
		}
		StartCoroutine(animator.Play(cmd.stateName, endEvent));
	}
}
