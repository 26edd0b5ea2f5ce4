/*
 * Singleton that loads a stored response for an API name from the ApiChecker folder under
 * StreamingAssets through WWW; callers call Request, poll IsDone, then read Bytes, which is null
 * when the load reported an error.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;


namespace VELBEVEX.Network
{
	public class NwLocalConnection : SingletonClass<NwLocalConnection>
	{
		UnityEngine.WWW www;
		string assetFolderName = "ApiChecker";
		
		public bool IsDone
		{
			get
			{
				return www != null && www.isDone;
			}
		}
		
		public byte[] Bytes
		{
			get
			{
				byte[] buf = null;
				
				if(www != null && null == www.error){
					buf = www.bytes;
				}else{
					LHDebug.LogError(string.Format("Error load local data: {0}", www.error));
				}
				
				return buf;
			}
		}
		
		public void Request(string apiName)
		{
			// The API name becomes the file name, so "login" resolves to the streaming assets path
			// followed by /ApiChecker/login.
			string streamingAssetsFolder = string.Format("{0}/{1}", UnityEngine.Application.streamingAssetsPath, assetFolderName);
			string assetPath = string.Format("{0}/{1}", streamingAssetsFolder, apiName);
			
			www = new UnityEngine.WWW(assetPath);
			
			LHDebug.Log(string.Format("Request api streamingAssetsFolder: {0}", assetPath));
		}

		public void SaveLoadResponse(string apiName, byte[] bytes)
		{
		}
	}

}
