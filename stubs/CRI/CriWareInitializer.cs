// Stand-in for CRIWARE's CriWareInitializer component: the library settings (numbers of binders and so on).
using UnityEngine;

public class CriFsConfig
{
	public int numberOfLoaders = 16;
	public int numberOfBinders = 8;
	public int numberOfInstallers = 2;
	public int maxPath = 256;
}

public class CriWareInitializer : MonoBehaviour
{
	public bool initializesFileSystem = true;
	public CriFsConfig fileSystemConfig = new CriFsConfig();
	public bool initializesAtom = true;
	public bool initializesMana = true;
	public bool dontDestroyOnLoad;
}
