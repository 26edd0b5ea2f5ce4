/*
 * Shows another player's room from the static UserCode: Init runs the friend-room network command,
 * AllSetting fills profile text, relation buttons, the character board and the deck card data, and
 * OnLoadFinished waits frame by frame until the board and cards are loaded, or a network error is
 * stored, before building a read-only deck view. Clicks on the relation buttons go through the
 * onVariableButton and onSubVariableButton delegates, which SetButtons reassigns for each
 * relation. Confirm popups lead to greeting, request or approval commands, and each of these
 * reloads the room through Refresh when it succeeds. UserCode and IconTex are cleared on destroy
 * unless the goods-room button was used.
 */
using System;
using VELBEVEX;
using VELBEVEX.Network;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Balloon;

public class FriendRoomController : MenuObject {

	/// <summary>
	/// Code of the user whose room is shown; it is set from outside and read here for the room,
	/// greeting, request and approval commands and for the goods room.
	/// </summary>
	public static string UserCode {
		private get;
		set;
	}

	/// <summary>
	/// Icon passed to the confirm and result popups; like UserCode it is cleared in OnDestroy
	/// unless isRemain is set.
	/// </summary>
	public static Texture2D IconTex {
		private get;
		set;
	}

	// ** Image & Button
    [SerializeField]
    private RawImage charaBoardImage;
    [SerializeField]
    private Text userName;
    [SerializeField]
    private Text userLevel;
    [SerializeField]
    private Text userCommet;
    [SerializeField]
    private Image friendShowImage;
    [SerializeField]
    private Button roomButton;
    [SerializeField]
    private Button variableButton;
    [SerializeField]
    private Image variableButtonText;
	[SerializeField]
	private Button subVariableButton;
	[SerializeField]
	private Image subVariableButtonText;
    [SerializeField]
    private Image requestingImage;
    /// <summary>
    /// Indexed by the ButtonType value through GetHashCode, so element order must match the enum,
    /// Greet at 0 through Reject at 4.
    /// </summary>
    [SerializeField]
    private Sprite[] buttonSprites;
    private enum ButtonType {
        Greet,
        Request,
        NowRequesting,
        Approval,
        Reject
    }

    // ** Deck *******
    [SerializeField]
    private GameObject deckRes;
    /// <summary>
    /// Created from deckPrefs on the first successful load and reused on every later refresh.
    /// </summary>
    private DeckSettingController deck;

	[SerializeField]
	private DeckCardGenreController genreController;
	[SerializeField]
	private NumberSpriteController deckAp;

    // ** asset *******
    [SerializeField]
    private DeckSettingController deckPrefs;
    [SerializeField]
    private FriendStatusPopup statusPrefs;
	[SerializeField]
	private Sprite userStatusTitle;

	[SerializeField]
	private Material grayMat;
	/// <summary>
	/// Alpha used together with grayMat on friendShowImage whenever the relation is not Friend.
	/// </summary>
	[SerializeField]
	private float grayAlpha = 0.35f;

    [SerializeField]
    private FriendCommonPopup commonPopupPrefs;
	[SerializeField]
	private FriendGreetingComplete greetingCompPop;
	[SerializeField]
	private OnceBalloon onceBalloon;
	[SerializeField]
	private BalloonData balloonData;

	private Texture2D charaTexture;

	// ** local data
	private DeckOverAllData deckData;
	private CardOverAllData[] cards; 

    /// <summary>
    /// Set by the first OnLoadFinished that has a finished callback, which is the Init path; until
    /// then network errors are stored instead of retried.
    /// </summary>
    private bool isInitEnd;
	/// <summary>
	/// Goes true when the board texture callback returns, whether or not an asset came back, so
	/// OnLoadFinished does not wait forever on a missing image.
	/// </summary>
	private bool isLoadedBoard;
    private bool isLoadedCards;

	/// <summary>
	/// Set only when leaving for the goods room, so OnDestroy keeps UserCode and IconTex for the
	/// next screen.
	/// </summary>
	private bool isRemain;

	private NwDataFriendRoom.OutParameter nwFriendData;
	/// <summary>
	/// Values mirror the server status_code; SetUI compares them through GetHashCode and SetButtons
	/// casts the raw code, so an unknown code falls to the default case.
	/// </summary>
	private enum RelationType {
        Friend = 1,        // 友人
        Requesting = 2,    // 申請中
        Approval = 3,      // 承認
        Other = 4          // その他
    }

    private Action onVariableButton;
    private Action onSubVariableButton;
    
    void Start(){
        // The first room_info entry is handed to FriendGoodsRoom before the menu changes, and
        // isRemain is set first so this screen's statics survive its destruction.
        roomButton.OnClickAsObservable().Subscribe(_ => {
			isRemain = true;

			FriendGoodsRoom.UserCode = UserCode;
			var roomInfo = nwFriendData.room_info[ 0 ];
			FriendGoodsRoom.SetGoodsIds( roomInfo );

            Menu.Instance.ChangeMenu(MenuType.FriendGoodsRoom);
        }).AddTo(gameObject);

		// What the button does lives in onVariableButton, which SetButtons swaps per relation, so
		// this subscription is made only once.
		variableButton.OnClickAsObservable().Subscribe(_ => {
            if (onVariableButton != null) {
                onVariableButton();
            }
        }).AddTo(gameObject);

        subVariableButton.OnClickAsObservable ().Subscribe (_ => {
            if (onSubVariableButton != null) {
                onSubVariableButton();
            }
        }).AddTo(gameObject);
    }
    
    /// <summary>初期化</summary>
    public override void Init(Action finished) {
        // Order matters: the response must arrive and AllSetting run before OnLoadFinished starts
        // polling, and base.Init runs only after the deck is built or an error is stored.
        NwFriendRoomExe(() => {
            OnLoadFinished(()=>{
                FriendSearchController.CloseListWindow();
                base.Init(finished);
            });
        });
    }

    /// <summary>リフレッシュ</summary>
    private void Refresh(){
        NwFriendRoomExe(()=>{
            OnLoadFinished();
        });
    }

    /// <summary>通信サンプル</summary>
    private void NwFriendRoomExe(Action onNwFriendRoomFinished){
		// The success callback only stores the response; AllSetting runs in the completion handler
		// below once err is null.
		var nw = new NwCmdFriendRoom( UserCode );
		nw.SucceededEvent = (data) => {
			this.nwFriendData = data;
        };

        NetworkManager.ExecCmd<NwCmdFriendRoom>( nw, (err) => {
            if(err != null) {
                // During the first load the error is kept in networkError so OnLoadFinished stops
                // waiting and Init can finish; later the error handler reruns the whole command
                // and returns, so onNwFriendRoomFinished runs only after the retry completes.
                if(isInitEnd == false ) {
                    this.networkError = err;
                } else {
                    NwErrorProcess.Analyze(err, () => {
                        NwFriendRoomExe(onNwFriendRoomFinished);
                    });
                    return;
                }
            } 
			else {
				AllSetting();
            }
            onNwFriendRoomFinished();
        });
    }

    private void OnLoadFinished(Action finished = null) {
        // Takes the first frame on which an error exists, or board and cards are flagged loaded
        // and LoaderManager reports nothing loading.
        this.UpdateAsObservable()
            .Where(_ =>
                networkError != null || ( isLoadedBoard && isLoadedCards && LoaderManager.IsLoading == false))
            .Take(1)
            .Subscribe(_ =>
            {
                // On a network error the card check and deck build are skipped, but finished still
                // runs.
                if (networkError == null) {
                    if( this.systemError != SystemErrorType.DownloadAsset ) {
                        // Flags a download error on the first non-null card whose CardA resource
                        // is empty; null slots, such as a bottoms slot cleared for a one-piece
                        // top, are skipped.
                        for(int i = 0; i < cards.Length; i ++ ) {
                            if( cards[ i ] != null && cards[ i ].Resource.IsEmpty( Card.CardDataType.CardA ) ) {
								Debug.Log( cards[ i ].Values.CardId );
                                this.systemError = SystemErrorType.DownloadAsset;
                                break;
                            }
                        }
                    }

                    // The deck view is reused across refreshes; it is parented without keeping its
                    // world position and then its scale is reset.
                    deck = deck ?? Instantiate(deckPrefs);
                    deck.transform.SetParent(deckRes.transform, false);
                    deck.transform.localScale = Vector3.one;
                    deck.SetDeckCards(deckData, cards);
                    deck.SetActiveDeckCards(cards[PartsType.Tops.GetHashCode()], true);

                    // 見るだけで、操作はさせない
                    foreach(var card in deck.DeckCards) {
                        card.CheckOpenDetail = (cardId, pileIndex) => false;
                    }
                }

                if (finished != null) {
                    if (!isInitEnd) {
                        isInitEnd = true;
                    }
                    finished();
				}
            }).AddTo(gameObject);
    }

	/// <summary>取得したデータから各種設定</summary>
	private void AllSetting(){
        // SetDeckCards fills cards before genreController reads them, so this call order must
        // stay.
        SetUI();
        SetOshimenBoard();
        SetDeckCards(nwFriendData.deck_card_list);
		if( genreController != null && deckData != null ) {
			// ジャンルアイコンのセット
			genreController.Set( cards );
		}
    }
    
    /// <summary>ユーザーデータセット</summary>
    private void SetUI() {
        userName.text = nwFriendData.user_name;
        userLevel.text = nwFriendData.user_level.ToString();
        userCommet.text = nwFriendData.user_comment;
        deckAp.SetSprite(nwFriendData.deck_ap, false);
		// Only Friend (1) shows the image in full colour; statuses 2 to 4 and unknown codes get
		// grayMat at grayAlpha.
		if(nwFriendData.status_code == RelationType.Friend.GetHashCode()){
			friendShowImage.material = null;
			friendShowImage.color = Color.white;
		}else{
			friendShowImage.material = grayMat;
			friendShowImage.color = new Color(1f,1f,1f, grayAlpha);
		}

        SetButtons((RelationType)nwFriendData.status_code, nwFriendData.is_greeting);
    }

    /// <summary>推しメンボード</summary>
    private void SetOshimenBoard() {
		// With no illustration card id the board loads the default home image for oshimen_id
		// through the format string; otherwise the card's HomeTexture is used. In both branches a
		// missing asset sets DownloadAsset.
		if(string.IsNullOrEmpty( nwFriendData.illust_card_id ) == true ) {
			int charaId = nwFriendData.oshimen_id;
			var assetName = string.Format( GameMaster.GetData<AssetName>().HomeDefaultCharaFileFormat, charaId );
			LoaderManager.LoadData<Texture2D>( assetName, (string name, Texture2D asset ) => {
				if( asset != null ) {
					this.charaTexture = asset;
					SetCharaTexture();
				}
				else {
					this.systemError = SystemErrorType.DownloadAsset;
				}
				isLoadedBoard = true;
			});
		}
		else {
			var cardId = nwFriendData.illust_card_id;
			SingletonClass<CardDataManager>.Instance.GetHomeData( cardId, ( name, asset ) => {
				if( asset != null ) {
					this.charaTexture = asset.HomeTexture;
					SetCharaTexture();
				}
				else {
					this.systemError = SystemErrorType.DownloadAsset;
				}
				isLoadedBoard = true;
			} );
		}
    }

	private void SetCharaTexture(){
		charaBoardImage.texture = charaTexture;
		charaBoardImage.SetNativeSize();
		var rt = charaBoardImage.GetComponent<RectTransform>();
		var size = rt.sizeDelta;
		// After SetNativeSize the width is halved and the height kept, e.g. a 1024x1024 texture
		// gives a 512x1024 rect.
		size.x = size.x * 0.5f;
		rt.sizeDelta = size;
	}

    /// <summary>カードセット</summary>
    private void SetDeckCards(NwDataFriendRoom.OutParameter.DeckCard[] deckCards) {

        // デッキデータ
        deckData = deckData ?? new DeckOverAllData();
        // A null or empty bottoms entry is stored as an empty bottoms id in the base deck; the
        // accessory, tops and shoes entries are passed as given.
        if (deckCards[PartsType.Bottoms.GetHashCode()] == null || string.IsNullOrEmpty(deckCards[PartsType.Bottoms.GetHashCode()].card_id)){
            deckData.BaseDeckData.Set(
                deckCards[PartsType.Accessory.GetHashCode()].card_id,
                deckCards[PartsType.Tops.GetHashCode()].card_id,
                string.Empty,
                deckCards[PartsType.Shoes.GetHashCode()].card_id
            );
        } else {
            deckData.BaseDeckData.Set(
                deckCards[PartsType.Accessory.GetHashCode()].card_id,
                deckCards[PartsType.Tops.GetHashCode()].card_id,
                deckCards[PartsType.Bottoms.GetHashCode()].card_id,
				deckCards[PartsType.Shoes.GetHashCode()].card_id
            );
        }
        
		// カードデータ
        cards = cards ?? new CardOverAllData[deckCards.Length];
		// cards is allocated once at the response's length and its entries are reused. At the
		// bottoms index, if the tops entry already in cards has the one-piece category, the
		// bottoms slot is set to null so no bottoms card is loaded.
		for( int i = 0; i < deckCards.Length; i++ ) {
			if(i == PartsType.Bottoms.GetHashCode() && // ボトム
				cards[ PartsType.Tops.GetHashCode() ] != null && // トップスカードIDがセットされている
				cards[ PartsType.Tops.GetHashCode() ].Values.Category == CategoryType.TopsBottoms.GetHashCode() // トップスが上下一体型である
			){
                cards[i] = null;
			} else {
                cards[i] = cards[i] ?? new CardOverAllData();
				cards[i].SetValueData( deckCards[i] );
                SingletonClass<CardDataManager>.Instance.LoadBaseData(cards[i]);
			}
		}

        // Set as soon as LoadBaseData has been requested; OnLoadFinished also waits for
        // LoaderManager.IsLoading to be false.
        isLoadedCards = true;
    }

	/// <summary>ボタンセット</summary>
    private void SetButtons(RelationType relationType, bool isGreeting) {
        // Each call first restores the default layout, main button shown and sub button and
        // requesting image hidden, and the chosen case then changes only what it needs.
        variableButton.gameObject.SetActive(true);
        subVariableButton.gameObject.SetActive(false);
        requestingImage.gameObject.SetActive(false);

        switch( relationType ) {
            case RelationType.Friend:
                SetFriend(isGreeting);
                break;
            case RelationType.Requesting:
                SetRequesting();
                break;
            case RelationType.Approval:
                SetApproval();
                break;
            case RelationType.Other:
                SetOther();
                break;
            default:
                SetOther();
                break;
        }

        // Resizes both label images to the sprites the case just chose.
        variableButtonText.SetNativeSize ();
		subVariableButtonText.SetNativeSize ();
    }

    /// <summary>フレンド</summary>
    private void SetFriend(bool isGreeting) {
        variableButtonText.sprite = buttonSprites[ButtonType.Greet.GetHashCode()];
        // Once greeted the button is disabled and onVariableButton is not reassigned.
        variableButton.interactable = (isGreeting == false); // 挨拶済みなら押せない
        if (isGreeting == false) {
            onVariableButton = () => {
                OnFriendGreetExe();
            };
        }
    }

    /// <summary>申請中</summary>
    private void SetRequesting() {
		// While a request is pending the main button is hidden and only the requesting image is
		// shown.
		variableButton.gameObject.SetActive(false);
		requestingImage.gameObject.SetActive(true);
        requestingImage.sprite = buttonSprites [ButtonType.NowRequesting.GetHashCode ()];
		requestingImage.SetNativeSize ();
    }

    /// <summary>要承認</summary>
    private void SetApproval() {
        variableButtonText.sprite = buttonSprites[ButtonType.Approval.GetHashCode()];
        subVariableButtonText.sprite = buttonSprites[ButtonType.Reject.GetHashCode()];

        subVariableButton.gameObject.SetActive(true);
        variableButton.interactable = true;
        // Accept and reject both go through a confirm popup whose cancel callback does nothing.
        onVariableButton = () => { OpenConfirmPopup(FriendCommonPopup.FriendActionType.Accept, () => OnFriendApprovalExe(true), () => { }); };
        onSubVariableButton = () => { OpenConfirmPopup( FriendCommonPopup.FriendActionType.Deny, () => OnFriendApprovalExe(false), () => { }); };
    }

    /// <summary>その他</summary>
    private void SetOther() {
        variableButtonText.sprite = buttonSprites[ButtonType.Request.GetHashCode()];
        variableButton.interactable = true;
		onVariableButton = () => { OpenConfirmPopup(FriendCommonPopup.FriendActionType.Request, delegate { OnFriendRequestExe(); }, delegate { } ); };
    }

	/// <summary>確認ポップアップ</summary>
	private void OpenConfirmPopup(FriendCommonPopup.FriendActionType actionType, System.Action completeEvent, System.Action cancelEvent){
		FriendCommonPopup friendCommonPop = Instantiate(commonPopupPrefs);
		// The popup shows the target's icon, name, level and get_fan_club_point taken from the
		// last room response.
		friendCommonPop.InitConfirm(IconTex, nwFriendData.user_name, nwFriendData.user_level, nwFriendData.get_fan_club_point, actionType);
		var popup = PopupWindowManager.OpenCustom(friendCommonPop.gameObject);
        friendCommonPop.SetButton(popup, true, actionType, 
            () => {
                // remain_count limits greetings only, so accept, deny and request always go
                // through. Any other action is blocked at zero and the limit message is shown.
                if (actionType == FriendCommonPopup.FriendActionType.Accept ||
                    actionType == FriendCommonPopup.FriendActionType.Deny ||
                    actionType == FriendCommonPopup.FriendActionType.Request ||
                    nwFriendData.remain_count > 0) {
                    completeEvent();
                } else {
                    var msgFormat = TextManager.Get(TextType.FriendException.LimitGreetCount);
                    var msg = string.Format(msgFormat);
                    PopupWindowManager.Open(msg, () => { });
                }
            }, 
			cancelEvent
		);
	}

	/// <summary>挨拶のExe</summary>
	private void OnFriendGreetExe(){
		// On success the returned user data replaces the local user's, and a balloon parented to
		// the greet button shows the fan points, e.g. "FP +10" for get_fan_club_point 10, before
		// Refresh reloads the room.
		var nw = new NwCmdFriendGreeting( UserCode );
		NetworkManager.ExecCmd<NwCmdFriendGreeting>( nw, ( err ) => {
			if( err == null ) {
				SingletonClass<GameData>.Instance.UserData.Set(nw.Data.OutParam.user_data);

				var popup = Instantiate( onceBalloon );
				popup.transform.SetParent( variableButton.transform, false );

				BalloonData balloon = Instantiate( balloonData );
				balloon.ShowText = string.Format( "FP +{0}", nw.Data.OutParam.get_fan_club_point );
				popup.Set( balloon );
				popup.Show();

				Refresh();
			} else {
				NwErrorProcess.Analyze( err );
			}
		} );
	}

    /// <summary>フレンド申請のExe</summary>
    private void OnFriendRequestExe() {
		var nw = new NwCmdFriendRequest( UserCode );
		NetworkManager.ExecCmd<NwCmdFriendRequest>( nw, ( err ) => {
			if( err == null ) {
				int statusCode = nw.Data.OutParam.status_code;
				// The status popup comes first; its callback opens the result popup, whose confirm
				// marks the user as requested in FriendRecommendController and reloads the room.
				FriendPopup.PopupRequestStatus( statusCode, nwFriendData.user_name,() => {
                    FriendCommonPopup friendCommonPop = Instantiate(commonPopupPrefs);
                    friendCommonPop.InitResult( IconTex, nwFriendData.user_name, nwFriendData.user_level, FriendCommonPopup.FriendActionType.Request );
                    var popup = PopupWindowManager.OpenCustom( friendCommonPop.gameObject );
                    friendCommonPop.SetButton( popup, false, FriendCommonPopup.FriendActionType.Request, () => {
						FriendRecommendController.ChangeRequest( UserCode, true );

						// 強引だがとりあえず更新
						Refresh();
                    }, null );

                } );
			} else {
				NwErrorProcess.Analyze( err );
			}
		} );
    }

    /// <summary>フレンド申請の承認、拒否</summary>
    private void OnFriendApprovalExe( bool isApproval ) {
		// Accept when approving and Deny when rejecting; this value sets the result popup's
		// content through InitResult.
		FriendCommonPopup.FriendActionType actionType = isApproval == true ?
			FriendCommonPopup.FriendActionType.Accept : FriendCommonPopup.FriendActionType.Deny;

		var nw = new NwCmdFriendApproval( UserCode, isApproval );
		NetworkManager.ExecCmd<NwCmdFriendApproval>( nw, ( err ) => {
			if( err == null ) {
				FriendPopup.PopupApprovalStatus( nw.Data.OutParam.status_code, nwFriendData.user_name, () => {
                    FriendCommonPopup friendCommonPop = Instantiate(commonPopupPrefs);
					friendCommonPop.InitResult(IconTex, nwFriendData.user_name, nwFriendData.user_level, actionType);
                    var popup = PopupWindowManager.OpenCustom(friendCommonPop.gameObject);
					friendCommonPop.SetButton(popup, false, FriendCommonPopup.FriendActionType.Request , () => {
						Refresh();
					}, null );

				}, null );

			} else {
				NwErrorProcess.Analyze( err );
			}
		} );
    }

	void OnDestroy(){
		// Skipped when leaving for the goods room, so the room code and icon stay set for the
		// return.
		if( isRemain == false ) {
			UserCode = string.Empty;
			IconTex = null;
		}
	}
}
