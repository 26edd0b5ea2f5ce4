/*
 * Runs the vote screen. Init requests vote info for the static voteId, builds a VoteData for each
 * returned vote, and starts loading each vote's banners and ticket icon plus the rule data for the
 * vote set; these loads fill their targets asynchronously. Once LoaderManager stops loading,
 * CheckSuccessAssetLoaded decides between showing the vote whose AssetId equals voteId and
 * reporting a download error. base.Init is called on every path. Afterwards the arrows change
 * selectDataIdx, which triggers a fade and ChangeData. The rule window opens after the
 * in-animation until a vote set is recorded as shown.
 */
using VELBEVEX;
using VELBEVEX.Network;
using System.Collections.Generic;
using System;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Vote;



namespace Vote{
	public class VoteController : MenuObject {

		[SerializeField]
		private Button leftArrowButton;
		[SerializeField]
		private Button rightArrowButton;
		[SerializeField]
		private VoteObj voteObj;
		[SerializeField]
		private BaseRuleController rulePrefab;
		[SerializeField]
		private GameObject centerRes;
		[SerializeField]
		private Image blockImage;
		[SerializeField]
		private Button ruleButton;
		/// <summary>
		/// Filled in the order of the server's vote list; selectDataIdx and dataArrayLen index into
		/// it.
		/// </summary>
		private VoteData[] voteDataArray;
		private BaseRuleController rule;
		private RuleData ruleData;
		private int selectDataIdx;
		private int dataArrayLen;
		private int voteSetId = -1;

		/// <summary>
		/// Static so it can be set through VoteId before the screen is created. It serves both as
		/// the request parameter and as the AssetId of the vote shown first.
		/// </summary>
		private static int voteId = -1;
		public static int VoteId{
			set{ voteId = value; }
		}

		private void Start () {
			// The arrows only change the index. ChangeData hides an arrow when no vote lies in
			// that direction, which keeps the index inside the array.
			leftArrowButton.OnClickAsObservable().Subscribe(_ => { selectDataIdx--; }).AddTo(gameObject);
			rightArrowButton.OnClickAsObservable().Subscribe(_ => { selectDataIdx++; }).AddTo(gameObject);
			ruleButton.OnPointerClickAsObservable().Subscribe(_ => { OpenRule(); }).AddTo(gameObject);

			// 選択しているデータが変わったときに表示するデータを変更する
			this.ObserveEveryValueChanged(x => selectDataIdx)
			.Where(_ => {return this.IsInitEnd;})
			.Subscribe(idx => {
				// The index is watched every frame, and changes are ignored while IsInitEnd is
				// false; Init shows its first vote by calling ChangeData itself. This fade-out
				// pairs with the fade-in at the end of ChangeData.
				TransitionManager.Instance.FadeOut(0.2f,()=>{
					ChangeData(idx);
				});
			}).AddTo(gameObject);
		}

		public override void Init (Action finished) {

			inAnimeEndEvent = ()=>{
				if(UserDataLoader.SaveData.VoteShowDataList == null){
					UserDataLoader.SaveData.VoteShowDataList = new List<InitRuleShowData>();
					UserDataLoader.Save();
				}
				// The rule opens automatically only while no saved entry for this vote set has
				// isShow true. Opening it this way appends a new shown entry and saves it.
				InitRuleShowData showData = UserDataLoader.SaveData.VoteShowDataList.FirstOrDefault(_ => {return (_.selectId == voteSetId);});
				if(showData == null || !showData.isShow){
					InitRuleShowData addData = new InitRuleShowData();
					addData.Init();
					addData.selectId = voteSetId;
					addData.isShow = true;
					UserDataLoader.SaveData.VoteShowDataList.Add(addData);
					UserDataLoader.Save();
					OpenRule();
				}
			};

			NwCmdVoteInfo cmd = new NwCmdVoteInfo(voteId);
			cmd.SucceededEvent = data => {

				voteSetId = data.vote_set_id;

				voteDataArray = new VoteData[data.vote_list.Length];
				for(int i = 0; i < data.vote_list.Length; i++){
					var voteItemData = data.vote_list[i].vote_item_data;
					// The held count is recorded only for the first vote that uses a given item
					// id; later votes with the same item keep that value.
					if(!voteObj.HavePointDict.ContainsKey(voteItemData.item_id)){
						voteObj.HavePointDict.Add(voteItemData.item_id, voteItemData.possession_item_count);
					}
					voteDataArray[i] = CreateVoteData(data.vote_list[i]);
					// Starts asynchronous loads that write into voteDataArray[i] later; nothing
					// here waits for them.
					LoadAssetFromVoteData (voteDataArray[i]);
				}


				LoadAsset ();
				dataArrayLen = voteDataArray.Length;
			};
			NetworkManager.ExecCmd(cmd, err => {
				if(err == null) {
					// TakeWhile completes on the first frame in which LoaderManager is no longer
					// loading, and the completion handler then checks the loaded assets.
					this.UpdateAsObservable()
						.TakeWhile(_ => LoaderManager.IsLoading == true)
						.Subscribe(_ => {}, () => {
							if(CheckSuccessAssetLoaded()) {
								// Takes the position of the first vote whose AssetId equals
								// voteId; for example, voteId 12 with asset ids 10 and 12 gives
								// index 1.
								selectDataIdx = Array.IndexOf(voteDataArray, voteDataArray.First(a => { return a.AssetId == voteId; }));
								ChangeData(selectDataIdx);
								base.Init(finished);
							} else {
								// Errors are recorded in systemError or networkError, and
								// base.Init is still called so the finished callback runs.
								this.systemError = SystemErrorType.DownloadAsset;
								base.Init(finished);
							}
						});
				} else {
					this.networkError = err;
					base.Init(finished);
				}
			});

		}
			
		// Vote の情報から DataTable で指定されてるデータを構築
		private VoteData CreateVoteData(NwDataVoteInfo.OutParameter.Vote vote){
			VoteData data = new VoteData();
			data.OpenType = vote.open_type;
			data.StartTime = vote.start_time;
			data.EndTime = vote.end_time;
			data.MaxSelectNum = vote.select_unit_count;
			data.ItemId = vote.vote_item_data.item_id;
			data.AssetId = vote.asset_id;
			data.Dist = vote.about_description;
			// With no decided units both NG arrays are null and IsNgPopupShowArray is not set.
			// Otherwise the three arrays run in parallel, and index i describes the same decided
			// unit in each.
			if(vote.decided_unit_list == null){
				data.NgArray = null;
				data.NgReasonArray = null;
			}else{
				int len = vote.decided_unit_list.Length;
				string[] ngArray = new string[len];
				string[] reasonArray = new string[len];
				bool[] isPopupShowArray = new bool[len]; 
				for(int i = 0; i < len; i++){
					ngArray[i] = vote.decided_unit_list[i].unit_id_list;
					reasonArray[i] = vote.decided_unit_list[i].description;
					isPopupShowArray[i] = vote.decided_unit_list[i].is_show;
				}
				data.NgArray = ngArray;
				data.NgReasonArray = reasonArray;
				data.IsNgPopupShowArray = isPopupShowArray;
			}
			return data;		
		}

		// VoteData にアセットをセット
		private void LoadAssetFromVoteData(VoteData voteData){
			int assetId = voteData.AssetId;
			// アセットを読み込んだら、引数のVoteDataにアセットをセットする			
			string assetName = string.Format(GameMaster.GetData<AssetName>().VoteFormat, assetId); 
			LoaderManager.LoadData<VoteAssetDatas>(assetName,GameMaster.GetData<AssetName>().VoteAssetDataPath, (name_, asset) => {
				if(asset != null) {
					// A copy of the loaded asset is instantiated and its banners are stored. On a
					// null asset the banners stay null, which CheckSuccessAssetLoaded treats as
					// failure.
					VoteAssetDatas voteAssetDatas = (VoteAssetDatas)UnityEngine.Object.Instantiate(asset);
					voteData.BGTexA = voteAssetDatas.Banner1;
					voteData.BGTexB = voteAssetDatas.Banner2;
				}
			});
					
			int iconId = voteData.ItemId;
			Icon.IconBoard.LoadImage(Icon.IconType.Item, iconId, image => {
				voteData.TicketSprite = image.Sprite;
			});
		}

		// データ情報からアセットを読み込み、現在選ばれているデータに反映
		private void LoadAsset () {
			// Rule data is loaded once per vote set, not once per vote, and ruleData stays null if
			// the load fails.
			string assetName = string.Format(GameMaster.GetData<AssetName>().VoteRuleFormat, voteSetId );
			LoaderManager.LoadData<RuleData>(assetName, GameMaster.GetData<AssetName>().VoteRuleDataPath,(name_, asset) => {
				if(asset != null) {
					ruleData = asset;
				}
			});
		}

		private bool CheckSuccessAssetLoaded () {

			// VoteData のアセットが全て読み込まれているか
			for (int i = 0; i < voteDataArray.Length; i++) {
				VoteData data = voteDataArray[i];
				if (data.BGTexA == null || data.BGTexB == null) {
					return false;
				}

				if (data.TicketSprite == null) {
					return false;
				}
			}

			// ルールの情報が読み込まれているか
			if (ruleData == null) {
				return false;
			}


			return true;
		}

		// 選ばれたデータとして配列の場所を保持する（下の関数とペアです）
		private bool CheckArrayExistNext (int idx) {			
			// With three votes, index 2 has no next (3 >= 3) and index 0 has no previous, so those
			// arrows are hidden.
			return (idx + 1 >= dataArrayLen) ? false : true;

		}
		private bool CheckArrayExistPrev (int idx) {
			return (idx - 1 < 0) ? false : true;
		}

		// データが存在している場所だったら取り出して配列に格納
		private void ChangeData (int idx) {
			voteObj.SetVoteData(voteDataArray[idx]);

			leftArrowButton.gameObject.SetActive(CheckArrayExistPrev(idx));
			rightArrowButton.gameObject.SetActive(CheckArrayExistNext(idx));

			TransitionManager.Instance.FadeIn (0.2f, Color.black);
		}

		// ルールを説明するウィンドウを開く
		private void OpenRule () {

			// Reuses the rule window if one is already open; otherwise a new one is instantiated.
			rule = rule ?? Instantiate(rulePrefab);

			rule.transform.SetParent(centerRes.transform, false);
			rule.Create(ruleData, blockImage);

			// Polls every frame until the window reports IsClosed, then destroys it and clears the
			// field so the next call creates a fresh one.
			this.UpdateAsObservable()
			.Where(unit => rule.IsClosed)
			.Take(1)
			.Subscribe(unit => {
				Destroy(rule.gameObject);
				rule = null;
			})
			.AddTo(gameObject);

		}


	}

}

namespace Vote{
	
	/// <summary>
	/// Saved per vote set to remember whether its rule window has been shown automatically; Init
	/// resets it to id 0, not shown.
	/// </summary>
	public class InitRuleShowData{
		public int selectId;
		public bool isShow;
		public InitRuleShowData(){}
		public void Init(){
			this.selectId = 0;
			this.isShow = false;
		}
	}

	//投票の機能全般に使える変数を持つクラス
	public class VoteData {

		private int assetId;      // イベントとコラボ用
		private int itemId;      // イベントとコラボ用
		private int maxSelectNum;  // コラボのみ
		private int openType;    //１：ここでみる,2:Agendaからみる 
		/// <summary>
		/// ngArray, ngReasonArray and isNgPopupShowArray are parallel arrays of the same length
		/// whenever VoteController sets them.
		/// </summary>
		private string[] ngArray;    // コラボとテレビ用
		private string[] ngReasonArray;  // コラボとテレビ用
		private bool[] isNgPopupShowArray;
		private string dist;     // テレビとイベント用は offline, コラボは which_weekday
		private string startTime;
		private string endTime;
		/// <summary>
		/// The banners and ticket sprite are filled asynchronously by VoteController after the data
		/// is built, and they stay null until then.
		/// </summary>
		private Texture bgTexA;
		private Texture bgTexB;
		private Sprite ticketSprite;

		/// <summary>
		/// 一人が選択できるキャラの上限値を取得または設定します。
		/// </summary>
		public int MaxSelectNum {
			get { return maxSelectNum; }
			set { maxSelectNum = value; }
		}

		/// <summary>
		/// イベントタイプを取得または設定します。
		/// </summary>
		public int OpenType {
			get {return openType; }
			set {openType = value;} 
		}

		/// <summary>
		/// アセットIdを取得または設定します。
		/// </summary>
		public int AssetId {
			get { return assetId; }
			set { assetId = value; }
		}

		/// <summary>
		/// アイテムIdを取得または設定します。
		/// </summary>
		public int ItemId {
			get { return itemId; }
			set { itemId = value; }
		}

		/// <summary>
		/// ngエラーの配列を設定して格納します。
		/// </summary>
		public string[] NgArray {
			get { return ngArray; }
			set { ngArray = value; }
		}

		/// <summary>
		/// ngエラーの配列に対応するngReason（なぜngなのか）を配列にして格納ます。
		/// </summary>
		public string[] NgReasonArray {
			get { return ngReasonArray; }
			set { ngReasonArray = value; }
		}

		public bool[] IsNgPopupShowArray{
			get { return isNgPopupShowArray; }
			set { isNgPopupShowArray = value; }
		}

		/// <summary>
		/// 投票先の情報を取得または設定します。
		/// </summary>
		public string Dist {
			get { return dist; }
			set { dist = value; }
		}

		/// <summary>
		/// 投票開始時間を取得または設定します。
		/// </summary>
		public string StartTime {
			get { return startTime; }
			set { startTime = value; }
		}

		/// <summary>
		/// 投票終了時間を取得または設定します。
		/// </summary>
		public string EndTime {
			get { return endTime; }
			set { endTime = value; }
		}

		/// <summary>
		/// バナー1を取得または設定します。
		/// </summary>
		public Texture BGTexA {
			get { return bgTexA; }
			set { bgTexA = value; }
		}

		/// <summary>
		/// バナー2を取得または設定します。
		/// </summary>
		public Texture BGTexB {
			get { return bgTexB; }
			set { bgTexB = value; }
		}

		/// <summary>
		/// 投票のチケットを取得または設定します。
		/// </summary>
		public Sprite TicketSprite {
			get { return ticketSprite; }
			set { ticketSprite = value; }
		}
	}


}
