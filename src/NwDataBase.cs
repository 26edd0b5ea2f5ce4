/*
 * Base for the per-API data classes. It holds the parsed response error and the ordered header key
 * names a command signs. By default ApiName is empty, the API number is 0 and both SetOutParam
 * overloads store nothing.
 */
using System.Collections.Generic;

public class NwDataBase
{
	protected VELBEVEX.Network.NwParseBase.Error error;
	protected List<string> hkeyNames = new List<string>();

	public NwDataBase()
	{
	}

	public VELBEVEX.Network.NwParseBase.Error Error
	{
		get { return error; }
	}

	public virtual string ApiName
	{
		get { return string.Empty; }
	}

	public virtual int ApiNumber
	{
		get { return 0; }
	}

	public virtual List<string> HkeyNames
	{
		get { return hkeyNames; }
	}

	public virtual void SetOutParam(VELBEVEX.Network.NwParseBase parser, byte[] bytes)
	{
	}

	public virtual void SetOutParam(VELBEVEX.Network.NwParseBase parser, string text)
	{
	}
}
