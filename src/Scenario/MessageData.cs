using System;
using UnityEngine;

namespace Scenario
{
	/// <summary>
	/// One message of a scenario script: who speaks, the text with its inline commands, how it is
	/// shown, its voice and the effects that go with it.
	/// </summary>
	[Serializable]
	public class MessageData
	{
		[SerializeField] private int index;
		[SerializeField] private CharaType messageCharaType;
		[SerializeField] private string messageName;
		[SerializeField, Multiline] private string message;
		[SerializeField] private bool isCenter;
		[SerializeField] private float speed = 10.0f;
		[SerializeField] private string voiceName;
		[SerializeField] private CharaType[] charaTypes = new CharaType[0];
		[SerializeField] private EffectData[] effects = new EffectData[0];

		/// <summary>
		/// Message number in the script, counted from 0; the log shows messages 0 to the one last
		/// read.
		/// </summary>
		public int Index { get { return index; } }

		public CharaType MessageCharaType { get { return messageCharaType; } }

		/// <summary>
		/// Name shown for mob and mixed speakers.
		/// </summary>
		public string MessageName
		{
			get { return messageName; }
			set { messageName = value; }
		}

		/// <summary>
		/// Text rows separated by line feeds, with inline commands in angle brackets.
		/// </summary>
		public string Message { get { return message; } }

		public bool IsCenter { get { return isCenter; } }

		/// <summary>
		/// Characters revealed per second.
		/// </summary>
		public float Speed { get { return speed; } }

		/// <summary>
		/// Voice cue name; empty when the message has no voice.
		/// </summary>
		public string VoiceName { get { return voiceName; } }

		/// <summary>
		/// Characters standing on the stage while this message shows, one per stage slot.
		/// </summary>
		public CharaType[] CharaTypes { get { return charaTypes; } }

		public EffectData[] Effects { get { return effects; } }
	}
}
