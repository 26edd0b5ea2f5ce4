/*
 * Base for response handlers: holds the parser supplied through the write-only Parse property and
 * a busy flag that NwRequestBase.IsBusy also consults.
 */
namespace VELBEVEX.Network
{
	public abstract class NwResponseBase
	{
		protected NwParseBase parseClass;
		
		public NwParseBase Parse {
			set {
				parseClass = value;
			}
		}
		
		protected bool isBusy;
		public bool IsBusy {
			get {
				return isBusy;
			}
		}
		
		public abstract void Response (NwCmdBase cmd, HttpResponse response);
	}
}
