/*
 * Keeps a static pool of popup windows, each cloned from one prefab and reused once closed, and
 * stacks the open ones by priority. Every opening takes a free slot from GetPopupInfo, marks it
 * active with a priority equal to the count of active slots, opens the window with a close
 * callback and then refreshes the canvas sorting orders. When the window finishes closing, that
 * callback frees the slot, shifts higher priorities down and refreshes again. ReceiptData stores a
 * gacha ID and a pack ID as encrypted JSON in PlayerPrefs.
 */
using VELBEVEX;
using System;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;

/// <summary>
/// ポップウィンドウ
/// </summary>
public class PopupWindowManager : SingletonMonoBehaviour<PopupWindowManager>
{
	/// <summary>
	/// Slot pairing a pooled window with its open flag and its stack position; open windows hold
	/// priorities from 1 upward, closed ones 0.
	/// </summary>
	public class PopupInfo
	{
		public PopupInfo(PopupWindow window)
		{
			Window = window;
			IsActive = false;
			Priority = 0;
		}

		/// <summary>ウィンドウ</summary>
		public PopupWindow Window { get; set; }
		/// <summary>アクティブ</summary>
		public bool IsActive { get; set; }
		/// <summary>優先度</summary>
		public int Priority { get; set; }
	}

	/// <summary>
	/// Prefab cloned by GetOriginalWindow whenever no pooled window is free.
	/// </summary>
	[SerializeField] private PopupWindow popupWindowBase;
	
    /// <summary>
    /// ポップアップ情報リスト
    /// </summary>
    static List<PopupInfo> popupInfoList = new List<PopupInfo>();

	/// <summary>
	/// ポップアップが開かれているかどうか
	/// </summary>
	public static bool IsActive
	{
		get
		{
			// A slot becomes inactive only through CloseWindow, which runs once the close
			// animation has finished, not when Close starts.
			return null != popupInfoList.FirstOrDefault(info => info.IsActive);
		}
	}

    /// <summary>
    /// ポップアップウィンドウ表示
    /// </summary>
    /// <param name="detailText"></param>
    /// <param name="okEvent"></param>
    /// <param name="noEvent"></param>
    /// <param name="titleSprite"></param>
    /// <param name="buttonSpriteType"></param>
    /// <param name="sizeType"></param>
    public static PopupWindow Open(string detailText, System.Action okEvent = null, System.Action noEvent = null, UnityEngine.Sprite titleSprite = null, PopupWindow.ButtonSpriteType buttonSpriteType = PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType sizeType = PopupWindow.SizeType.Normal)
    {
        var info = GetPopupInfo();
        info.IsActive = true;
        // Counted after the slot is marked active, so it includes itself: with one window already
        // open, the new one gets priority 2.
        info.Priority = popupInfoList.Count(l => l.IsActive);
        
        info.Window.Open(detailText, okEvent, noEvent, titleSprite, buttonSpriteType, sizeType,
            () =>
            {
                // Runs from PopupWindow.ResetContent once the window has closed.
                CloseWindow(info);
                UpdatePriority();
            });
        
        // Applies the new sorting order at once, while the open animation is already playing.
        UpdatePriority();
        return info.Window;
    }

	public static PopupWindow OpenCustom(GameObject parts, System.Action okEvent = null, System.Action noEvent = null, UnityEngine.Sprite titleSprite = null, PopupWindow.ButtonSpriteType buttonSpriteType = PopupWindow.ButtonSpriteType.Close)
    {
        var info = GetPopupInfo();
        info.IsActive = true;
        info.Priority = popupInfoList.Count(l => l.IsActive);

        info.Window.OpenCustom(parts, okEvent, noEvent, titleSprite, buttonSpriteType,
            () =>
            {
                CloseWindow(info);
                UpdatePriority();
            });

        UpdatePriority();
        return info.Window;
    }

    /// <summary>
    /// WebViewを開く
    /// </summary>
    public static PopupWindow OpenWebview(string url)
    {
        var info = GetPopupInfo();
        info.IsActive = true;
        info.Priority = popupInfoList.Count(l => l.IsActive);

        info.Window.OpenWebview(url,
            () =>
            {
                CloseWindow(info);
                UpdatePriority();
            });

        UpdatePriority();
        return info.Window;
    }

    /// <summary>
    /// システム用エラーポップアップを開く
    /// </summary>
    /// <param name="err">エラー種別</param>
    /// <returns></returns>
    public static PopupWindow Error(SystemErrorType err, System.Action finishedEvent = null, PopupWindow.SizeType sizeType = PopupWindow.SizeType.Small)
    {
        return Error(err, null, finishedEvent, sizeType);
    }

    public static PopupWindow Error(SystemErrorType err, string errorMessage, System.Action finishedEvent = null, PopupWindow.SizeType sizeType = PopupWindow.SizeType.Small)
    {
        var info = GetPopupInfo();
        info.IsActive = true;
        info.Priority = popupInfoList.Count(l => l.IsActive);
        info.Window.Error(err, errorMessage, finishedEvent,
            () =>
            {
                CloseWindow(info);
                UpdatePriority();
            }, sizeType);
        UpdatePriority();
        return info.Window;
    }

    /// <summary>
    /// 現在非アクティブなポップアップ情報を取得する
    /// </summary>
    /// <returns></returns>
    public static PopupInfo GetPopupInfo()
    {
        // Reuses the first inactive slot; the list only grows, so its length is the most windows
        // open at once so far.
        var info = popupInfoList.FirstOrDefault(p => !p.IsActive);
        if (info == null)
        {
            info = new PopupInfo(GetOriginalWindow());
            popupInfoList.Add(info);
        }
        return info;
    }

	/// <summary>
	/// 元となるポップアップウィンドウを取得する
	/// </summary>
	public static PopupWindow GetOriginalWindow()
	{
		// Instance is the scene's manager; the clone is parented to it without keeping its world
		// position and is initialized at once so it can be opened in the same frame.
		PopupWindow popup = GameObject.Instantiate<PopupWindow>(SingletonMonoBehaviour<PopupWindowManager>.Instance.popupWindowBase);
		popup.transform.SetParent(SingletonMonoBehaviour<PopupWindowManager>.Instance.transform, false);
		popup.Initialize();
		return popup;
	}


    /// <summary>
    /// ポップアップウィンドウのすべてを閉じる
    /// </summary>
    public static void CloseAll()
    {
        // Active slots are copied to an array before any Close call.
        var activeInfo = popupInfoList.Where(info => info.IsActive).ToArray();
        foreach (var info in activeInfo)
        {
            var p = info;
            // Each window plays its own Close animation; this end event runs one frame after
            // ResetContent has fired that window's own close callback.
            info.Window.Close(
                () =>
                {
                    CloseWindow(p);
                });
        }
    }

    /// <summary>
    /// ポップアップウィンドウを閉じる
    /// </summary>
    /// <param name="closeInfo">閉じるポップアップウィンドウの情報</param>
    private static void CloseWindow(PopupInfo closeInfo)
    {
        closeInfo.IsActive = false;

        var pri = closeInfo.Priority;
        foreach (var info in popupInfoList)
        {
            // Closing priority 2 out of 1, 2 and 3 moves 3 down to 2, keeping active priorities
            // contiguous from 1.
            if (info.IsActive && pri < info.Priority)
            {
                info.Priority--;
            }
        }
        // Inactive slots rest at 0.
        closeInfo.Priority = 0;
    }

    /// <summary>
    /// ポップアップウィンドウを閉じる
    /// </summary>
    /// <param name="window">閉じるPopUPWindow</param>
    public static void CloseWindow(GameObject window)
    {
		// Only updates this bookkeeping by GameObject: it neither plays the Close animation nor
		// calls UpdatePriority.
		PopupInfo closeInfo = popupInfoList.FirstOrDefault(info => info.Window.gameObject.Equals(window.gameObject));
		if (closeInfo == null)
		{
			// もともと無いので閉じられない
			return;
		}
		
        closeInfo.IsActive = false;

        var pri = closeInfo.Priority;
        foreach (var info in popupInfoList)
        {
            if (info.IsActive && pri < info.Priority)
            {
                info.Priority--;
            }
        }
        closeInfo.Priority = 0;
    }

    /// <summary>
    /// ポップアップの優先度をアップデート
    /// </summary>
    private static void UpdatePriority()
    {
        foreach (var info in popupInfoList)
        {
            // Doubling leaves room for each body canvas at priority*2+1; inactive slots get orders
            // 0 and 1.
            info.Window.SetPriority(info.Priority * 2);
        }
    }

}

/// <summary>
/// レシート情報
/// 
/// ※保存データの管理用
/// </summary>
[Serializable]
public class ReceiptData
{
    /// <summary>
    /// ガチャID
    /// </summary>
    [SerializeField]
    private int gachaId = -1;
    /// <summary>
    /// ガチャID
    /// </summary>
    public int GachaId
    {
        get
        {
            return gachaId;
        }
        set
        {
            gachaId = value;
        }
    }
    /// <summary>
    /// パックID
    /// </summary>
    [SerializeField]
    private int packId = -1;
    /// <summary>
    /// パックID
    /// </summary>
    public int PackId
    {
        get
        {
            return packId;
        }
        set
        {
            packId = value;
        }
    }
    
    /// <summary>
    /// プレイヤーデータの保存キー
    /// </summary>
    private static string SaveDataKey
    {
        get
        {
            // The key is the Base64 form of the UTF-8 bytes of the NetworkSaveData type name,
            // computed on every access.
            return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(typeof(NetworkSaveData).ToString()));
        }
    }
    
    
    /// <summary>
    /// セーブデータをロードする
    /// </summary>
    /// <returns></returns>
    public static ReceiptData Load()
    {
        ReceiptData savedData = null;
        // GetString returns an empty string for a missing key, which leads to the fresh-data
        // branch.
        string data = PlayerPrefs.GetString(SaveDataKey);

        if (string.IsNullOrEmpty(data) == false)
        {
            // ロードして復号化
            try
            {
                // A failure in decryption or JSON parsing is logged, and the stored value is
                // replaced with fresh defaults whose IDs are -1.
                data = Encrypter.Decrypt(data);
                savedData = JsonUtility.FromJson<ReceiptData>(data);
            }
            catch (Exception e)
            {
                LHDebug.LogError(e.Message);
                savedData = new ReceiptData();
                savedData.Save();
            }
        }
        else
        {
            savedData = new ReceiptData();
            savedData.Save();
        }

        return savedData;
    }

    /// <summary>
    /// セーブデータをセーブする
    /// </summary>
    public void Save()
    {
        
        // ローカルファイル保存
        string data = JsonUtility.ToJson(this);
        // Encrypted before storing; Load reverses this with Encrypter.Decrypt.
        data = Encrypter.Encrypt(data);
        PlayerPrefs.SetString(SaveDataKey, data);
    }
}
