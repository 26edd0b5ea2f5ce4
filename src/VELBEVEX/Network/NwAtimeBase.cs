/*
 * Builds a local-time stamp: the date as yyyyMMdd, a literal "t", then hours, minutes, seconds,
 * zone offset and milliseconds.
 */
using System;

namespace VELBEVEX.Network
{
	public class NwAtimeBase
	{
		public NwAtimeBase ()
		{
		}
		

		public virtual string Create ()
		{
			DateTime now = DateTime.Now;
			return now.ToString ("yyyyMMdd") + "t" + now.ToString ("HHmmsszzzfff");
		}
	}
}
