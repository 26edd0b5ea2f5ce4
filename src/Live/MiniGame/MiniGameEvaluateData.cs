/*
 * One tier of mini-game judgement: its type, time limit, score rate and bonus id.
 */
using UnityEngine;

namespace Live.MiniGame
{
    [System.Serializable]
    public class MiniGameEvaluateData
    {
        public EvaluateType evaluateType;
        public float time;
        public float scoreRate;
        public int bonusId;
    }
}
