/*
 * Builds a rotating banner carousel from server banner lists. Each InitBanner overload copies its
 * entries into BannerData and starts a coroutine. The coroutine downloads every texture, waits
 * until the shared loadingNum counter reaches zero, then wires up the banner and arrow buttons and
 * starts a repeating auto-advance timer. Next, previous, swipe and jump paths all move
 * currentBannerIdx and set two RawImages: the first gets the old texture and, on animated moves,
 * plays Out; the second gets the new one and plays In. A click reports the current banner's id,
 * link type and link name, which the static ClickBanner turns into a scene change, URL, news,
 * event or vote screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;
using CRI.Adx2;
using VELBEVEX;
using VELBEVEX.Network;

public class MenuBanner : MonoBehaviour {
	/// <summary>
	/// link_type integers are cast straight into this enum, so member order defines the mapping: 0
	/// is None, 1 is ChangeScene, and so on up to 7 for VotePage.
	/// </summary>
	public enum ActionType {
		None = 0,		// アクションなし
		ChangeScene,	// 画面遷移
		Webview,		// 外部遷移
		OpenUrl,		// ブラウザ遷移
		NewsInfo,		// ニュース
		EventLive,		// イベントライブを表示
		ChangeSpecialLive,	// 特設のライブに遷移
		VotePage,		// 投票遷移
	}
	
	/// <summary>
	/// Common shape that the three InitBanner overloads copy their different network types into, so
	/// one coroutine can handle them all.
	/// </summary>
	public class BannerData{
		public int BannerId { get; set; }
		public string ResourcePath { get; set; }
		public string ResourceHash { get; set; }
		public string LinkName { get; set; }
		public int LinkType { get; set; }
	}
	
	private const string bannerAnimIn = "In";
	private const string bannerAnimOut = "Out";
	
	/// <summary>
	/// Seconds between automatic advances; every move through UpdateBannerTexture,
	/// PrevBannerTexture, SetCurrentIdx or SetBannerTextureImmediately restarts this countdown via
	/// ResetTimer.
	/// </summary>
	[SerializeField] private float updateTime = 5f;
	/// <summary>
	/// Only indices 0 and 1 are used for display: index 0 receives the outgoing texture and index 1
	/// the incoming one.
	/// </summary>
	[SerializeField] private RawImage[] bannerImage;
	[SerializeField] private GameObject bannerNumObjs;
	/// <summary>
	/// Its sibling index is set to currentBannerIdx after every move, marking which banner is
	/// showing.
	/// </summary>
	[SerializeField] private GameObject bannerNumOnObj;
	[SerializeField] private Button bannerButton;
	[SerializeField] private Button arrowLButton;
	[SerializeField] private Button arrowRButton;

	private int currentBannerIdx = 0;
	/// <summary>
	/// Number of downloads still in flight; raised before each load and lowered in both the success
	/// and failure callbacks, so the coroutine can wait for zero.
	/// </summary>
	private int loadingNum = 0;
	private Vector2 oldBeginPos;
	private bool isDrag;
	/// <summary>
	/// Set by the first failed download so later callbacks neither store textures nor show another
	/// popup; cleared by ResetBannerTexture.
	/// </summary>
	private bool isError;	
	/// <summary>
	/// Auto-advance subscription; ResetTimer disposes it before creating the next, so only one
	/// timer runs at a time.
	/// </summary>
	private IDisposable timer;
	/// <summary>
	/// When true, UpdateBannerTexture and PrevBannerTexture return early, which blocks arrows,
	/// swipes and timer ticks; SetCurrentIdx and SetBannerTextureImmediately do not check it.
	/// </summary>
	private bool isFix = false;
	
	/// <summary>
	/// Keyed by the banner's position in the list rather than by BannerId, so
	/// eventBanner[currentBannerIdx] and bannerTextures[currentBannerIdx] refer to the same banner.
	/// Entries with an empty path hold null.
	/// </summary>
	private Dictionary<int, Texture2D> bannerTextures=new Dictionary<int, Texture2D>();
	
	public bool IsFix {
		get {
			return isFix;
		}
		set {
			isFix = value;
		}
	}
	
	/// <summary>
	/// Copies each entry field by field into BannerData, so banner i keeps position i.
	/// </summary>
	public void InitBanner(NwDataHome.OutParameter.EventBanner[] eventBannerList, Action successEvent, Action errorEvent, Action<int, MenuBanner.ActionType, string> bannerClickAction){
		BannerData[] banners = new BannerData[eventBannerList.Length];
		for(int i = 0; i < eventBannerList.Length; i++){
			banners[i] =  new BannerData();
			banners[i].BannerId = eventBannerList[i].banner_id;
			banners[i].ResourcePath = eventBannerList[i].resource_path;
			banners[i].ResourceHash = eventBannerList[i].resource_hash;
			banners[i].LinkName = eventBannerList[i].link_name;
			banners[i].LinkType = eventBannerList[i].link_type;
		}
		StartCoroutine(InitBannerCoroutine(banners, successEvent, errorEvent, bannerClickAction));
	}

	/// <summary>
	/// Same copy as the overload above, for the news-list response type.
	/// </summary>
	public void InitBanner(NwDataHomeNewsList.OutParameter.EventBanner[] eventBannerList, Action successEvent, Action errorEvent, Action<int, MenuBanner.ActionType, string> bannerClickAction){
		BannerData[] banners = new BannerData[eventBannerList.Length];
		for(int i = 0; i < eventBannerList.Length; i++){
			banners[i] =  new BannerData();
			banners[i].BannerId = eventBannerList[i].banner_id;
			banners[i].ResourcePath = eventBannerList[i].resource_path;
			banners[i].ResourceHash = eventBannerList[i].resource_hash;
			banners[i].LinkName = eventBannerList[i].link_name;
			banners[i].LinkType = eventBannerList[i].link_type;
		}
		StartCoroutine(InitBannerCoroutine(banners, successEvent, errorEvent, bannerClickAction));
	}

	/// <summary>
	/// Wraps a single banner in a one-element array, so the carousel shows it at index 0.
	/// </summary>
	public void InitBanner(NwDataHomeNewsInfo.OutParameter.EventBannerData eventBannerData, Action successEvent, Action errorEvent, Action<int, MenuBanner.ActionType, string> bannerClickAction){
		BannerData[] banners = new BannerData[1];
		banners[0] =  new BannerData();
		banners[0].BannerId = eventBannerData.banner_id;
		banners[0].ResourcePath = eventBannerData.resource_path;
		banners[0].ResourceHash = eventBannerData.resource_hash;
		banners[0].LinkName = eventBannerData.link_name;
		banners[0].LinkType = eventBannerData.link_type;

		StartCoroutine(InitBannerCoroutine(banners, successEvent, errorEvent, bannerClickAction));
	}
	
	/// <summary>
	/// バナー作成
	/// </summary>
	/// <returns>The banner coroutine.</returns>
	/// <param name="eventBanner">Event banner.</param>
	/// <param name="successEvent">Success event.</param>
	/// <param name="errorEvent">Error event.</param>
	private IEnumerator InitBannerCoroutine(BannerData[] eventBanner, Action successEvent, Action errorEvent, Action<int, MenuBanner.ActionType, string> bannerClickAction){
		// Both images stay hidden until textures are ready, so an empty or failed list shows
		// nothing.
		bannerImage[0].enabled = false;
		bannerImage[1].enabled = false;

		// Clears old textures and the error flag before the new downloads start adding keys.
		ResetBannerTexture();
		for (int i = 0; i < eventBanner.Length; i++) {
			GetBannerTexture(i, eventBanner[i].ResourcePath, eventBanner[i].ResourceHash);
		}
		
		// After one frame, the loop polls every frame until every download callback has
		// decremented loadingNum.
		yield return null;
		while(0 < loadingNum)yield return null;
		
		// If any download failed, errorEvent runs instead of successEvent, and no buttons or timer
		// are set up.
		if(isError){
			// アセットのダウンロードに失敗
			errorEvent();
			yield break;
		}
		
		// With zero textures this block is skipped: the buttons stay unsubscribed and the images
		// stay hidden, yet successEvent still fires below.
		if (0 < bannerTextures.Count) {
			foreach(var image in bannerImage)
			{
				image.material = null;
			}
			
			#region イベントの登録
			// バナークリック
			bannerButton.OnClickAsObservable().Where(_ => !isDrag).Subscribe(_ => {
				// LinkType is cast directly; for example, link_type 4 arrives as NewsInfo.
				bannerClickAction(eventBanner[currentBannerIdx].BannerId, (MenuBanner.ActionType)eventBanner[currentBannerIdx].LinkType, eventBanner[currentBannerIdx].LinkName);
			}).AddTo(gameObject);
			
			// 右矢印バナー
			arrowRButton.OnClickAsObservable().Subscribe(_ => {
				UpdateBannerTexture();
			}).AddTo(gameObject);
			
			// 左矢印バナー
			arrowLButton.OnClickAsObservable().Subscribe(_ => {
				PrevBannerTexture();
			}).AddTo(gameObject);
			
			#endregion

			
			bannerImage[0].enabled = true;
			bannerImage[1].enabled = true;

			// Both images start on the same texture, so the first In animation shows the current
			// banner with nothing different behind it.
			bannerImage[0].texture = bannerTextures[currentBannerIdx];
			bannerImage[1].texture = bannerTextures[currentBannerIdx];
			bannerImage[1].gameObject.GetComponent<Animator>().Play(bannerAnimIn, 0, 0);
			bannerNumOnObj.transform.SetSiblingIndex(currentBannerIdx);
			
			ResetTimer();
		}
		
		// Shows one indicator per loaded texture and hides the rest; for example, 3 textures with
		// 5 indicators leaves indicators 0 to 2 active.
		Image[] nums = bannerNumObjs.GetComponentsInChildren<Image>();
		for(int i=0; i<nums.Length; i++){
			nums[i].gameObject.SetActive(i < bannerTextures.Count);
		}
		
		successEvent();
	}

	/// <summary>
	/// Set current idx
	/// </summary>
	/// <param name="nextIdx"></param>
	private void SetCurrentIdx(int nextIdx) {
		ResetTimer();
		int befIdx = currentBannerIdx;
		currentBannerIdx = nextIdx;
		bannerImage[0].texture = bannerTextures[befIdx];
		bannerImage[1].texture = bannerTextures[currentBannerIdx];
		bannerImage[0].gameObject.GetComponent<Animator>().Play(bannerAnimOut, 0, 0);
		bannerImage[1].gameObject.GetComponent<Animator>().Play(bannerAnimIn, 0, 0);
		bannerNumOnObj.transform.SetSiblingIndex(currentBannerIdx);
	}
	
	/// <summary>
	/// Reset  timer
	/// </summary>
	private void ResetTimer(){
		if (timer != null) {
			timer.Dispose();
		}
		// Repeat resubscribes after each firing, so a tick arrives every updateTime seconds; AddTo
		// ends it with the GameObject. Each tick calls UpdateBannerTexture, which replaces this
		// timer again.
		timer = Observable.Timer(System.TimeSpan.FromSeconds(updateTime)).Repeat().Subscribe(_ => {
			this.UpdateBannerTexture();
		}).AddTo(gameObject);
	}
	
	/// <summary>
	/// 開始データのイベント
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnEventTriggerBeginData(BaseEventData eventData) {
		// The cast requires a pointer event; the start position is compared at drag end.
		oldBeginPos = ((PointerEventData)eventData).position;
		isDrag = true;
	}

	/// <summary>
	/// 完了データのイベント
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnEventTriggerEndData(BaseEventData eventData)
	{
		// Leftward movement advances, and anything else, including zero movement, goes back. For
		// example, a begin x of 300 and an end x of 120 gives 180 > 0, so the next banner shows.
		if (oldBeginPos.x - ((PointerEventData)eventData).position.x > 0) {
			UpdateBannerTexture();
		}else {
			PrevBannerTexture();
		}
		isDrag = false;
	}
	
	/// <summary>
	/// バナーテクスチャのリセット
	/// </summary>
	public void ResetBannerTexture() {
		// The dictionary is only emptied here; the textures are not destroyed.
		isError = false;
		bannerTextures.Clear();
	}

	/// <summary>
	/// IndexをImmediatelyに同じ画像を表示
	/// </summary>
	/// <param name="idx">Index.</param>
	public void SetBannerTextureImmediately(int idx) {
		// Like SetCurrentIdx but without animations: image 1 shows the target at once and the
		// timer restarts; isFix is not checked.
		ResetTimer();
		int befIdx = currentBannerIdx;
		currentBannerIdx = idx;
		bannerImage[0].texture = bannerTextures[befIdx];
		bannerImage[1].texture = bannerTextures[currentBannerIdx];
		bannerNumOnObj.transform.SetSiblingIndex(currentBannerIdx);
	}
	
	/// <summary>
	/// バナーテクスチャを取得
	/// </summary>
	/// <param name="idx">Index.</param>
	/// <param name="bannerPath">Banner path.</param>
	/// <param name="hash">Hash.</param>
	/// <param name="succeededEvent">Succeeded event.</param>
	private void GetBannerTexture(int idx, string bannerPath, string hash, Action<Texture2D> succeededEvent = null) {
		// A cached texture short-circuits only when a callback is given; the coroutine passes
		// none, so each of its calls starts a download.
		if (bannerTextures.ContainsKey(idx) && succeededEvent != null) {
			succeededEvent(bannerTextures[idx]);
			return;
		}
		
		if (!string.IsNullOrEmpty(bannerPath)) {
			string resourcePath = bannerPath;
			// The URL is the resource server base and the relative path joined by a slash.
			string banner_url = string.Format("{0}/{1}", NetworkSetting.ResourceServerAddress, resourcePath);

			// Incremented before the load starts, so the coroutine waits even if the callback
			// arrives later.
			loadingNum++;
			LoaderManager.LoadTextureDirect(
				banner_url,
				resourcePath,
				hash,
				tex => {
					loadingNum--;
					// Once isError is set, later textures are not stored and no further popup
					// appears.
					if(!isError) {
						if (tex != null) {
							// Add requires idx to be unused; ResetBannerTexture runs first in the
							// coroutine to ensure that.
							bannerTextures.Add(idx, tex);
							
							if (succeededEvent != null) {
								succeededEvent(bannerTextures[idx]);
							}
						} else {
							PopupWindowManager.Error(SystemErrorType.DownloadAsset);
							isError = true;
						}
					}
				},
				exceptionMessage => {
					loadingNum--;
					if(!isError) {
						PopupWindowManager.Error(SystemErrorType.DownloadAsset);
						isError = true;
					}
				}
			);
		}else {
			// An empty path stores null at this index without downloading, so later indices still
			// line up with the banners.
			bannerTextures.Add(idx, null);
		}
	}
	
	/// <summary>
	/// バナーテクスチャの更新
	/// </summary>
	private void UpdateBannerTexture(){
		if (isFix) {
			return;
		}
		
		ResetTimer();
		int befIdx = currentBannerIdx;
		currentBannerIdx++;
		// Wraps by the texture count; for example, with 3 textures, index 2 becomes 3 % 3 = 0.
		currentBannerIdx %= bannerTextures.Count;
		// The old texture goes to image 0, which plays Out, and the new one to image 1, which
		// plays In.
		bannerImage[0].texture = bannerTextures[befIdx];
		bannerImage[1].texture = bannerTextures[currentBannerIdx];
		bannerImage[0].gameObject.GetComponent<Animator>().Play(bannerAnimOut, 0, 0);
		bannerImage[1].gameObject.GetComponent<Animator>().Play(bannerAnimIn, 0, 0);
		bannerNumOnObj.transform.SetSiblingIndex(currentBannerIdx);
	}
	
	/// <summary>
	/// 前のバナーテクスチャ
	/// </summary>
	private void PrevBannerTexture(){
		if (isFix) {
			return;
		}
		
		ResetTimer();
		int befIdx = currentBannerIdx;
		currentBannerIdx--;
		// Stepping back from 0 gives -1, which becomes Count - 1; that is 2 for 3 banners.
		if (currentBannerIdx < 0) {
			currentBannerIdx = bannerTextures.Count - 1;
		}
		bannerImage[0].texture = bannerTextures[befIdx];
		bannerImage[1].texture = bannerTextures[currentBannerIdx];
		bannerImage[0].gameObject.GetComponent<Animator>().Play(bannerAnimOut, 0, 0);
		bannerImage[1].gameObject.GetComponent<Animator>().Play(bannerAnimIn, 0, 0);
		bannerNumOnObj.transform.SetSiblingIndex(currentBannerIdx);
	}

	/// <summary>
	/// Performs a banner's action. None, and any value outside the listed cases, does nothing.
	/// </summary>
	public static void ClickBanner(int bannerId, MenuBanner.ActionType type, string linkName){
		switch(type){
			case MenuBanner.ActionType.ChangeScene:
				bool isNotParse = false;
				try{
					// Any exception from parsing linkName into MenuType or from ChangeMenu is
					// logged and suppresses the decision sound.
					SingletonMonoBehaviour<Menu>.Instance.ChangeMenu((MenuType)Enum.Parse(typeof(MenuType), linkName));
				}catch{
					LHDebug.LogError(string.Format("Missing scene name: {0}", linkName));
					isNotParse = true;
				}
				if(!isNotParse) {
					SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_decision_01);
				}

				break;
			case MenuBanner.ActionType.Webview:
				SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_decision_01);
				Application.OpenURL(linkName);
				break;
			case MenuBanner.ActionType.OpenUrl:
				var cmd = new NwCmdKpiExternalTransition(bannerId);
				SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_decision_01);
				// The URL opens inside the callback handed to ExecCmd rather than right away, so
				// it depends on that callback being invoked after the external-transition command
				// is sent.
				NetworkManager.ExecCmd(cmd,
				(error) => {
					Application.OpenURL(linkName);
				});
				break;
			case MenuBanner.ActionType.NewsInfo:
				int newsId = 0;
				// linkName must be a whole-number news id; parse failures are only logged.
				if(Int32.TryParse( linkName, out newsId )){
					SingletonMonoBehaviour<MenuNewsPopup>.Instance.OpenNewsInfoImmediately(bannerId, newsId);
				}else{
					LHDebug.Log("NewsInfo Parse failed : linkName = " + linkName);	
				}
				break;
			case MenuBanner.ActionType.EventLive:
				int eventId = 0;
				if(Int32.TryParse( linkName, out eventId )){
					// If the link's event is the current home event and is_event_initial is set,
					// its scenario loads; otherwise the event plays.
					if(MenuTop.NwData.event_id == (int)eventId && MenuTop.NwData.is_event_initial){
						MenuTop.LoadEventScenario(eventId);
					}else{
						MenuTop.PlayEvent(eventId);
					}
				}else{
					LHDebug.Log(string.Format("EventLive Parse failed : linkName = {0}", linkName));	
				}
				break;
			case MenuBanner.ActionType.ChangeSpecialLive:
				LiveSelect.SelectMusicType = Live.MusicType.Special;
				SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.LiveSelect);
				break;
			case MenuBanner.ActionType.VotePage:
				int voteId = -1;
				// A non-numeric linkName leaves the menu unchanged; a valid id is stored on
				// VoteController before the switch.
				if(Int32.TryParse( linkName, out voteId )){
					Vote.VoteController.VoteId = voteId;
					SingletonMonoBehaviour<Menu>.Instance.ChangeMenu(MenuType.Vote);
				}else{
					LHDebug.Log(string.Format("VoteId Parse failed : linkName = {0}", linkName));	
				}
				break;
		}
	}

	private void OnDestroy() {
		// Null entries are skipped; each image has its texture cleared before its GameObject is
		// destroyed.
		for(int i=0; i<bannerImage.Length; i++) {
			if (bannerImage[i] != null) {
				bannerImage[i].texture = null;
				Destroy(bannerImage[i].gameObject);
			}
		}
		ReleaseBannerTextures();
	}
	
	private void ReleaseBannerTextures() {
		// A copy of the keys is iterated because the dictionary cannot be modified while its Keys
		// are enumerated. Afterwards the field itself is set to null.
		List<int> keyList = new List<int>(bannerTextures.Keys);
		foreach(int key in keyList) {
			bannerTextures[key] = null;
			bannerTextures.Remove(key);
		}
		
		bannerTextures.Clear();
		bannerTextures = null;
	}
}
