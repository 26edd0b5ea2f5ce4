// Stand-in for CRI ADX2's CriAtomEx, CriAtomExAcb and CriAtomExAsr: the registered ACF name and the
// ACB handle; bus analysers report silence.
public static class CriAtomEx
{
	internal static string acfName;

	public static bool RegisterAcf(CriFsBinder binder, string acfPath)
	{
		acfName = acfPath;
		return true;
	}

	public static void UnregisterAcf()
	{
		acfName = null;
	}
}

public class CriAtomExAcb : System.IDisposable
{
	public bool isDisposed { get; private set; }

	public void Dispose()
	{
		isDisposed = true;
	}
}

public static class CriAtomExAsr
{
	public struct BusAnalyzerInfo
	{
		public int numChannels;
		public float[] rmsLevels;
		public float[] peakLevels;
		public float[] peakHoldLevels;

		public BusAnalyzerInfo(int channels)
		{
			numChannels = channels;
			rmsLevels = new float[channels];
			peakLevels = new float[channels];
			peakHoldLevels = new float[channels];
		}
	}
}
