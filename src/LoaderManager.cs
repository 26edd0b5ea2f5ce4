/// <summary>
/// CutomAssetBundleとResources.Loadとのラッパークラス.
/// オフライン時はResources.Load、
/// オンライン時はCutomAssetBundleを使用したデータ取得処理.
/// </summary>
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using CRI.Adx2;
using UniRx;
using VELBEVEX.Network;
using AssetBundleBuilder;

public class LoaderManager : SingletonMonoBehaviour<LoaderManager> {

	/// <summary>
	/// 同時リクエストの上限.
	/// </summary>
	static int limitRequestCount = 4;
    [SerializeField]
    private List<CriCpkLoader> cpkLoaderList;

	public List<CriCpkLoader> CpkLoaderList { get { return cpkLoaderList; } }
	
	/// <summary>
	/// Null until Start runs, so OnLoadingObservable returns null to anyone who reads it earlier.
	/// </summary>
	static IObservable<bool> loadingObservable;

	public static IObservable<bool> OnLoadingObservable { get { return loadingObservable; } }

    /// <summary>
    /// Counts every asset bundle and cpk request issued, and is reset to 0 by Start's subscription
    /// each time loading finishes.
    /// </summary>
    public static int TotalRequestCount { get; private set; }

	/// <summary>
	/// ダウンロード中のファイルをとにかくたくさん一時的にロードしようとすると、
	/// AndroidがREADXを受け付けなくなるのではないかと考えて、
	/// UnityEngine.Networkingの最大リクエスト数を維持するように負荷調整。
	/// </summary>
	static int currentRequestCount;

	/// <summary>
	/// ダウンロード中、もしくは予約されているアセットの数.
	/// </summary>
	static int queCount;

	public int TotalBindNums
	{
		get
		{
			// Adds up the bound entries across every cpk loader.
			return cpkLoaderList.Sum(loader => { return loader.BindList.Count; });
		}
	}

	/// <summary>
	/// アセットをダウンロード中かどうか.
	/// </summary>
	public static bool IsLoading
	{
		get { return 0 < LoadingNum; }
	}

	/// <summary>
	/// ダウンロード中、もしくは予約されているアセットの数.
	/// </summary>
	public static int LoadingNum
	{
		get
		{
			// Adds the cpk loaders' in-progress counts to the queued asset bundle requests; for
			// example, 2 cpk loads and 3 queued bundles give 5.
			return Instance.cpkLoaderList.Sum(l => l.LoadingCount) + queCount;
		}
	}

	/// <summary>
	/// すべてのcpkローダー設定完了.
	/// </summary>
	public bool IsCpkLoadersReady
	{
		get
		{
			// This is false for an empty list; otherwise it is true only when every loader reports
			// IsReady.
			return cpkLoaderList.Count != 0 &&  cpkLoaderList.Count == cpkLoaderList.Count(loader => { return loader.IsReady; });
		}
	}

    protected override void Awake()
    {
        base.Awake();

        // GetHashCode on an enum gives its underlying integer, so each loader is tagged with the
        // BinderType whose value is its index.
        foreach ( BinderType binderType in System.Enum.GetValues(typeof(BinderType)).Cast<BinderType>() )
        {
			// AllはAwake時点ではまだ存在しない
			if (binderType == BinderType.All) continue;
            cpkLoaderList[binderType.GetHashCode()].BinderType = binderType;
         }   
    }

	void Start()
	{
		// IsLoading is polled every frame, and only its changes are pushed out.
		loadingObservable = this.ObserveEveryValueChanged(x => IsLoading);
		// When loading goes from true to false, the request total starts again at 0, and the
		// subscription ends with this GameObject.
		loadingObservable.Where(isLoading => !isLoading).Subscribe(_ => {TotalRequestCount = 0;}).AddTo(gameObject);
	}

    /// <summary>
    /// アセットの先ダウンロード処理.
    /// </summary>
    public static void DownloadAssetBundle(string assetBundlePath, System.Action completedEvent = null, System.Action errorEvent = null)
    {
        // Success is judged only by a non-null asset, and either callback may be null.
        LoadData<Object>(assetBundlePath, (name, asset) =>
        {
            if (asset != null)
            {
                if (completedEvent != null)
                {
					completedEvent();
				}
			}
            else
            {
                if (errorEvent != null)
                {
					errorEvent();
				}
			}
		});
	}

	public static void DownloadAssetBundle(string assetBundlePath, string assetName, System.Action completedEvent = null, System.Action errorEvent = null)
	{
		// Same as the overload above, but with the asset name given explicitly instead of taken
		// from the path.
		LoadData<Object>(assetBundlePath, assetName, (name, asset) =>
			{
				if (asset != null)
				{
					if (completedEvent != null)
					{
						completedEvent();
					}
				}
				else
				{
					if (errorEvent != null)
					{
						errorEvent();
					}
				}
			});
	}

    /// <summary>
    /// アセットの読み込み処理.
    /// オフライン時は直接アセットの読み込み、オンライン時はAssetBundleを生成してからアセットを取得.
    /// </summary>
    /// <typeparam name="T">読み込みたい型</typeparam>
    /// <param name="assetBundlePath">アセットバンドル上のパス</param>
    /// <param name="finished">取得した際のコールバック関数</param>
    public static void LoadData<T>(string assetBundlePath, System.Action<string, T> finished) where T : Object
	{
		// Takes the text after the last '/'; for example, "ui/icons/star" gives "star", and a path
		// without '/' gives the whole string because LastIndexOf returns -1.
		var assetName = assetBundlePath.Substring( assetBundlePath.LastIndexOf('/') + 1 );
		if ( NetworkSetting.IsNetworkConnection ) {
			LoadData<T>(assetBundlePath, assetName, finished);
		} else {
			// Offline, the whole path is loaded from Resources as it is, not as path/name like the
			// two-name overload does.
			finished(assetName, Resources.Load<T>(assetBundlePath));
		}
	}

	/// <summary>
	/// リストにあるアセットの読み込み処理.
	/// オフライン時は直接アセットの読み込み、オンライン時はAssetBundleを生成してからアセットを取得.
	/// </summary>
	/// <typeparam name="T">読み込みたい型</typeparam>
	/// <param name="assetBundlePath">アセットバンドル上のパス</param>
	/// <param name="finished">取得した際のコールバック関数</param>
	public static void LoadData<T>(string assetBundlePath, string assetName, System.Action<string, T> finished) where T : Object
	{
		if (NetworkSetting.IsNetworkConnection)
		{
			// The extension is added only on the online path, before the path is lowercased for
			// loading and unloading.
			assetBundlePath += AssetBundleClientSettings.ExtentionName;

			TotalRequestCount++;
			// The request counts as loading from this point, even while it is still waiting in
			// WaitForNetworkInitialize.
			queCount++;
			Instance.StartCoroutine(WaitForNetworkInitialize(() =>
			{
				++currentRequestCount;
				// The bundle load is chained after manifest initialization, which
				// AssetLoadExtention runs once and shares.
				AssetLoadExtention.Manifest.Subscribe(_ =>
				{
					// アセットの読み込み
					ObservableAssetBundle.LoadAssetBundle<T>(assetBundlePath.ToLower (), assetName)
									.Subscribe(asset =>
								{
									--currentRequestCount;
									// The counters are decremented only when a result arrives, so
									// a load that never calls back keeps IsLoading true.
									--queCount;
									finished(assetName, asset);

									// The bundle is unloaded right after finished returns, so the
									// callback must take what it needs from the asset
									// synchronously.
									AssetBundleManager.UnloadAssetBundle(assetBundlePath.ToLower());
								});
				});
			}));
		}
		else
		{
			var path = string.Format("{0}/{1}", assetBundlePath, assetName);
			var result = Resources.Load<T>(path);
			finished(assetName, result);
		}
	}

	static IEnumerator WaitForNetworkInitialize(System.Action endEvent)
	{
		// Checks once per frame: it waits until boot connection and caching are ready, and while
		// more than limitRequestCount (4) requests are counted as in flight.
		while (NetworkSetting.IsFinishedBootConnect == false ||
		       Caching.ready == false ||
		       limitRequestCount < currentRequestCount)
		{
			yield return null;
		}
		endEvent();
	}

    /// <summary>
    /// Cpkファイルの読み込み処理（非同期）.
    /// </summary>
    /// <param name="file">cpkファイルパス</param>
    public static void DownloadCpkData(string filePath, System.Action completedEvent = null, System.Action errorEvent = null)
    {
        // Uses the Menu loader when no binder type is given.
        DownloadCpkData(BinderType.Menu, filePath, completedEvent, errorEvent);
    }

    /// <summary>
    /// Cpkファイルの読み込み処理（非同期）.
    /// </summary>
    /// <param name="file">cpkファイルパス</param>
    public static void DownloadCpkData(BinderType binderType, string filePath, System.Action completedEvent = null, System.Action errorEvent = null)
    {
        TotalRequestCount++;
        // Cpk downloads add to TotalRequestCount but not to queCount; their progress is counted
        // through the loaders' LoadingCount instead.
        Instance.cpkLoaderList[binderType.GetHashCode()].Request(filePath, string.Empty, 
            (err) => {
                if (err == CriCpkLoader.ErrorStatus.None)
                {
                    if (completedEvent != null)
                    {
						completedEvent();
					}
				}
                else
                {
                    if (errorEvent != null)
                    {
					    errorEvent();
				    }
                }
			});
    }

    /// <summary>
    /// Cpkファイルの読み込み処理（非同期）.
    /// </summary>
    /// <param name="file">cpkファイルパス</param>
    public static void LoadCpkData(BinderType binderType, string filePath, string fileName, System.Action<bool> succeededEvent)
    {
        LoadCpkData(binderType, filePath, new[] { fileName }, succeededEvent);
    }

    /// <summary>
    /// Cpkファイルの読み込み処理（非同期）.
    /// </summary>
    /// <param name="file">cpkファイルパス</param>
    public static void LoadCpkData(BinderType binderType, string filePath, string[] fileNames, System.Action<bool> succeededEvent)
    {
        TotalRequestCount++;
        Instance.cpkLoaderList[binderType.GetHashCode()].Request(filePath, fileNames,
            (err) => {
                if (err == CriCpkLoader.ErrorStatus.None)
                {
                    // Only after the whole request succeeds is each requested name registered as a
                    // sheet on the same loader, before succeededEvent(true) is called.
                    foreach (var fileName in fileNames)
                    {
                        Instance.cpkLoaderList[binderType.GetHashCode()].RegistSheet(fileName);
                    }
                    succeededEvent(true);
                }
                else
                {
				    succeededEvent(false);
                }
			}, true);
    }

    public static void BindCpk(BinderType binderType, string filePath, string fileName, System.Action endEvent)
    {
        Instance.cpkLoaderList[binderType.GetHashCode()].Bind(filePath, fileName, 
			(err) => { 
                // endEvent is called only on success; on an error no callback runs.
                if (err == CriCpkLoader.ErrorStatus.None)
                {
                    Instance.cpkLoaderList[binderType.GetHashCode()].RegistSheet(fileName);
                    endEvent();
                }});
    }

    public static void UnbindAllCpk(BinderType binderType)
    {
        // デバッグ時の途中リセットなどで先に消えてしまった場合はそのままなにもせず終了
        if ( Instance == null )
        {
            return;
        }
        
        if ( binderType != BinderType.All )
        {
            Instance.cpkLoaderList[binderType.GetHashCode()].AllUnBindForce();
        }
        else
        {
            foreach (BinderType bt in System.Enum.GetValues(typeof(BinderType)).Cast<BinderType>())
            {
                // The loop stops at All, so only binder types declared before All in the enum are
                // unbound.
                if (bt == BinderType.All) break;
                Instance.cpkLoaderList[bt.GetHashCode()].AllUnBindForce();
            }
        }
    }

    public static void UnbindAllCpkSafe(BinderType binderType)
    {
        // デバッグ時の途中リセットなどで先に消えてしまった場合はそのままなにもせず終了
        if ( Instance == null )
        {
            return;
        }

		if ( Instance != null && binderType != BinderType.All )
		{
			Instance.cpkLoaderList[ binderType.GetHashCode() ].AllUnBindSafe();
		}
		else
		{
			foreach ( BinderType bt in System.Enum.GetValues( typeof(BinderType) ).Cast<BinderType>() )
			{
				// As in UnbindAllCpk, the loop stops at All and uses the safe unbind for each
				// earlier binder type.
				if ( bt == BinderType.All ) break;
				Instance.cpkLoaderList[ bt.GetHashCode() ].AllUnBindSafe();
			}
		}
    }

    public static void UnbindCpkForce(BinderType binderType, string bindSheetName)
    {
        if (Instance != null)
        {
            Instance.cpkLoaderList[binderType.GetHashCode()].UnBindForce(bindSheetName);
        }
    }

    public static void UnbindCpkSafe(BinderType binderType, string bindSheetName)
    {
        if (Instance != null)
        {
            Instance.cpkLoaderList[binderType.GetHashCode()].UnBindSafe(bindSheetName);
        }
    }

	public static bool IsLoadedCpkData(string filePath)
	{
	    // Returns true as soon as any loader reports the file as downloaded, whatever its binder
	    // type.
	    foreach (var loader in Instance.cpkLoaderList)
	    {
	        if (loader.IsDownloaded(filePath))
	        {
	            return true;
	        }
	    }

	    return false;
	}

	/// <summary>
	/// 直接Texture2Dをロードする場合。バージョンで描画するものを直接ダウンロードしたい場合に使用。
	/// </summary>
	/// <param name="filePath"></param>
	/// <param name="fileName"></param>
	/// <param name="hash"></param>
	/// <param name="completedEvent"></param>
	/// <param name="failedEvent"></param>
	public static void LoadTextureDirect(string filePath, string fileName, string hash, System.Action<Texture2D> completedEvent, System.Action<string> failedEvent)
	{
		// The cached file and the PlayerPrefs key holding its hash both come from fileName.
		var localPath = string.Format("{0}/{1}", Application.persistentDataPath, fileName);

		// そのファイルのハッシュ確認
		var oldHash = PlayerPrefs.GetString(fileName, string.Empty);
		// バージョンが変わったら無視
		bool isForceUpdate = (string.IsNullOrEmpty(oldHash) || oldHash != hash);

		if (!isForceUpdate && File.Exists(localPath))
		{
			// ファイルがあればローカルから読み込む
			try
			{
				using (FileStream fs = new FileStream(localPath, FileMode.Open, FileAccess.Read))
				using (BinaryReader br = new BinaryReader(fs))
				{
					// Reads the whole cached file; LoadImage then replaces the 1x1 placeholder
					// with the decoded image at its real size.
					var bytes = br.ReadBytes((int)br.BaseStream.Length);
					Texture2D texture = new Texture2D(1, 1, TextureFormat.R16, false);
					texture.LoadImage(bytes);

					completedEvent(texture);
				}
			}
			catch (System.Exception e)
			{
				// Read or decode errors go to failedEvent with the bare exception message, while
				// the download branch adds a prefix.
				failedEvent(e.Message);
			}
		}
		else
		{
			//なければダウンロードしてローカルに保存後読み込む
			Instance.StartCoroutine(LoadWWW(filePath,
				(www) =>
				{
					try
					{
						// ダウンロードしたデータをローカルに保存
						var directory = Path.GetDirectoryName(localPath);
						Directory.CreateDirectory(directory);

						if (isForceUpdate && File.Exists(localPath))
						{
							// The old copy is deleted only when the hash changed, then the new
							// bytes replace it.
							File.Delete(localPath);
						}

						using (FileStream fs = File.Create(localPath))
						using (BinaryWriter bw = new BinaryWriter(fs))
						{
							bw.Write(www.bytes);
							// The new hash is saved only after the bytes are written, so a failed
							// write leaves the old hash in place.
							PlayerPrefs.SetString(fileName, hash);
							PlayerPrefs.Save();
						}
						
						// 読み込んだテクスチャを返す
						completedEvent(www.texture);
					}
					catch (System.Exception e)
					{
						failedEvent("LoadTextureDirect : " + e.Message);

					}
				},
				(errorMessage) =>
				{
					failedEvent("LoadTextureDirect : " + errorMessage);
				}));
		}
	}


	/// <summary>
	/// 直接ダウンロードを行う（バージョンチェックを呼んだ側で行う多いへん）
	/// </summary>
	/// <param name="filePath"></param>
	/// <param name="fileName"></param>
	/// <param name="hash"></param>
	/// <param name="completedEvent"></param>
	/// <param name="failedEvent"></param>
	public static void DownLoadTextureDirect(string filePath, string fileName, string hash, System.Action completedEvent, System.Action failedEvent)
	{
		var localPath = string.Format("{0}/{1}", Application.persistentDataPath, fileName);

		// そのファイルのハッシュ確認
		var oldHash = PlayerPrefs.GetString(fileName, string.Empty);
		// バージョンが変わったら無視
		bool isForceUpdate = (string.IsNullOrEmpty(oldHash) || oldHash != hash);

		if (!isForceUpdate && File.Exists(localPath))
		{
			// バージョンが変わらなくて、すでに保存している場合は帰る
			return;
		}
		else
		{
			//なければダウンロードしてローカルに保存後読み込む
			Instance.StartCoroutine(LoadWWW(filePath,
				(www) =>
				{
					try
					{
						// ダウンロードしたデータをローカルに保存
						var directory = Path.GetDirectoryName(localPath);
						Directory.CreateDirectory(directory);

						if (isForceUpdate && File.Exists(localPath))
						{
							File.Delete(localPath);
						}

						using (FileStream fs = File.Create(localPath))
						using (BinaryWriter bw = new BinaryWriter(fs))
						{
							bw.Write(www.bytes);
							PlayerPrefs.SetString(fileName, hash);
							PlayerPrefs.Save();
						}

						completedEvent();
					}
					catch (System.Exception)
					{
						// Exception details are dropped, since failedEvent takes no arguments.
						failedEvent();

					}
				},
				(errorMessage) =>
				{
					failedEvent();
				}));
		}
	}

	static IEnumerator LoadWWW(string filePath, System.Action<WWW> completedEvent, System.Action<string> errorEvent)
	{
		WWW www = new WWW(filePath);
		while (www.isDone == false) { yield return null; };

		// A null error means success, and the finished WWW object is handed over for its bytes and
		// texture.
		if (www.error == null)
		{
			completedEvent(www);
		}
		else
		{
			errorEvent(www.error);
		}
	}
}
