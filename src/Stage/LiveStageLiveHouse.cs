using UnityEngine;

namespace Stage
{
	// ライブハウスのStageObject
	public class LiveStageLiveHouse : LiveStageModelBase
	{
		// Use this for initialization
		void Start ()
		{
		}
	}
}
