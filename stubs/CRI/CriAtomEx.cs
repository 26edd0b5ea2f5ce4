// Stand-in for CRI ADX2's CriAtomEx, CriAtomExAcb and CriAtomExAsr: the ACF registers and the ACB
// handle disposes with nothing to load; bus analysers report silence.
public static class CriAtomEx
{
	public static bool RegisterAcf(CriFsBinder binder, string acfPath)
	{
		return true;
	}

	public static void UnregisterAcf() { }
}

public class CriAtomExAcb : System.IDisposable
{
	public void Dispose() { }
}

public static class CriAtomExAsr
{
	public struct BusAnalyzerInfo
	{
		public float[] peakLevels;

		public BusAnalyzerInfo(int channels)
		{
			peakLevels = new float[channels];
		}
	}
}
