// Stand-in for CRIWARE's CriWareInitializer component: the library settings (the number of binders).
using UnityEngine;

public class CriFsConfig
{
	public int numberOfBinders = 8;
}

public class CriWareInitializer : MonoBehaviour
{
	public CriFsConfig fileSystemConfig = new CriFsConfig();
}
