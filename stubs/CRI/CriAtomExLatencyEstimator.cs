// Stand-in for CRI ADX2's CriAtomExLatencyEstimator: once started it reports done with no latency,
// as there is no audio device to measure.
public static class CriAtomExLatencyEstimator
{
	public enum Status
	{
		Stop,
		Done,
		Error
	}

	public struct EstimatorInfo
	{
		public Status status;
		public uint estimated_latency;
	}

	private static bool initialized;

	public static void InitializeModule()
	{
		initialized = true;
	}

	public static void FinalizeModule()
	{
		initialized = false;
	}

	public static EstimatorInfo GetCurrentInfo()
	{
		EstimatorInfo info = new EstimatorInfo();
		info.status = initialized ? Status.Done : Status.Stop;
		info.estimated_latency = 0u;
		return info;
	}
}
