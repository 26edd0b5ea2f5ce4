using UnityEngine;
using VELBEVEX.Network;

/// <summary>
/// Debug tool that sends single APIs by hand; ApiDebugger beside it lists them once logged in.
/// </summary>
public class ApiChecker : MonoBehaviour
{
	/// <summary>
	/// The session the APIs are sent with.
	/// </summary>
	public NwAuthBase Auth
	{
		get { return NetworkSetting.Instance.Auth; }
	}
}
