/// <summary>
/// Timing evaluations of a note, in the order the result lists them.
/// </summary>
public enum RhythmEvaluateType
{
	Perfect,
	Great,
	Good,
	Ok,
	Fast,
	Late,
	Miss,
}
