/*
 * Shared state for request runners: the injected config and response handler, the current
 * NetworkError and the busy flag that callers poll before starting a run.
 */
using System;
using UnityEngine;

namespace VELBEVEX.Network
{
	public abstract class NwRequestBase : MonoBehaviour
	{
		/// <summary>
		/// Starts as a no-op, so invoking it before Request has set a callback is harmless.
		/// </summary>
		protected Action<bool> FinishedEvent = (a => { });
		
		protected NwConfig configClass;
		public NwConfig Config {
			set {
				configClass = value;
			}
		}
		
		protected NwResponseBase responseClass;
		public NwResponseBase Response {
			set {
				responseClass = value;
			}
		}
		
		public abstract void AddCmd (NwCmdBase cmd);
		public abstract void Request (Action<bool> finishedEvent);
		public abstract void AddHeader (string key, string value);
		
		protected NetworkError error;
		public NetworkError Error {
			get {
				return error;
			}
		}
				
		/// <summary>
		/// An error object whose Type is ErrorType.None still counts as no error.
		/// </summary>
		public bool IsError {
			get {
				return (null == error ||
						error.Type == NetworkError.ErrorType.None)? false : true;
			}
		}
		
		protected bool isBusy;
		public bool IsBusy {
			get {
                // Reads responseClass, so the Response setter must have been called before IsBusy
                // is used, or this throws NullReferenceException.
                return (isBusy ||
						responseClass.IsBusy)? true : false;
			}
		}
	}
}
