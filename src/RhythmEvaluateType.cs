/// <summary>
/// Timing evaluations of a note, in the order the result lists them; numbered from 1, as the
/// judgement sprites are indexed by value - 1 and skills name them by server value.
/// </summary>
public enum RhythmEvaluateType
{
	Perfect = 1,
	Great,
	Good,
	Ok,
	Fast,
	Late,
	Miss,
}
