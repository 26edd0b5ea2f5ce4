/*
 * ScriptableObject holding scoring tables set in the inspector and exposing them through read-only
 * properties.
 */
using UnityEngine;
using Live.MiniGame;

public class LiveScoreConfig : ScriptableObject
{
    [SerializeField]
    private float apRevisionRate;

    [SerializeField]
    private int[] feverCounts = null;

    [SerializeField]
    private float[] feverBonusRates = null;

    [SerializeField]
    private int[] fanserPoints = null;

    [SerializeField]
    private EvaluateData[] evaluateDatas = null;

    [SerializeField]
    private MiniGameEvaluateData[] miniGameEvaluateDatas = null;
    public float ApRevisionRate
    {
        get { return apRevisionRate; }
    }

    /// <summary>
    /// The array properties return the stored arrays themselves, not copies. A caller that writes
    /// into one changes the asset's data.
    /// </summary>
    public int[] FeverCounts
    {
        get { return feverCounts; }
    }

    public float[] FeverBonusRates
    {
        get { return feverBonusRates; }
    }

    public int[] FanserPoints
    {
        get { return fanserPoints; }
    }

    public EvaluateData[] EvaluateDatas { get { return evaluateDatas; } }

    public MiniGameEvaluateData[] MiniGameEvaluateDatas { get { return miniGameEvaluateDatas; } }
}
