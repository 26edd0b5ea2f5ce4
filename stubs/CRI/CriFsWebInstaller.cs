// Stand-in for CRI File System's CriFsWebInstaller module state.
public class CriFsWebInstaller : System.IDisposable
{
	public static bool isInitialized { get; private set; }

	public static void FinalizeModule()
	{
		isInitialized = false;
	}

	public void Dispose()
	{
	}
}
