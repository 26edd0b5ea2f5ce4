// Stand-in for the game server: an HTTP listener on 127.0.0.1 that answers every API name of the
// game's NwData classes with the MessagePack envelope {error, data}, signed with the lhfhash header
// the client checks. Boot, entry, token, login and the migration pair hand out working addresses
// and credentials; every other API answers from a JSON data folder when one is given, else with
// its OutParameter of plain defaults and empty arrays. The asset and resource servers hand out the
// files of the data folder or of the shipped data. No game rule is rebuilt here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using MsgPack;
using VELBEVEX.Network;

namespace Server
{
	public class GameServer
	{
		/// <summary>Server error code of a wrong password at login (Others type, LOGIN_PASSWORD_ERROR).</summary>
		public const int LoginPasswordError = 300001;

		static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true };

		readonly string dataFolder;
		readonly Dictionary<string, Type> apis;
		readonly NwEncryptRJ256 encrypt = new NwEncryptRJ256();
		readonly string fixedKey;
		readonly string apStage;
		HttpListener listener;

		/// <summary>
		/// A server on 127.0.0.1:port. dataFolder, when given, holds a JSON file per API named
		/// after its path: "/home/index/" reads dataFolder/home/index.json, either the OutParameter's
		/// fields or {"error": {"code": n, "message": "..."}} for an error reply.
		/// </summary>
		public GameServer(int port, string dataFolder = null)
		{
			Port = port;
			this.dataFolder = dataFolder;
			NwConfig config = Config;
			fixedKey = config.FixedHashKey;
			apStage = config.ApStageName;
			apis = FindApis();
		}

		/// <summary>The port of the API address in the shipped NwConfig.</summary>
		public static int DefaultPort
		{
			get { return new Uri(Config.BaseURL).Port; }
		}

		public int Port { get; private set; }

		/// <summary>Base address without a trailing "/", as the boot reply gives it.</summary>
		public string Url
		{
			get { return "http://127.0.0.1:" + Port; }
		}

		public void Start()
		{
			listener = new HttpListener();
			listener.Prefixes.Add(Url + "/");
			listener.Start();
			Task.Run(Listen);
		}

		public void Stop()
		{
			if (listener != null) {
				listener.Close();
				listener = null;
			}
		}

		static NwConfig Config
		{
			get { return UnityEngine.Resources.Load<NwConfig>("NwConfig"); }
		}

		/// <summary>
		/// Every NwData class (a subclass of NwDataBase with an OutParameter) of the game's
		/// assembly, found by name so that the server builds whichever of them are in the build.
		/// </summary>
		static Dictionary<string, Type> FindApis()
		{
			var result = new Dictionary<string, Type>();
			Assembly game = typeof(NwConfig).Assembly;
			Type dataBase = game.GetType("NwDataBase");
			foreach (Type t in dataBase == null ? Type.EmptyTypes : game.GetTypes()) {
				Type outType = t.GetNestedType("OutParameter");
				if (!t.IsSubclassOf(dataBase) || t.IsAbstract || outType == null || t.GetConstructor(Type.EmptyTypes) == null) {
					continue;
				}
				string name = (string)t.GetProperty("ApiName").GetValue(Activator.CreateInstance(t));
				if (!string.IsNullOrEmpty(name) && !result.ContainsKey(name)) {
					result.Add(name, outType);
				}
			}
			return result;
		}

		async Task Listen()
		{
			HttpListener current = listener;
			while (current.IsListening) {
				HttpListenerContext context;
				try {
					context = await current.GetContextAsync();
				} catch (Exception) {
					return;
				}
				_ = Task.Run(() => Handle(context));
			}
		}

		void Handle(HttpListenerContext context)
		{
			var response = context.Response;
			try {
				string path = context.Request.Url.AbsolutePath;
				string file = DownloadFile(path);
				if (file != null) {
					byte[] bytes = File.ReadAllBytes(file);
					response.OutputStream.Write(bytes, 0, bytes.Length);
					return;
				}
				if (path.StartsWith("/resources/") || path.StartsWith("/assets/cpk/")) {
					// A picture or a sound/movie archive that does not ship: an empty one (blank art).
					return;
				}
				Type outType;
				if (!apis.TryGetValue(path, out outType)) {
					response.StatusCode = 404;
					return;
				}
				var headers = context.Request.Headers;
				string key = SigningKey(path, headers["uid"]);
				byte[] body = new ObjectPacker().Pack(Answer(path, outType, headers));
				response.Headers["lhfhash"] = Hmac(key, body);
				response.ContentType = "application/x-msgpack";
				response.OutputStream.Write(body, 0, body.Length);
			} catch (Exception e) {
				Console.WriteLine("GameServer: " + e);
				response.StatusCode = 500;
			} finally {
				response.Close();
			}
		}

		/// <summary>
		/// The token the client holds for this call: the fixed key before it has a token of its
		/// own (boot, entry, token and the migration pair, or no uid), else the user's token.
		/// </summary>
		string SigningKey(string path, string uid)
		{
			bool beforeToken = path == "/application/boot/" || path == "/user/entry/" || path == "/user/token/"
				|| path == "/title/bnmigration_info/" || path == "/title/migration_landalin/";
			return beforeToken || string.IsNullOrEmpty(uid) ? fixedKey : UserToken(uid);
		}

		/// <summary>
		/// A download of the asset or resource server ("/assets/cpk/x.cpk"): the file of that path
		/// under the data folder's "assets"/"resources", else under the shipped data; null if none.
		/// </summary>
		string DownloadFile(string path)
		{
			foreach (string root in new[] { "/assets/", "/resources/" }) {
				if (path.StartsWith(root) && !path.Contains("..")) {
					string rest = path.Substring(root.Length);
					string own = dataFolder == null ? null : Path.Combine(dataFolder, root.Trim('/'), rest);
					string file = own != null && File.Exists(own) ? own : Path.Combine(UnityEngine.Resources.RootPath, rest);
					return File.Exists(file) ? file : null;
				}
			}
			return null;
		}

		/// <summary>The envelope: {error: nil, data: OutParameter} or {error: {code, message}, data: nil}.</summary>
		Dictionary<string, object> Answer(string path, Type outType, System.Collections.Specialized.NameValueCollection headers)
		{
			object data = Activator.CreateInstance(outType);
			bool loginFlagGiven = false;
			string file = dataFolder == null ? null : Path.Combine(dataFolder, path.Trim('/') + ".json");
			if (file != null && File.Exists(file)) {
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file))) {
					JsonElement error;
					if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("error", out error)) {
						return Envelope(Error(error.GetProperty("code").GetInt32(), error.GetProperty("message").GetString()), null);
					}
					data = JsonSerializer.Deserialize(doc.RootElement.GetRawText(), outType, JsonOptions) ?? data;
					loginFlagGiven = doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("is_login_ktid", out _);
				}
			}
			FillDefaults(data, 0);

			string uid = headers["uid"];
			switch (path) {
			case "/application/boot/":
				Set(data, "server_addr", Url);
				Set(data, "ap_stage", apStage);
				Set(data, "asset_server_addr", Url + "/assets");
				Set(data, "resource_server_addr", Url + "/resources");
				break;
			case "/user/entry/":
			case "/title/migration_landalin/":
				uid = RandomNumberGenerator.GetInt32(100000000, 1000000000).ToString();
				string token = UserToken(uid);
				Set(data, "uid", encrypt.EncryptByToken(uid, token));
				Set(data, "pwd", encrypt.EncryptByToken(UserPassword(uid), token));
				Set(data, "token", encrypt.EncryptByToken(token, fixedKey));
				break;
			case "/user/token/":
				Set(data, "token", encrypt.EncryptByToken(UserToken(uid ?? string.Empty), fixedKey));
				break;
			case "/user/login/":
				string pwd = headers["pwd"] ?? string.Empty;
				if (string.IsNullOrEmpty(uid) || Decrypt(pwd, UserToken(uid)) != UserPassword(uid)) {
					return Envelope(Error(LoginPasswordError, "Wrong user id or password."), null);
				}
				Set(data, "sid", encrypt.EncryptByToken(Guid.NewGuid().ToString("N"), fixedKey));
				Set(data, "uid", uid);
				Set(data, "server_date", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
				// The data file's flag stands; without one the account has its player registered.
				if (!loginFlagGiven) {
					Set(data, "is_login_ktid", true);
				}
				break;
			}
			return Envelope(null, data);
		}

		static Dictionary<string, object> Error(int code, string message)
		{
			return new Dictionary<string, object> { { "code", code }, { "message", message } };
		}

		static Dictionary<string, object> Envelope(Dictionary<string, object> error, object data)
		{
			return new Dictionary<string, object> { { "error", error }, { "data", data } };
		}

		string Decrypt(string text, string key)
		{
			try {
				return encrypt.DecryptByFixedIV(text, key);
			} catch (Exception) {
				return null;
			}
		}

		/// <summary>Each user's token and password follow from the uid, so they hold across restarts.</summary>
		string UserToken(string uid)
		{
			return Hmac(fixedKey, Encoding.UTF8.GetBytes("token/" + uid)).Substring(0, 32);
		}

		string UserPassword(string uid)
		{
			return Hmac(fixedKey, Encoding.UTF8.GetBytes("password/" + uid)).Substring(0, 16);
		}

		static string Hmac(string key, byte[] data)
		{
			return Convert.ToHexString(HMACSHA256.HashData(Encoding.UTF8.GetBytes(key), data)).ToLowerInvariant();
		}

		static void Set(object data, string field, object value)
		{
			FieldInfo fi = data.GetType().GetField(field);
			if (fi != null) {
				fi.SetValue(data, value);
			}
		}

		/// <summary>Null strings become "", null arrays empty ones and null objects default ones.</summary>
		static void FillDefaults(object o, int depth)
		{
			if (o == null || depth > 16) {
				return;
			}
			foreach (FieldInfo fi in o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				Type t = fi.FieldType;
				object v = fi.GetValue(o);
				if (t == typeof(string)) {
					if (v == null) {
						fi.SetValue(o, string.Empty);
					}
				} else if (t.IsArray) {
					if (v == null) {
						fi.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
					} else {
						foreach (object e in (Array)v) {
							FillDefaults(e, depth + 1);
						}
					}
				} else if (t.IsClass && t.GetConstructor(Type.EmptyTypes) != null) {
					if (v == null) {
						v = Activator.CreateInstance(t);
						fi.SetValue(o, v);
					}
					FillDefaults(v, depth + 1);
				}
			}
		}
	}
}
