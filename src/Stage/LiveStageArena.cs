/*
 * A stage model that adds nothing to LiveStageModelBase.
 */
using UnityEngine;

namespace Stage
{
    public class LiveStageArena : LiveStageModelBase
    {
    }
}
