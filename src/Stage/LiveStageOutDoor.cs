using UnityEngine;

namespace Stage
{
	// アウトドアのStageObject
	public class LiveStageOutDoor : LiveStageModelBase
	{
	}
}
