/// <summary>
/// Live stages.
/// </summary>
public enum LiveStageType
{
	StageOutdoors,
}
