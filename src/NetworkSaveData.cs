/*
 * Holds four credential strings as Unity-serializable fields, each starting as an empty string:
 * user id, password, terminal id and transfer id. NetworkManager copies these into its auth object
 * on load and fills them from that object before saving. Update overwrites all four fields from
 * another instance.
 */
using UnityEngine;

[System.Serializable]
public class NetworkSaveData : PackerObject<NetworkSaveData>
{
	#region [vars]
	[SerializeField]
	private string userId = string.Empty;

	[SerializeField]
	private string password = string.Empty;

	[SerializeField]
	private string terminalId = string.Empty;

	[SerializeField]
	private string transferId = string.Empty;
	#endregion


	#region [properties]

	public string UserId
	{
		get { return this.userId; }
		set { this.userId = value; }
	}

	public string Password
	{
		get { return this.password; }
		set { this.password = value; }
	}

	public string TerminalId
	{
		get { return terminalId; }
		set { terminalId = value; }
	}

	public string TransferId
	{
		get { return transferId; }
		set { transferId = value; }
	}
	#endregion

	public override void Update(NetworkSaveData data)
	{
		this.userId = data.UserId;
		this.password = data.Password;
		this.terminalId = data.TerminalId;
		this.transferId = data.TransferId;
	}

	/// <summary>
	/// Logs only the user id; the other three fields are not written out.
	/// </summary>
	public void ShowLog()
	{
		VELBEVEX.LHDebug.LogCustom("UserId", this.userId, VELBEVEX.LogOperation.Update);
	}
}
