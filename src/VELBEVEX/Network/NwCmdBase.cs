/*
 * Builds, signs and tracks one API request. ExecCmd fixes the order. AddHkeyRules and AddHkeys
 * choose the signed header keys and how each value is found. Init empties the form and parameter
 * stores, builds the URL and runs the AddPost and AddHeader hooks. Exec stamps atime and copies
 * non-null POST values into the form. GetHkeys and GetHash walk the same header keys and POST
 * parameters in one order, giving the signed key list and an HMAC-SHA256 signature keyed by the
 * auth token. Auth, atime, parser and encrypter come from the shared NetworkSetting singleton.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

namespace VELBEVEX.Network
{
    public abstract class NwCmdBase
    {
        public enum Status
        {
            Init,
            Connecting,
            Finished
        }

        /// <summary>
        /// Per-request settings. A new instance defaults to POST, retry on, available and no OAuth.
        /// The shown subclasses pass the API number as Sorting, and the error paths then hand it to
        /// NetworkError.
        /// </summary>
        public class UrlData
        {
            private string method = "POST";
            private string apiName = String.Empty;
            private int sorting = 0;
            private bool useOAuth = false;
            private bool isRetry = true;
            private bool isAvailable = true;
            public UrlData(string apiName, int sorting = 0)
            {
                ApiName = apiName;
                Sorting = sorting;
            }
            public string Method { get { return method; } set { method = value; } }
            public string ApiName { get { return apiName; } set { apiName = value; } }
            public int Sorting { get { return sorting; } set { sorting = value; } }
            public bool UseOAuth { get { return useOAuth; } set { useOAuth = value; } }
            public bool IsRetry { get { return isRetry; } set { isRetry = value; } }
            public bool IsAvailable { get { return isAvailable; } set { isAvailable = value; } }
        }
        
        /// <summary>
        /// Assigned by subclass constructors. Init, LocalApiName, CreateHashSource and the error
        /// paths all read it, so it must be set before ExecCmd.
        /// </summary>
        protected UrlData urlData;
        private NetworkError error;
        private WWWForm requestForm = null;
        private Status status = Status.Init;


        /// <summary>
        /// Maps a header key to a function that yields its value on demand. Values such as atime
        /// and the encrypted password are therefore read at signing time, not when the rule is
        /// added.
        /// </summary>
        protected Dictionary<string, Func<string>> hkeyRules = new Dictionary<string, Func<string>>();

        /// <summary>
        /// Ordered names of the header keys to sign. This order fixes the order of the first group
        /// in both GetHkeys and the hash source.
        /// </summary>
        protected List<string> hkeys = new List<string>();
		/// <summary>
		/// Fixed header values from the SetHeader*Param methods. Dictionary.Add throws if a name is
		/// set twice, and Init empties the dictionary before each build.
		/// </summary>
		protected Dictionary<string, string> headerParam = new Dictionary<string, string>();
		/// <summary>
		/// A list rather than a dictionary, so insertion order survives and a name may repeat. A
		/// null value stays in the list but is left out of the form, the key list and the scalar
		/// part of the hash.
		/// </summary>
		protected List<KeyValuePair<string, string>> wwwParam = new List<KeyValuePair<string, string>>();

		private String requestUrl = string.Empty;
		private String atime = string.Empty;

		protected NwCmdBase ()
        {
        }

        public UrlData URLData { get { return urlData; } }

		public String RequestUrl
		{
            get { return requestUrl; }
        }

        public WWWForm RequestForm
        {
            get { return requestForm; }
        }
		
		public List<string> HeaderKeys
		{
			get { return hkeys; }
		}

		public Dictionary<string, Func<string>> HeaderKeyRules
		{
			get { return hkeyRules; }
		}
		
		public Dictionary<string, string> HeaderParam
		{
			get { return headerParam; }
		}

		/// <summary>
		/// Removes every slash, so "/user/login/" becomes "userlogin".
		/// </summary>
		public String LocalApiName {
			get { return urlData.ApiName.Replace ("/", String.Empty); }
		}
		
		public NetworkError Error
		{
			get { return error; }
        }

		public bool IsError
        {
			// A null error, or one of type None, counts as no error.
			get { return error != null && error.Type != NetworkError.ErrorType.None; }
		}

		public NwAuthBase Auth
        {
			get { return SingletonClass<NetworkSetting>.Instance.Auth; }
		}

		public NwAtimeBase Atime
		{
			get { return SingletonClass<NetworkSetting>.Instance.Atime; }
        }

        public NwConfig Config
        {
            get { return NetworkSetting.Config; }
        }

        public NwParseBase Parser
        {
			get { return SingletonClass<NetworkSetting>.Instance.Parse; }
        }

        public NwEncryptBase Encrypter
        {
            get { return SingletonClass<NetworkSetting>.Instance.Encrypt; }
        }

		/// <summary>
		/// AddHkeyRules clears before refilling, so running ExecCmd again does not fail on
		/// duplicate rule keys. Exec must follow Init because it fills the form Init creates.
		/// </summary>
		public void ExecCmd()
        {
			AddHkeyRules();
			AddHkeys();
			Init();
            Exec();
        }

        /// <summary>
        /// Starting from a new form and emptied stores keeps a rerun from sending parameters twice.
        /// The URL is plain concatenation, so ApiName must carry its own leading slash, as the
        /// shown names do.
        /// </summary>
        protected void Init()
        {
            this.requestForm = new WWWForm();
            this.wwwParam.Clear();
            this.headerParam.Clear();
            this.requestUrl = SingletonClass<NetworkSetting>.Instance.ApiServerAddress + urlData.ApiName;
			NwLogger.WriteLog( "requestUrl: " + this.requestUrl );
			AddPost ();
			AddHeader ();
            this.status = Status.Init;
        }

        protected void Exec()
        {
            NwLogger.AddLog("requestHeaders...");
            // atime is created here, once per ExecCmd. The atime rule returns this field, so
            // hashing before Exec signs whatever the field held, initially empty.
            this.atime = this.Atime.Create();

			foreach ( var pair in this.wwwParam )
			{
				// A null value, for example from SetPostStrParam(name, null), stays in wwwParam
				// but is not sent in the form.
				if ( pair.Value != null )
				{
					NwLogger.AddLog("key: " + pair.Key + " value: " + pair.Value);
					this.requestForm.AddField (pair.Key, pair.Value);
				}
			}
			NwLogger.WriteLog ();
        }

        public void StartConnect()
        {
            status = Status.Connecting;
            // A new attempt clears the error left by the previous one.
            error = null;
        }

        public void ResetCmd()
        {
            this.status = Status.Init;
        }

        public void SetPostIntParam(string name, int value)
        {
            this.wwwParam.Add(NewPair(name, value.ToString()));
        }

        public void SetPostLongParam(string name, long value)
        {
            this.wwwParam.Add(NewPair(name, value.ToString()));
        }
        
        public void SetPostStrParam(string name, string value)
        {
            this.wwwParam.Add(NewPair(name, value));
        }

        public void SetPostFloatParam(string name, float value)
        {
            // InvariantCulture keeps the decimal point as '.', so 1.5f is sent as "1.5" even where
            // the device locale writes "1,5".
            this.wwwParam.Add(NewPair(name, value.ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }

        public void SetPostBoolParam(string name, bool value)
        {
            // bool.ToString gives "True" or "False"; lower-casing sends "true" or "false".
            this.wwwParam.Add(NewPair(name, value.ToString().ToLower()));
        }

        /// <summary>
        /// Each element becomes its own entry named name[i]. Under "tags", {"a", null} adds
        /// tags[0]="a" and tags[1]="". An empty array adds nothing.
        /// </summary>
        public void SetPostArrayParam<T>(string name, T[] values)
        {
           for (int i = 0; i < values.Length; i++)
           {
              string key = String.Format("{0}[{1}]", name, i);
              if (values[i] == null)
              {
                 this.wwwParam.Add(NewPair(key, String.Empty));
              }
              else
              {
                 this.wwwParam.Add(NewPair(key, values[i].ToString()));
              }
           }
        }

        public void SetHeaderIntParam(string name, int value)
        {
            // All header setters use Dictionary.Add, so setting the same name twice throws
            // ArgumentException.
            this.headerParam.Add(name, value.ToString());
        }

        public void SetHeaderLongParam(string name, long value)
        {
            this.headerParam.Add(name, value.ToString());
        }
        
        public void SetHeaderStrParam(string name, string value)
        {
            this.headerParam.Add(name, value);
        }

        public void SetHeaderFloatParam(string name, float value)
        {
            this.headerParam.Add(name, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public void SetHeaderBoolParam(string name, bool value)
        {
            this.headerParam.Add(name, value.ToString().ToLower());
        }
        
        /// <summary>
        /// Packs the whole array into one header value without URL-encoding. Under "tags", {"a",
        /// null} becomes "tags[0]=a&amp;tags[1]=". Null elements and elements whose text is empty
        /// both leave nothing after '='.
        /// </summary>
        public void SetHeaderArrayParam<T>(string name, T[] values)
        {
            List<string> list = new List<string>();

            for (int i = 0; i < values.Length; i++)
            {
                var key = String.Format("{0}[{1}]", name, i);
                var value = String.Empty;
                if (values[i] != null && value != values[i].ToString())
                {
                    value = values[i].ToString();
                }
                list.Add(String.Format("{0}={1}", key, value));
            }

            this.headerParam.Add(name, String.Join("&", list.ToArray()));
        }

		protected virtual void AddPost()
        {
        }

        protected virtual void AddHeader()
        {
        }

		/// <summary>
		/// Each lambda reads Auth or NetworkSetting only when GetHeaderValue calls it. A key with a
		/// rule here resolves through the rule, even if headerParam also holds it.
		/// </summary>
		protected virtual void AddHkeyRules()
		{
			this.hkeyRules.Clear ();
			this.hkeyRules.Add (NetworkSetting.UserIdKey, () => { return Auth.UserId; });
			this.hkeyRules.Add (NetworkSetting.ClientVersionKey, () => { return SingletonClass<NetworkSetting>.Instance.ClientVersionId.ToString(); });
			this.hkeyRules.Add (NetworkSetting.ActionTimeKey, () => { return atime; });
			this.hkeyRules.Add (NetworkSetting.DeviceNameKey, () => { return Auth.DeviceName; });
			this.hkeyRules.Add (NetworkSetting.UserAgentKey, () => { return Auth.UserAgent; });
			this.hkeyRules.Add (NetworkSetting.SessionIdKey, () => { return Auth.SessionId; });
			this.hkeyRules.Add (NetworkSetting.TransfarIdKey, () => { return Auth.TransferId; });
			this.hkeyRules.Add (NetworkSetting.TerminalIdKey, () => { return Auth.TerminalId; } );
			this.hkeyRules.Add (NetworkSetting.ApStageKey, () => { return SingletonClass<NetworkSetting>.Instance.ApStageName;});
			// Every lookup encrypts the user password with the current auth token. A token change
			// between GetHkeys and GetHash would therefore give different values.
			this.hkeyRules.Add (NetworkSetting.PasswordKey, () => { return EncryptByToken(Auth.UserPassword); } );
			this.hkeyRules.Add (NetworkSetting.ApiVersion, () => { return Auth.ApiVersion.ToString(); } );
		}

        /// <summary>
        /// Default signing order of seven keys. The shown command subclasses replace this list with
        /// their data class's HkeyNames.
        /// </summary>
        protected virtual void AddHkeys()
        {
            this.hkeys.Clear();
            this.hkeys.Add(NetworkSetting.UserIdKey);
            this.hkeys.Add(NetworkSetting.ClientVersionKey);
            this.hkeys.Add(NetworkSetting.ActionTimeKey);
            this.hkeys.Add(NetworkSetting.DeviceNameKey);
            this.hkeys.Add(NetworkSetting.UserAgentKey);
            this.hkeys.Add(NetworkSetting.SessionIdKey);
            this.hkeys.Add(NetworkSetting.ApStageKey);
        }
        
        public virtual void SetJsonData(string json)
        {
        }

        /// <summary>
        /// Run after Exec, so that atime and the POST parameters are in place. Returns the
        /// lowercase hex HMAC-SHA256 of the hash source, keyed by the auth token.
        /// </summary>
        public string GetHash()
        {
            var str = CreateHashSource();
            NwLogger.AddLog ("hash_source :" + str);
            return CreateHash(str);
        }

        /// <summary>
        /// Lists the signed keys, comma-separated, in three groups. First come header keys whose
        /// value resolves to non-null. Next come scalar POST keys with non-null values. Last comes
        /// each array base name once, in first-seen order. With hkeys x and y and POST entries a,
        /// b[0] and b[1], the result is "x,y,a,b". No keys give an empty string.
        /// </summary>
        public string GetHkeys()
        {
            var ret = new StringBuilder();
			foreach ( var key in this.hkeys )
			{
				var val = GetHeaderValue(key);
                if (val == null) continue;
				ret.Append(key + ",");
			}
			foreach ( var pair in this.wwwParam )
			{
				var key = pair.Key;
				// Bracketed array entries are handled by the third loop.
				if ( key.IndexOf('[') >= 0 ) continue;
				if ( pair.Value == null ) continue;
				ret.Append(key + ",");
			}

			var history = new List<string>();
			foreach ( var pair in this.wwwParam )
			{
				var key = pair.Key;
				var index = key.IndexOf('[');
				if ( index < 0 ) continue;
				key = key.Substring(0, index);
				// history stops b[0] and b[1] from adding "b" twice.
				if ( history.Contains(key) ) continue;
				ret.Append(key + ",");
				history.Add(key);
			}

            if (ret.Length > 0)
            {
                // Drops the trailing comma.
                ret.Remove(ret.Length - 1, 1);
            }
            return ret.ToString();
        }

        /// <summary>
        /// Uses the same three groups and order as GetHkeys, but as key=value pairs joined by
        /// '&amp;', with each array entry under its full bracketed key. The trailing '&amp;' is
        /// dropped and ApiName is appended with no separator. For example, x=1, a=2 and b[0]=y on
        /// "/user/login/" give "x=1&amp;a=2&amp;b%5B0%5D=y/user/login/".
        /// </summary>
        private string CreateHashSource()
        {
            var ret = new StringBuilder();
			foreach ( var key in this.hkeys )
			{
				var val = GetHeaderValue( key );
                if ( val == null ) continue;
				// Header keys and values both go through Encode, whereas POST values use
				// EncodeUtf8. Non-ASCII text is therefore escaped differently in the two groups.
				ret.AppendFormat("{0}={1}&", Encode(key), Encode(val));
			}
			NwLogger.WriteLog();

			foreach ( var pair in this.wwwParam )
			{
				var key = pair.Key;
				if ( key.IndexOf('[') >= 0 ) continue;
                if ( pair.Value == null ) continue;
				ret.AppendFormat("{0}={1}&", Encode(key), EncodeUtf8(pair.Value));
			}

			foreach ( var pair in this.wwwParam )
			{
				var key = pair.Key;
				if ( key.IndexOf('[') < 0 ) continue;
				ret.AppendFormat("{0}={1}&", Encode(key), EncodeUtf8(pair.Value));
			}

            if (ret.Length > 0)
            {
                ret.Remove(ret.Length - 1, 1);
            }
            ret.Append(urlData.ApiName);
            return ret.ToString();
        }

        /// <summary>
        /// Rules take precedence over headerParam for the same key. An empty headerParam value
        /// counts as absent and yields null, and null drops the key from both the key list and the
        /// hash source. Unknown keys other than the two hash keys are only logged.
        /// </summary>
        private string GetHeaderValue(string key)
        {
            string value = null;
			if (this.hkeyRules.ContainsKey (key)) {
				value = this.hkeyRules[key] ();
			} else if (this.headerParam.ContainsKey (key)) {
				if (!String.IsNullOrEmpty(this.headerParam [key])) {
					value = this.headerParam [key];
				}
			} else if (key != NetworkSetting.HashHintKey && key != NetworkSetting.HashKey) {
				NwLogger.AddLog("**** NotFoundKey in hkeyRules: " + key);
			}
			return value;
        }

        // WWW.EscapeURLはUTF16、サーバーのデコードはUTF8の為、システムコードをシステムコードのままエンコードする処理
        private string EncodeUtf8(string src)
        {
            // After EscapeURL, the two hex digits of each escape are upper-cased and '+' is kept.
            // Every other character passes through Encode, which escapes anything outside the
            // unreserved set. "é" (UTF-8 bytes C3 A9) comes out as "%C3%A9".
            string en = WWW.EscapeURL(src, Encoding.UTF8);
            var ret = new StringBuilder();
            int len = en.Length;
            for (int i = 0; i < len; i++)
            {
                if (en[i] == '%')
                {
                    // Skips the two hex digits just copied.
                    ret.AppendFormat("%{0}", en.Substring(i + 1, 2).ToUpper());
                    i += 2;
                }
                else if (en[i] == '+')
                {
                    ret.Append(en[i].ToString());
                }
                else
                {
                    ret.Append(Encode(en[i].ToString()));
                }
            }
            return ret.ToString();

        }
        // RFC 3986 準拠のエンコード処理
        private string Encode(string text)
        {
            // Null and empty input both give an empty string.
            if (text == null || text.Length == 0)
            {
                return String.Empty;
            }
            return EncodeURL(text).Replace (" ", "+");
        }

        // C#のEncodeURLは「+」をエンコードしないので注意
        private static string EncodeURL (string value)
        {
            // Each UTF-16 code unit outside this set becomes % followed by its code in hex. ' '
            // gives "%20", '+' gives "%2B" and 'é' gives "%E9", not its UTF-8 bytes. A code above
            // 0xFF gives more than two hex digits.
            string unreserved = "-_.~abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            StringBuilder sb = new StringBuilder ();

            char c;
            foreach( var s in value ) {
                c = s;
                if (unreserved.IndexOf (c) != -1) {
                    sb.Append (c);
                } else {
                    sb.AppendFormat ("%{0:X2}", (int)c);
                }
            }
            return sb.ToString ();
        }

        /// <summary>
        /// The HMAC key is the UTF-8 bytes of Auth.Token, read at call time.
        /// </summary>
        private string CreateHash(string str)
        {
            return CreateHash(Encoding.UTF8.GetBytes(str), Encoding.UTF8.GetBytes(Auth.Token));
        }

        private string CreateHash(byte[] src, byte[] key)
        {
            // The 32-byte digest becomes 64 characters: each byte turns into two lowercase hex
            // digits, padded so that 0x0A gives "0a".
            var hmacSHA256 = new HMACSHA256(key);
            byte[] data = hmacSHA256.ComputeHash(src);
            hmacSHA256.Clear();
            
            StringBuilder result = new StringBuilder();
            foreach (byte temp in data)
            {
                result.Append(Convert.ToString(temp, 16).PadLeft(2, '0'));
            }
 
            return result.ToString();
        }

        public string CreateResponseHash(byte[] src)
        {
            return CreateHash(src, Encoding.UTF8.GetBytes(Auth.Token));
        }

        /// <summary>
        /// Same digest, keyed by Config.FixedHashKey instead of the auth token.
        /// </summary>
        public string CreateResponseHashByFixedKey(byte[] src)
        {
            return CreateHash(src, Encoding.UTF8.GetBytes(Config.FixedHashKey));
        }

        private KeyValuePair<string, string> NewPair(string key, string val)
        {
            return new KeyValuePair<string, string>(key, val);
        }

        /// <summary>
        /// Marks the command finished and stores the given error. IsError reads a null error as
        /// success.
        /// </summary>
        public void Finish(NetworkError error)
        {
            this.status = Status.Finished;
            this.error = error;
        }

        /// <summary>
        /// The base only returns the stored error. The shown subclasses override both overloads to
        /// parse into their data class.
        /// </summary>
        public virtual NetworkError Parse(string resText)
        {
            return this.error;
        }

        public virtual NetworkError Parse(byte[] bytes)
        {
            return this.error;
        }

        /// <summary>
        /// Reads the body as a Result whose data is a string and uses that string as the message.
        /// _ParseAsError stores the error and sets status to Finished.
        /// </summary>
        public virtual NetworkError ParseAsError(int resultCode, string resText)
        {
            var ret = Parser.ToObject<NwParseBase.Result<string>>(resText);
            return _ParseAsError(resultCode, ret.data);
        }
        
        public virtual NetworkError ParseAsError(int resultCode, byte[] bytes)
        {
            var ret = Parser.ToObject<NwParseBase.Result<string>>(bytes);
            return _ParseAsError(resultCode, ret.data);
        }

        private NetworkError _ParseAsError(int resultCode, string errorMessage)
        {
			error = new NetworkError(resultCode, errorMessage, urlData.Sorting);
			status = Status.Finished;
			return error;
        }

        /// <summary>
        /// Ignores result and always reports a client ParseError tagged with the sorting value.
        /// </summary>
        protected virtual NetworkError CheckError(Hashtable result)
        {
            return new NetworkError(NetworkError.ClientType.ParseError, urlData.Sorting);
        }
        
        public bool IsInit()
        {
            return this.status == Status.Init;
        }

        public bool IsFinished()
        {
            return this.status == Status.Finished;
        }

        public bool IsConnecting()
        {
            return this.status == Status.Connecting;
        }

		/// <summary>
		/// Delegates to the shared encrypter with the current auth token.
		/// </summary>
		protected String EncryptByToken(String text)
        {
            return Encrypter.EncryptByToken(text, Auth.Token);
        }
    }
}
