/*
 * Downloads CRI CPK packs by asset path, keeps them on disk, mounts them in a CriFsBinder and
 * registers ACF and cue sheets from that binder. A Request that no saved, current pack can serve
 * adds a QueListItem. A per-frame pump started in Start runs Download coroutines up to
 * downloadLimitNum. InstallEndEvent then stores the pack's hash, binds each requested name and
 * calls the item's EndEvent. BindList (name to bind id), cueSheetList and queList are shared by
 * all these paths, and queued items wait until Start has seen LoginController.IsInitialized, since
 * the pump and settingUrl are set up only then.
 */
using CRI.Adx2;
using VELBEVEX;
using VELBEVEX.Network;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UniLinq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class CriCpkLoader : MonoBehaviour
{
    /// <summary>
    /// Turns an asset path into the pack's relative name: "bgm/title" gives "cpk/bgm/title.cpk". It
    /// is used as-is for the download URL and, with slashes replaced, for the local file name.
    /// </summary>
    private const string cpkFileFormat = "cpk/{0}.cpk";
    private const string acfFileFormat = "{0}.acf";
    private const string acbFileFormat = "{0}.acb";
    private const string awbFileFormat = "{0}.awb";
    /// <summary>
    /// PlayerPrefs key under which the SHA-256 of a saved pack is kept; for example "bgm/title"
    /// gives the key "cpk_bgm/title".
    /// </summary>
    private const string prefsNameFormat = "cpk_{0}";

    /// <summary>
    /// Result passed to request callbacks: Download when fetching the pack failed, Bind when
    /// mounting failed, and MultiBinding when a single-name Request finds that name still being
    /// analyzed by an earlier bind.
    /// </summary>
    public enum ErrorStatus
    {
        None,
        Download,
        Bind,
        MultiBinding,
    }

    /// <summary>
    /// Waiting items are picked up by the pump in Start; Downloading ones count toward queCount.
    /// </summary>
    public enum QueStatus
    {
        Waiting,
        Downloading,
    }

    /// <summary>
    /// One pending pack download. FileNames is set only by the array Request; when it is null the
    /// pack is mounted under the last segment of FilePath. EndEvent is a multicast delegate, so
    /// later requests for the same FilePath are appended to it instead of queueing again.
    /// </summary>
    public class QueListItem
    {
        public QueListItem (string filePath, Action<ErrorStatus> endEvent, bool bindFlag)
        {
            this.FilePath = filePath;
            this.EndEvent = endEvent;
            this.BindFlag = bindFlag;
            this.Status = QueStatus.Waiting;
        }

        public string FilePath
        {
            get;
            set;
        }

        public string[] FileNames
        {
            get;
            set;
        }

        public bool BindFlag
        {
            get;
            set;
        }

        public Action<ErrorStatus> EndEvent
        {
            get;
            set;
        }

        public QueStatus Status
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Pending and running downloads in request order; an item leaves only in InstallEndEvent, or
    /// together with every other item when a download fails.
    /// </summary>
    private List<QueListItem> queList = new List<QueListItem>();
    private string settingUrl = string.Empty;
    /// <summary>
    /// Most downloads that may run at once; the pump stops starting items once queCount reaches it.
    /// </summary>
    private int downloadLimitNum = 1;
    /// <summary>
    /// Number of queue items in Downloading state, recounted whenever a download starts or
    /// finishes.
    /// </summary>
    private int queCount = 0;
    private int analyzeCount = 0;
    /// <summary>
    /// Queued items plus analyzing binds. It is set in LateUpdate and also right after an enqueue,
    /// so IsDownloading turns true in the same frame.
    /// </summary>
    private int loadingCount = 0;

    /// <summary>
    /// Name of the ACF last registered by RegistAcf, so a repeat registration of the same file is
    /// skipped.
    /// </summary>
    private string currentAcfFile = string.Empty;
    private List<CriAtomCueSheet> cueSheetList = new List<CriAtomCueSheet>();

    /// <summary>
    /// Read in Awake for its configured binder count.
    /// </summary>
    [SerializeField]
    private CriWareInitializer initializer = null;

    public BinderType BinderType
    {
        get;
        set;
    }

    /// <summary>
    /// Shared by all instances; -1 means not read yet. Once any instance has set it, the per-frame
    /// check in Awake stops for every instance.
    /// </summary>
    static int maxBindNums = -1;

    /// <summary>
    /// Binder used by Request, RegistAcf and RegistSheet unless Bind is handed another one;
    /// disposed in OnDestroy.
    /// </summary>
    private CriFsBinder binder = null;

    /// <summary>
    /// Maps each mount name, usually a cue sheet name, to its bind id. A name is added as soon as
    /// its bind starts, while still analyzing, and removed on bind failure or unbind.
    /// </summary>
    public Dictionary<string, uint> BindList
    {
        get;
        private set;
    }

    public int LoadingCount
    {
        get
        {
            return this.loadingCount;
        }
    }

    /// <summary>
    /// True while any item is queued or any bind is still analyzing, as of the last recount or
    /// enqueue.
    /// </summary>
    public bool IsDownloading
    {
        get
        {
            return 0 < this.loadingCount;
        }
    }

    public bool IsReady
    {
        get;
        set;
    }

    /// <summary>
    /// Bind count at which LateUpdate releases idle sheets through AllUnBindSafe. It is static and
    /// only ever raised, to the binder limit read in Awake.
    /// </summary>
    private static int autoRemoveLimitCount = 10;

    private void Awake ()
    {
        this.BindList = new Dictionary<string, uint>();
        this.binder   = new CriFsBinder();

        // Runs each frame until the static limit is set. With 9 binders configured, maxBindNums
        // becomes 8 and autoRemoveLimitCount stays 10; with 16 it becomes 15 and the limit rises
        // to 15. A count of 0 gives -1 again, so the check keeps running.
        this.UpdateAsObservable()
            .TakeWhile(_ => maxBindNums == -1)
            .Subscribe(_ =>
            {
                maxBindNums = initializer.fileSystemConfig.numberOfBinders - 1;
                if (maxBindNums > autoRemoveLimitCount)
                {
                    autoRemoveLimitCount = maxBindNums;
                }
            })
            .AddTo(this.gameObject);
    }

    private IEnumerator Start()
    {
        // Waits frame by frame; IsReady, settingUrl and both per-frame subscriptions below are set
        // up only after login setup.
        while(!LoginController.IsInitialized)
        {
            yield return null;
        }

        this.IsReady = true;

        // Online, packs come from the asset server with a trailing slash added; offline,
        // settingUrl is the streaming assets folder and Download copies from there instead.
        if (NetworkSetting.IsNetworkConnection)
        {
            this.settingUrl = string.Format("{0}/", NetworkSetting.AssetServerAddress);
        }
        else
        {
            this.settingUrl = Application.streamingAssetsPath;
        }

        // queListを処理
        this.UpdateAsObservable()
            .Where(_ => 0 < this.queList.Count && this.queCount < this.downloadLimitNum)
            .Subscribe(_ =>
                {
                    // Starts waiting items until queCount reaches downloadLimitNum; Download
                    // updates queCount synchronously before its first yield, so the break check
                    // sees the new count in the same pass. A download done at its first check
                    // leaves the queue at once, so the queue is walked by index.
                    for (var i = 0; i < this.queList.Count; i++)
                    {
                        var item = this.queList[i];
                        if (item.Status == QueStatus.Waiting)
                        {
                            this.StartCoroutine(Download(item));
                            if (this.downloadLimitNum <= this.queCount)
                            {
                                break;
                            }
                        }
                    }
                });

        // Values from the previous pass. The LateUpdate pass is skipped only when nothing is
        // loading or analyzing and neither the bind count nor the queue length has changed since.
        int prevBindCnt = 0;
        int prevQueCnt = 0;

        // Loadingの総数を算出
        this.LateUpdateAsObservable()
            .Where(_ => !(this.analyzeCount == 0 && this.loadingCount == 0 && prevBindCnt == this.BindList.Values.Count && prevQueCnt == this.queList.Count))
            .Subscribe(_ => {
                prevBindCnt = this.BindList.Values.Count;
                prevQueCnt = this.queList.Count;

                // Counts binds still in Analyze state; for example 2 queued items and 1 analyzing
                // bind give loadingCount 3.
                this.analyzeCount = this.BindList.Values.ToList().Where(bindId => CriFsBinder.GetStatus(bindId) == CriFsBinder.Status.Analyze).Count();
                this.loadingCount = this.queList.Count + this.analyzeCount;
                // Once the total bind count kept by LoaderManager reaches the limit, idle sheets
                // are released. This repeats on each pass while the count stays at or above the
                // limit.
                if (SingletonMonoBehaviour<LoaderManager>.Instance.TotalBindNums >= autoRemoveLimitCount)
                {
                    AllUnBindSafe();
                }
            })
            .AddTo(this.gameObject);
    }

    /// <summary>
    /// Calls endEvent at once when the pack is saved and current and either no bind is needed or
    /// the name is already mounted; otherwise it binds, joins a queued download or queues a new
    /// one. IsLatest runs only for a saved pack and deletes it when its hash is stale, which sends
    /// the request to the download branch.
    /// </summary>
    public void Request(string filePath, string fileName, Action<ErrorStatus> endEvent, bool isBind = true)
    {
        if (this.IsDownloaded(filePath) && IsLatest(filePath))
        {
            // An empty name or isBind false means only the file itself is wanted.
            if (fileName.Equals(string.Empty) || !isBind) {
                endEvent(ErrorStatus.None);
            }
            else
            {
                // A name not yet bound is bound from the saved pack; a name still analyzing gets
                // MultiBinding rather than a second bind.
                if (!this.BindList.ContainsKey(fileName))
                {
                    Bind(filePath, fileName, endEvent);
                }
                else if (CriFsBinder.GetStatus(this.BindList[fileName]) == CriFsBinder.Status.Complete)
                {
                    endEvent(ErrorStatus.None);
                }
                else if (CriFsBinder.GetStatus(this.BindList[fileName]) == CriFsBinder.Status.Analyze)
                {
                    endEvent(ErrorStatus.MultiBinding);
                }
            }
        }
        else if (this.queList.Any(que => que.FilePath == filePath))
        {
            // A pack already queued is not fetched twice: this request follows that download and
            // is then served from the saved file.
            this.queList.First(que => que.FilePath == filePath).EndEvent += err =>
            {
                if (err == ErrorStatus.Download) endEvent(err); else Request(filePath, fileName, endEvent, isBind);
            };
        }
        else
        {
            var item = new QueListItem(filePath, endEvent, isBind);
            this.queList.Add(item);

            // Updated here so IsDownloading is true before the next LateUpdate recount.
            this.loadingCount = this.queList.Count + this.analyzeCount;
        }
    }

    /// <summary>
    /// Multi-name form: one pack is mounted under several names, and endEvent is called once for
    /// all of them. An empty filePath returns without calling endEvent.
    /// </summary>
    public void Request(string filePath, string[] fileNames, Action<ErrorStatus> endEvent, bool isBind = true)
    {
        if (filePath.Equals(string.Empty))
        {
            return;
        }

        if (this.IsDownloaded(filePath) && IsLatest(filePath))
        {

            if (!isBind) {
                endEvent(ErrorStatus.None);
            }
            else
            {
                // cnt counts names that reached Complete, and error keeps the last failure
                // reported. Both are captured by the callbacks below and read every frame by the
                // waiting subscription.
                int cnt = 0;
                var error = ErrorStatus.None;
                void OnBind(ErrorStatus err){
                    if(err == ErrorStatus.None)
                    {
                        cnt++;
                    }
                    else
                    {
                        error = err;
                    }
                }

                // Names already mounted but still analyzing are counted once that bind has
                // finished, so the completion callback below fires once every name has reached
                // Complete.
                foreach (string fileName in fileNames)
                {
                    if (!this.BindList.ContainsKey(fileName))
                    {
                        Bind(filePath, fileName, OnBind);
                    }
                    else if (CriFsBinder.GetStatus(this.BindList[fileName]) == CriFsBinder.Status.Complete)
                    {
                        ++cnt;
                    }
                    else
                    {
                        // A name already bound but not Complete is watched each frame until it
                        // leaves Analyze. Reaching Complete counts as success, and any other
                        // status counts as a Bind error.
                        var bindId = this.BindList[fileName];
                        this.UpdateAsObservable()
                            .Where(_ => CriFsBinder.GetStatus(bindId) != CriFsBinder.Status.Analyze)
                            .Take(1)
                            .Subscribe(_ => OnBind(CriFsBinder.GetStatus(bindId) == CriFsBinder.Status.Complete ? ErrorStatus.None : ErrorStatus.Bind))
                            .AddTo(this.gameObject);
                    }
                }

                // Waits across frames for all binds to finish; the first bind that fails ends the
                // wait with its error.
                this.UpdateAsObservable()
                    .Where(_ => cnt == fileNames.Length || error != ErrorStatus.None)
                    .Take(1)
                    .Subscribe(_ =>
                    {
                        // With an empty fileNames array, cnt already equals Length, so this fires
                        // on the next frame with None.
                        endEvent(error);
                    })
                    .AddTo(this.gameObject);
            }
        }
        else if (this.queList.Any(que => que.FilePath == filePath))
        {
            // A pack already queued is not fetched twice: this request follows that download and
            // is then served from the saved file.
            this.queList.First(que => que.FilePath == filePath).EndEvent += err =>
            {
                if (err == ErrorStatus.Download) endEvent(err); else Request(filePath, fileNames, endEvent, isBind);
            };
        }
        else
        {
            // FileNames is kept so that InstallEndEvent mounts each of these names rather than one
            // derived from the path.
            var item = new QueListItem(filePath, endEvent, isBind) { FileNames = fileNames };
            this.queList.Add(item);

            this.loadingCount = this.queList.Count + this.analyzeCount;
        }
    }

    /// <summary>
    /// Starts ExecBind as a coroutine on this component, so the result arrives only through
    /// endEvent. originalBinder, when given, is used instead of this loader's own binder.
    /// </summary>
    public void Bind(string filePath, string fileName, Action<ErrorStatus> endEvent, CriFsBinder originalBinder = null)
    {
        StartCoroutine(this.ExecBind(filePath, fileName, endEvent, originalBinder));
    }

    /// <summary>
    /// バンドルを実行
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="fileName"></param>
    private IEnumerator ExecBind(string filePath, string fileName, Action<ErrorStatus> endEvent, CriFsBinder originalBinder)
    {
        // A name still in BindList is released first so that AddBindList below does not meet a
        // duplicate key. UnBindSafe is retried each frame while that sheet's ACB is unloaded or
        // any of its sources is playing or preparing.
        if (this.BindList.ContainsKey(fileName))
        {
            while (true) {
                if (UnBindSafe(fileName)) break;
                yield return null;
            }
        }

        var request = originalBinder != null ? CriFsUtility.BindCpk(originalBinder, GetLocalSavePath(filePath)) : CriFsUtility.BindCpk(this.binder, GetLocalSavePath(filePath));
        // Registered before the bind finishes, so Request and the LateUpdate recount see the name
        // in Analyze state while it loads.
        AddBindList(fileName, request.bindId);

        yield return request.WaitForDone(this);

        if (string.IsNullOrEmpty(request.error))
        {
            // Stores the same id that AddBindList already recorded.
            BindList[fileName] = request.bindId;
            if (endEvent != null)
            {
                endEvent(ErrorStatus.None);
            }
        }
        else
        {
            // A failed bind is released and leaves the list, so a later request binds the name
            // again.
            CriFsBinder.Unbind(request.bindId);
            this.BindList.Remove(fileName);
            if (endEvent != null)
            {
                endEvent(ErrorStatus.Bind);
            }
        }
    }

    /// <summary>
    /// ダウンロード済みのcpkファイル名、バインドID一覧を格納するリスト
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="bindId"></param>
    public void AddBindList(string fileName, uint bindId)
    {
        // Dictionary.Add throws on a name already present, so callers must remove the old entry
        // first, as ExecBind does.
        if (this.BindList == null)
        {
            this.BindList = new Dictionary<string, uint>();
        }
        this.BindList.Add(fileName, bindId);
    }

    public bool IsDownloaded(string filePath)
    {
        // Only checks that the file exists at its flattened local path; its content is checked by
        // IsLatest.
        return File.Exists(GetLocalSavePath(filePath));
    }
    public bool IsLatest(string filePath)
{

        // A pack whose last path segment names a registered cue sheet counts as current without a
        // hash check, so a pack in use is not deleted here; "bgm/title" is matched against a sheet
        // named "title".
        if (this.cueSheetList.FirstOrDefault(l => l.name == filePath.Substring(filePath.LastIndexOf("/")+1)) != null)
        {
            return true;
        }
        bool isLatest = true;

        // No hash from GameData leaves the pack treated as current. A stored hash that differs, or
        // no stored hash at all (GetString then returns the null default), deletes the saved pack
        // and returns false.
        var hs =GameData.Instance.GetCpkHash(filePath);
        if (!string.IsNullOrEmpty(hs))
        {
            var prefsHash = PlayerPrefs.GetString(string.Format(prefsNameFormat, filePath), null);
            if (prefsHash != hs)
            {
                isLatest = false;
                File.Delete(GetLocalSavePath(filePath));
            }
        }
        return isLatest;
    }

    /// <summary>
    /// DLしたファイルを削除する（古いバージョン降下時にCPKの不整合バグを回避するため）
    /// </summary>
    public static void DeleteAllDownloadfiles()
    {
        // Removes every .cpk and .tmp file in the install folder, together with a PlayerPrefs key
        // formatted from each file's path. GetFiles runs outside the try, so its exceptions reach
        // the caller; an exception inside the try stops the loop and skips PlayerPrefs.Save.
        string[] files = System.IO.Directory.GetFiles(CriWare.installTargetPath);
        try
        {
            for (int i = 0; i < files.Length; i++)
            {
                if (files[i].EndsWith(".cpk") || files[i].EndsWith(".tmp"))
                {
                    System.IO.File.Delete(files[i]);
                    PlayerPrefs.DeleteKey(string.Format(prefsNameFormat, files[i]));
                }
            }
            PlayerPrefs.Save();
        }
        catch (System.Exception)
        {
            //ADXのバグ可能性あり
        }
    }

    /// <summary>
    /// ACFファイルの登録
    /// </summary>
    /// <param name="acfName"></param>
    public void RegistAcf(string acfName)
    {
        // For "se" the file name is "se.acf", read through this loader's binder.
        string acfFileName = string.Format(acfFileFormat, acfName);

        if (this.currentAcfFile.Equals(acfFileName))
        {
            return;
        }

        // The current ACF is unregistered before the new one is registered, and currentAcfFile
        // then records the new name.
        CriAtomEx.UnregisterAcf();

        CriAtomEx.RegisterAcf(this.binder, acfFileName);
        this.currentAcfFile = acfFileName;
    }

    /// <summary>
    /// キューシートをレジスト
    /// </summary>
    /// <param name="cueSheetName"></param>
    public void RegistSheet(string cueSheetName)
    {
        string acbFileName = string.Format(acbFileFormat, cueSheetName);
        string awbFileName = string.Format(awbFileFormat, cueSheetName);

        var res = this.cueSheetList.Where(sheet => sheet.name == cueSheetName).ToArray();
        if (res != null)
        {
            // A sheet already registered under this name with the same ACB file, or with the same
            // AWB file, leaves the list unchanged.
            if (res.FirstOrDefault(sheet => sheet.acbFile == acbFileName) != null)
            {
                return;
            }

            if (res.FirstOrDefault(sheet => sheet.awbFile == awbFileName) != null)
            {
                return;
            }
        }

        // The sheet loads through this.binder. The returned CriAtomCueSheet is tracked so that
        // IsLatest and the unbind methods can find it by name.
        var cueSheet = CriAtom.AddCueSheet(cueSheetName, acbFileName, awbFileName, this.binder);
        this.cueSheetList.Add(cueSheet);
    }

    /// <summary>
    /// バインド済みファイルを全てアンバインドする（危険）
    /// </summary>
    public void AllUnBindForce()
    {
        // Removes and unbinds every sheet that has a bind entry without checking playback. It then
        // empties both lists and has CriSoundManager refresh its sources.
        int cueNums = this.cueSheetList.Count;

        for (var i = 0; i < cueNums; i++)
        {
            var sheetName = this.cueSheetList[i].name;
            if (!this.BindList.ContainsKey(sheetName))
            {
                continue;
            }

            var id = this.BindList[sheetName];
            CriAtom.RemoveCueSheet(sheetName);
            CriFsBinder.Unbind(id);
        }

        this.cueSheetList.RemoveRange(0, cueNums);
        this.cueSheetList.Clear();
        this.BindList.Clear();

        SingletonMonoBehaviour<CriSoundManager>.Instance.UpdateSoundSrcList();
    }

    /// <summary>
    /// unbindをチェック
    /// </summary>
    public void AllUnBindSafe()
    {
        // Releases each sheet that is not the BGM source's sheet, has no playing or preparing
        // source, and has a bind entry. Released entries are set to null in place rather than
        // removed, so indices up to the count taken here stay valid; the nulls are removed after
        // the loop.
        var sheetCount = cueSheetList.Count;

        for (var i = 0; i < sheetCount; i++)
        {
            if (cueSheetList[i] == null || SingletonMonoBehaviour<CriSoundManager>.Instance.BgmSrc.cueSheet == cueSheetList[i].name)
            {
                continue;
            }//BGMを流しつづける

            var sheetName = cueSheetList[i].name;
            var srcList = GetAtomSrcList(sheetName);
            if (!CheckCanRelease(srcList))
            {
                continue;
            }
            if (! this.BindList.ContainsKey(sheetName))
            {
                continue;
            }

            var id = this.BindList[sheetName];
            CriAtom.RemoveCueSheet(sheetName);
            CriFsBinder.Unbind(id);

            this.cueSheetList[i] = null;
            this.BindList.Remove(sheetName);
        }

        this.cueSheetList.RemoveAll(sheet => sheet == null);
        SingletonMonoBehaviour<CriSoundManager>.Instance.UpdateSoundSrcList();
    }

    /// <summary>
    /// 強制的にアンバインドする
    /// </summary>
    /// <param name="sheetName"></param>
    public bool UnBindForce(string sheetName)
    {
        // Removes the sheet from CriAtom whether or not it is bound. The bind, both lists and
        // CriSoundManager's sources for the sheet are updated only when BindList has the name,
        // which is also the only case that returns true.
        CriAtom.RemoveCueSheet(sheetName);
        if (this.BindList.ContainsKey(sheetName))
        {
            CriFsBinder.Unbind(this.BindList[sheetName]);
            this.cueSheetList.RemoveAll(sheet => sheet.name == sheetName);
            this.BindList.Remove(sheetName);
            SingletonMonoBehaviour<CriSoundManager>.Instance.UpdateSoundSrc(sheetName);

            return true;
        }

        return false;
    }

    /// <summary>
    /// 安全にアンバインドする
    /// </summary>
    /// <param name="sheetName"></param>
    public bool UnBindSafe(string sheetName)
    {
        var cueSheet = this.cueSheetList.FirstOrDefault(sheet => sheet.name == sheetName);
        // A registered sheet whose ACB is not loaded yet is not released; ExecBind keeps retrying
        // every frame until this returns true. A pack bound without a registered sheet is released.
        if (cueSheet != null && cueSheet.acb == null)
        {
            return false;
        }

        // Any playing or preparing source keeps the sheet bound. With none, the sheet is removed
        // from CriAtom even if no bind entry exists, and true is returned only when a bind was
        // released.
        var srcList = GetAtomSrcList(sheetName);
        if (!CheckCanRelease(srcList))
        {
            return false;
        }

        CriAtom.RemoveCueSheet(sheetName);
        if (this.BindList.ContainsKey(sheetName))
        {
            CriFsBinder.Unbind(this.BindList[sheetName]);

            this.cueSheetList.RemoveAll(sheet => sheet.name == sheetName);
            this.BindList.Remove(sheetName);
            SingletonMonoBehaviour<CriSoundManager>.Instance.UpdateSoundSrc(sheetName);

            return true;
        }

        return false;
    }

    /// <summary>
    /// キューシートの登録を削除
    /// </summary>
    public void UnregistCueSheet(string cueSheet)
    {
        CriAtom.RemoveCueSheet(cueSheet);
    }

    /// <summary>
    /// ACFファイルの登録を削除
    /// </summary>
    public void UnregistAcf()
    {
        CriAtomEx.UnregisterAcf();
    }

    /// <summary>
    /// Marks the item Downloading and recounts queCount before the first yield. The pump in Start
    /// relies on this to respect downloadLimitNum within a single pass.
    /// </summary>
    private IEnumerator Download(QueListItem queItem)
    {
        queItem.Status = QueStatus.Downloading;
        this.queCount = this.queList.Count(que => que.Status == QueStatus.Downloading);

        if (!NetworkSetting.IsNetworkConnection)
        {
            // Offline, the copy from streaming assets runs as its own coroutine and finishes the
            // item through InstallEndEvent.
            StartCoroutine(this.DownloadStreamingAssetsInAndroid(queItem));
            yield break;
        }

        CriFsInstallRequest installRequest = null;

        try
        {
            var localPath = GetLocalSavePath(queItem.FilePath);
            var url = GetUrlPath(queItem.FilePath);

            // Installs from settingUrl plus "cpk/bgm/title.cpk" to the flattened local file
            // "cpk_bgm_title.cpk" when the path is "bgm/title".
            installRequest = CriFsUtility.Install(url, localPath);
        }
        catch ( Exception e)
        {
            DummyDownloadFailedException(e);
            if(installRequest != null)
            {
                installRequest.Dispose();
            }

            // One failed install fails the whole queue; every dropped item's callback gets the
            // error too, once the queue is empty.
            var dropped = this.queList.Where(que => que != queItem).ToList();
            this.queList.RemoveAll(que => que != null);
            this.queList.Clear();
            this.queCount = 0;
            queItem.EndEvent( ErrorStatus.Download );
            dropped.ForEach(que => que.EndEvent(ErrorStatus.Download));
            yield break;
        }

        // Polled each frame. InstallEndEvent then gets the request's error string, which is null
        // or empty on success.
        while (!installRequest.isDone)
        {
            yield return null;
        }
        InstallEndEvent( queItem, installRequest.error);

        // Disposed only after InstallEndEvent has read the error.
        installRequest.Dispose();
    }

    private void DummyDownloadFailedException(Exception e)
    {
    }


    /// <summary>
    /// Finishes one queue item. On success it records the pack's hash, then binds or reports,
    /// removes the item and recounts queCount, which frees a slot for the pump on the next frame.
    /// On failure the whole queue is dropped instead.
    /// </summary>
    private void InstallEndEvent(QueListItem item , string error)
    {
        if (string.IsNullOrEmpty(error))
        {
            // 通信OK
            try
            {
                // Hashes the whole saved file with SHA-256 and stores the result under
                // cpk_<FilePath>, the value IsLatest compares with the server hash. A read error
                // is ignored and leaves the stored hash unchanged.
                using (var byteReader = new System.IO.BinaryReader(File.Open(GetLocalSavePath(item.FilePath), System.IO.FileMode.Open)))
                {
                    Byte[] bytes = byteReader.ReadBytes((int)(byteReader.BaseStream.Length - byteReader.BaseStream.Position));
                    PlayerPrefs.SetString(string.Format(prefsNameFormat, item.FilePath), Helper.Sha256(bytes));
                    PlayerPrefs.Save();
                }
            }
            catch (Exception)
            {
            }

            if (item.BindFlag)
            {
                // The mount names are the sheet names the request gave, else the last path
                // segment, for example "bgm/title" gives "title". The caller hears once: at the
                // first failed bind, or when every name is mounted.
                int index  = item.FilePath.LastIndexOf('/');
                string str = item.FilePath.Substring(index+1);
                var names = item.FileNames ?? new[] { str };
                int cnt = 0;
                bool failed = false;
                foreach (string name in names)
                {
                    Bind(item.FilePath, name, err =>
                    {
                        if (failed) return;
                        failed = err != ErrorStatus.None;
                        if (failed || ++cnt == names.Length) item.EndEvent(err);
                    });
                }
            }
            else
            {
                // Without binding, the caller hears at once, while the item is still in the queue.
                item.EndEvent(ErrorStatus.None);
            }
        }
        else
        {
            // One failed download fails the whole queue; every dropped item's callback gets the
            // error too, once the queue is empty.
            var dropped = this.queList.Where(que => que != item).ToList();
            this.queList.RemoveAll(que => que != null);
            this.queList.Clear();
            this.queCount = 0;
            item.EndEvent(ErrorStatus.Download);
            dropped.ForEach(que => que.EndEvent(ErrorStatus.Download));
            return;
        }

        // Reached only on success. Bind callbacks may still be pending here, since each bind
        // finishes over later frames.
        this.queList.Remove(item);
        this.queCount = this.queList.Count(que => que.Status == QueStatus.Downloading);
    }

    private string GetUrlPath(string assetPath)
    {
        // For "bgm/title" the result is settingUrl joined with "cpk/bgm/title.cpk".
        var name = string.Format(cpkFileFormat, assetPath);
        var url = Path.Combine(this.settingUrl, name);
        return url;
    }

    private string GetLocalSavePath(string assetPath)
    {
        // Slashes become underscores so that every pack sits directly in the install folder:
        // "bgm/title" gives "cpk_bgm_title.cpk".
        var name = string.Format(cpkFileFormat, assetPath).Replace ("/","_");
        var path = Path.Combine(CriWare.installTargetPath, name);
        return path;
    }

    private CriAtomSource[] GetAtomSrcList(string sheetName)
    {
        return SingletonMonoBehaviour<CriSoundManager>.Instance.GetAtomSources(sheetName);
    }

    private bool CheckCanRelease (CriAtomSource[] srcList)
    {
        // A null or empty source array means nothing plays the sheet. Otherwise release is allowed
        // only when no source is Playing or Prep.
        if (srcList == null || srcList.Length == 0)
        {
            return true;
        }

        return srcList.Where(src =>
             src.status == CriAtomSource.Status.Playing ||
             src.status == CriAtomSource.Status.Prep).Count() == 0;
    }

    private void OnDestroy()
    {
        // Disposes each sheet's loaded ACB before clearing the list, then disposes the binder. The
        // web installer module is finalized only when it was initialized.
        for (var i = 0; i < cueSheetList.Count; i++)
        {
            if (cueSheetList[i].acb != null) cueSheetList[i].acb.Dispose();
            cueSheetList[i] = null;
        }
        cueSheetList.Clear();

        if (BindList != null) BindList.Clear();
        if (binder != null) binder.Dispose();

        if (CriFsWebInstaller.isInitialized)
        {
            CriFsWebInstaller.FinalizeModule();
        }
    }

    private IEnumerator DownloadStreamingAssetsInAndroid(QueListItem queItem)
    {
        string localUrl = GetUrlPath(queItem.FilePath);

        LHDebug.Log($"Download cpk from streamingAssetsFolder: {localUrl}");
        // Reads the pack through WWW from settingUrl, which is the streaming assets folder when
        // offline.
        WWW www = new WWW(localUrl);

        while (!www.isDone)
        {
            yield return null;
        }

        if (www.error == null)
        {
            //シリアライズする
            try
            {
                // FileMode.Create replaces any earlier file of the same name; a write failure is
                // only logged.
                using (BinaryWriter writer = new BinaryWriter(File.Open(GetLocalSavePath(queItem.FilePath), FileMode.Create)))
                {
                    writer.Write(www.bytes);
                }
            }
            catch
            {
                LHDebug.LogError($"Writing file: {GetLocalSavePath(queItem.FilePath)}");
            }
        }
        else {
            LHDebug.LogError($"Download flle: {localUrl}");
        }
        // Passes only the WWW error, so the item leaves the pending state through the same path as
        // a network install.
        InstallEndEvent(queItem, www.error);

    }
}
