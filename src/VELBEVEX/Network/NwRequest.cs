/*
 * Runs queued commands one at a time as coroutines on a MonoBehaviour. Request waits until neither
 * this object nor the response handler is busy, then ConnectProcess builds, sends and checks the
 * HTTP request for the head of the queue, or loads a local file in offline mode, and passes the
 * result to responseClass. A command leaves the queue only on success; the first error, kept by
 * FailedLogic, stops the loop, and DoneCommands clears what is left and reports the outcome to the
 * finished callback.
 */
using System.Collections;
using System;
using System.Security.Cryptography;
using VELBEVEX;
using VELBEVEX.Network;

namespace VELBEVEX.Network
{
	public class NwRequest : NwRequestBase
	{
		
		private HttpRequest requestWWW;
		private HttpResponse response;
		
		/// <summary>
		/// Commands are always taken from index 0 and removed only after they succeed.
		/// </summary>
		private System.Collections.Generic.List<NwCmdBase> requestCmds = new System.Collections.Generic.List<NwCmdBase>();
		
		private NwCmdBase currCmd;
		
		private float timeoutSeconds;
		private float waitConnectSeconds;
		
		public NwRequest () : base ()
		{
		}
		
		public override void AddCmd (NwCmdBase cmd)
		{
			requestCmds.Add (cmd);
		}
		
		public override void Request (Action<bool> finishedEvent)
		{
			NwLogger.AddLog("====");
			StartCoroutine (ProcessRequest (finishedEvent));
		}
        
		IEnumerator ProcessRequest (Action<bool> finishedEvent)
		{
			while (IsBusy) {
				yield return null;
			}

			// The error is reset only once the previous run has finished, so an earlier failure
			// does not block the next Request.
			error = null;
			this.FinishedEvent = finishedEvent;
			while (requestCmds.Count > 0) {
				// Availability is checked before each command; FailedLogic only records the error,
				// and the IsError check below ends the loop.
				if (!configClass.IsAvailable || !requestCmds [0].URLData.IsAvailable) {
					FailedLogic (NetworkError.ClientType.Unavailable);
				}
				
				if (IsError) {
					break;
				}
				
				yield return StartCoroutine (ConnectProcess ());
				
				yield return null;
			}
			
			yield return null;
			DoneCommands ();
		}
		
		IEnumerator ConnectProcess ()
		{
			NwLogger.WriteLog ("ConnectProcess...");
			// isBusy is set here and cleared only in DoneCommands, so a Request made while a run
			// is in progress waits in ProcessRequest's first loop.
			isBusy = true;
			
			currCmd = requestCmds [0];
			currCmd.ExecCmd();
			
			// The error from CreateWWW is assigned directly, so it replaces the current error
			// without passing through FailedLogic.
			error = CreateWWW ();
			if (NetworkSetting.IsNetworkConnection) {	// 接続モード

				if (!IsError) {
					yield return StartCoroutine (WaitConnectProcess ());
				}
				if (!IsError) {
					yield return StartCoroutine (SendProcess ());
				}

				// With no request object, response becomes null and CheckResponseError records
				// RequestError, unless an error is already set.
				if (null != requestWWW) {
					response = new HttpResponse (requestWWW, currCmd);
				} else {
					response = null;
				}			
				
				CheckResponseError ();
			} else {	// ローカル接続モード
				// Offline mode reads a local file named after the command's LocalApiName and skips
				// CheckResponseError.
				NwLocalConnection.Instance.Request(currCmd.LocalApiName);
				
				while(!NwLocalConnection.Instance.IsDone){
					yield return null;
				}
				byte[] bytes = NwLocalConnection.Instance.Bytes;
				
				if(null != bytes){
					response = new HttpResponse (bytes);
				}else{
					FailedLogic(NetworkError.ClientType.CoundNotFindLocalFile);
				}
			}

			// The response handler runs even after an earlier error, and the response it gets may
			// be null.
			responseClass.Response (currCmd, response);

			// parse結果をチェック。
			if (!IsError && currCmd.IsError) {
				FailedLogic (currCmd.Error);
			}
			
			if (!IsError) {
				requestCmds.RemoveAt (0);
			}else{
				SetErrorMessage();
			}
		}
		
		public override void AddHeader (string key, string val)
		{
			// Headers go onto the current HttpRequest, so a call has effect only after CreateWWW
			// has created one; otherwise it is ignored.
			if (null != requestWWW) {
				requestWWW.AddHeader (key, val);
			}
		}
		
		NetworkError CreateWWW ()
		{
			NetworkError error = null;
			// create http request
			if (0 < currCmd.RequestForm.data.Length) {
				requestWWW = new HttpRequest (currCmd.RequestUrl, currCmd.RequestForm);
			} else {
				requestWWW = new HttpRequest (currCmd.RequestUrl);
			}
			
			try{
				// add header
				string hash = currCmd.GetHash ();
				AddHeader (NetworkSetting.HashKey, hash);
				NwLogger.AddLog(string.Format("[param] {0}={1}", NetworkSetting.HashKey, hash));
				
				string hkeys = currCmd.GetHkeys ();
				AddHeader (NetworkSetting.HashHintKey, hkeys);
				NwLogger.AddLog(string.Format("[param] {0}={1}", NetworkSetting.HashHintKey, hkeys));
				
				foreach (string headerKey in currCmd.HeaderKeys) {
					if(currCmd.HeaderKeyRules.ContainsKey(headerKey)){
						AddHeader(headerKey, currCmd.HeaderKeyRules[headerKey]());
						NwLogger.AddLog(string.Format("[param] {0}={1}", headerKey, currCmd.HeaderKeyRules[headerKey]()));
					}else if (currCmd.HeaderParam.ContainsKey (headerKey)) {
						AddHeader (headerKey, currCmd.HeaderParam[headerKey]);
						NwLogger.AddLog(string.Format("[param] {0}={1}", headerKey, currCmd.HeaderParam[headerKey]));
					}
				}
			}catch(Exception e){
				// Any exception while building headers becomes a CreateHttpRequest error returned
				// to the caller.
				VELBEVEX.Network.NwLogger.WriteLog("CreateHTTPRequest() error: " + e.ToString());
				
				LHDebug.LogError("CreateHTTPRequest() error: " + e.ToString());
				error = new NetworkError(NetworkError.ClientType.CreateHttpRequest, 0);
			}
			
			
			if (!IsError) {
				currCmd.StartConnect ();
			} else {
				requestWWW = null;
			}
			
			return error;
		}
		
		bool CheckResponseError ()
		{
			bool isError = false;
			if (null == requestWWW) {
				NwLogger.WriteLog ("RequestWWW is null");
				
				FailedLogic (NetworkError.ClientType.RequestError);
				isError = true;
			} else if (null == requestWWW.Www) {
				NwLogger.WriteLog ("RequestWWW.Www is null");
				FailedLogic (NetworkError.ClientType.RequestError);
				isError = true;
			} else if (null != response && null != response.Error) {
				FailedLogic (response.Error);
				isError = true;
			}


			return isError;
		}
		
		void SetErrorMessage()
		{
			if(null != response){
				if(!string.IsNullOrEmpty(response.HttpMessage)){
					error.HttpMessage = response.HttpMessage;
				}
				
				if(!string.IsNullOrEmpty(response.ApiCheckerMessage)){
					error.ApiCheckerMessage = response.ApiCheckerMessage;
				}
			}
		}
		
		/// <summary>
		/// Allows WaitConnectSeconds of frame time for reachability; with 5 seconds at 60 fps that
		/// is about 300 frames before NotConnected is recorded.
		/// </summary>
		IEnumerator WaitConnectProcess ()
		{
			// 接続待ち
			waitConnectSeconds = configClass.WaitConnectSeconds;

			while (!IsConnected ()) {
				waitConnectSeconds -= UnityEngine.Time.deltaTime;
				if (0f > waitConnectSeconds) {
					FailedLogic (NetworkError.ClientType.NotConnected);
					yield break;
				}
				yield return null;
			}
		}
		
		IEnumerator SendProcess ()
		{
			// レスポンス待ち
			int retryCounter = configClass.RetryCount;
			// At most RetryCount + 1 sends: with RetryCount 2 the counter is decremented to 1, 0
			// and -1 around the three sends, and the -1 ends the loop.
			while (0 <= retryCounter) {
				retryCounter--;
				requestWWW.Send ();

				
				// 送信待ち
				yield return StartCoroutine (WaitSendProcess ());
				
				// Stops after an error, a finished transfer, a command not marked for retry, or
				// the last allowed attempt.
				if (IsError ||
                    requestWWW.IsDone ||
                    !currCmd.URLData.IsRetry ||
                    0 > retryCounter) {
					break;
				}
				
				// A retry rebuilds the HttpRequest and its headers before sending again; if that
				// leaves no request, the loop ends.
				CreateWWW();
				if(null == requestWWW){
					break;
				}
				yield return null;
			}
		}
		
		IEnumerator WaitSendProcess ()
		{
			// The timeout restarts with each send and counts frame time; on expiry the WWW is
			// disposed and the error is NotConnected or TimeOut, depending on reachability at that
			// moment.
			timeoutSeconds = configClass.TimeoutSeconds;
			while (!requestWWW.IsDone) {
				timeoutSeconds -= UnityEngine.Time.deltaTime;
				if (0f > timeoutSeconds) {
					requestWWW.Dispose ();
					if (!IsConnected ()) {
						FailedLogic (NetworkError.ClientType.NotConnected);
						yield break;
					} else {
						FailedLogic (NetworkError.ClientType.TimeOut);
						yield break;
					}
				}
				yield return null;
			}
		}
		
		bool IsConnected ()
		{
			// Only NotReachable counts as disconnected; carrier and local-network reachability
			// both pass.
			return UnityEngine.NetworkReachability.NotReachable != UnityEngine.Application.internetReachability;
		}
		
		void FailedLogic (NetworkError.ClientType errorType)
		{
			// Keeps the first error: once IsError is true, later failures are dropped without
			// logging.
			if (IsError) {
				return;
			}
			
			NwLogger.WriteLog (
				string.Format ("[error] NetworkError.ClientType:{0}", ((NetworkError.ClientType)errorType).ToString()));
			
			LHDebug.LogError(
				string.Format ("[error] NetworkError.ClientType:{0}", ((NetworkError.ClientType)errorType).ToString()));
			
			error = new NetworkError (errorType, 0);
		}
		
		void FailedLogic (NetworkError error)
		{
			if (IsError) {
				return;
			}
			
			NwLogger.WriteLog (
				string.Format ("[error] NetworkError:{0}-{1}", (int)error.Type, error.ErrorId));
			
			LHDebug.LogError(
				string.Format ("[error] NetworkError:{0}-{1}", (int)error.Type, error.ErrorId));
			
			this.error = error;
		}
		
		/// <summary>
		/// The queue is cleared even after a failure, so unsent commands are discarded; the
		/// callback receives true only when no error is set.
		/// </summary>
		void DoneCommands ()
		{
			requestCmds.Clear ();
			isBusy = false;

			if (null != FinishedEvent) {
				FinishedEvent (!IsError);
			}
		}
	}
}
