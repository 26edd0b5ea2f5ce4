/*
 * Builds and runs a deck selection screen. Init narrows the 3D camera to a side viewport, creates
 * or re-initialises a single character model, and creates one deck panel per entry in
 * DeckDataManager. After the in-animation hook runs, it places and shows the character and wires
 * the arrow buttons and flicks. These step the shared SelectIdx around the deck list with
 * wraparound and ask the costume controller to switch costumes. IsMoving blocks further steps
 * until every panel stops moving. Subclasses supply BonusDetailShow and OnRecommendButton;
 * OnDisable destroys the panels and OnDestroy releases the character.
 */
using System.Collections.Generic;
using VELBEVEX.Network;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using UniLinq;
using System;

/// <summary>
/// Guarantees a DeckCostumeController on this GameObject, so the GetComponent fallback in Awake has
/// something to find.
/// </summary>
[RequireComponent(typeof(DeckCostumeController))]
public abstract class BaseDeckController : MenuObject
{

    /// <summary> デッキリスト. </summary>
    private List<DeckSettingController> deckSettingList = new List<DeckSettingController>();
    /// <summary>
    /// Written once inside InitSet, copied from IsReady on the first frame where it is false and
    /// costume init has finished; nothing in this class reads it.
    /// </summary>
    protected bool IsComplete;

    /// <summary> 全数揃ったかどうか. </summary>
    protected bool IsAllCompleted;

    /// <summary> デッキのデフォルトの親. </summary>
    [SerializeField] private GameObject deckParent;
    /// <summary> デッキ元. </summary>
    [SerializeField] private DeckSettingController baseDeck;

    /// <summary>タイトル表示用の数字</summary>
    [SerializeField] private NumberSpriteController titleDeckNum;

    /// <summary> 衣装変更コントローラー. </summary>
    [SerializeField] protected DeckCostumeController costumeController;

    /// <summary> キャラビルボードを貼るゲームオブジェクト. </summary>
    [SerializeField] private UnitTrans unitTrans;

    /// <summary> ライト. </summary>
    [SerializeField] private Transform lightTransform;

    /// <summary> キャラクターの元となるオブジェクト. </summary>
    [SerializeField] private CharaModel baseModel;

    /// <summary> キャラクター. </summary>
    private CharaModel character;

    /// <summary> 本命デッキの時に出るラベルの本体. </summary>
    [SerializeField] private GameObject mainDeckLabel;

    /// <summary> デッキ情報のポップアップを開くボタン. </summary>
    [SerializeField] private Button detailButton;

    /// <summary> デッキを左に送るボタン. </summary>
    [SerializeField] private Button leftChangeBtn;

    /// <summary> デッキを右に送るボタン. </summary>
    [SerializeField] private Button rightChangeBtn;

    /// <summary> デッキ選択が完了したボタン. </summary>
    [SerializeField] private Button decisionButton;

    /// <summary> フリック用のオブジェクトのコントローラー. </summary>
    [SerializeField] private FlickController flickController;

    /// <summary> ボーナスフリック用のオブジェクトのコントローラー. </summary>
    [SerializeField] private FlickController bonusflickController;

    /// <summary> 表示画角用カメラ. </summary>
    [SerializeField] private Camera viewCamera;
    /// <summary> 表示画角ボタン. </summary>
    [SerializeField] private Button viewButton;
    /// <summary> 表示画角時のキャラクター回転用ボタン. </summary>
    [SerializeField] private Button leftViewButton;
    /// <summary> 表示画角時のキャラクター回転用ボタン. </summary>
    [SerializeField] private Button rightViewButton;
    /// <summary> 表示画角時の背景. </summary>
    [SerializeField] private Image viewBackGround;
    /// <summary> 表示ボタンの画像. </summary>
    [SerializeField] private Sprite viewingSprite;
    /// <summary> 未表示ボタンの画像. </summary>
    [SerializeField] private Sprite notViewingSprite;

    /// <summary> キャラクターのオフセット距離. </summary>
    [SerializeField] private Vector3 characterOffsetPos;
    /// <summary> 3DカメラのPositionのデフォルト値を保存する用. </summary>
    protected Vector3 cameraPosOnDefault;
    /// <summary> デッキ選択では動かないのでここをプロパティ化しておく. </summary>
    [SerializeField] private Vector3 cameraPosOnDeck = new Vector3(0.0f, 1f, -6.6f);

    /// <summary> デッキ選択が可能なときだけポジション変更を起こすための変数. </summary>
    protected bool canMove = true;

    /// <summary> デッキ画面描写用のビューポート. </summary>
    [SerializeField] private Rect viewPort = new Rect(0.0f, 0.0f, 0.5f, 1f);
    /// <summary> デフォルトのビューポート. </summary>
    protected Rect defaultViewPort = new Rect(0.0f, 0.0f, 1.0f, 1f);
    /// <summary> デフォルトの視野角. </summary>
    protected float defaultFieldOfView = 60f;
    /// <summary> デッキ画面描写用の視野角. </summary>
    protected float fieldOfView = 46f;

    /// <summary>画角ごとに微妙に場所がかわるため、それを調整する用のGroup</summary>
    [SerializeField] private CanvasGroup canvasGroup;

    /// <summary>ボーナス表示画面のCanvasGroup</summary>
    [SerializeField] private CanvasGroup bonusCanvas;
    /// <summary>推奨ページ表示をするボタン</summary>
    [SerializeField] private Button recommendButton;

    /// <summary>ボーナス詳細一覧で使う通信で受け取るデータ</summary>
    private NwDataCardDeckDetail.OutParameter nwData;

    /// <summary>スキルを受け渡すタイプの時に使うマスターID</summary>
    protected int masterId;

    /// <summary>
    /// Together with offsetForAspect, scales CharacterOffsetPos.x by (rateForAspect *
    /// AspectDiffRate + offsetForAspect). With these defaults, an AspectDiffRate of 1 gives a
    /// factor of -0.6 + 1.6 = 1.0 and an AspectDiffRate of 0 gives 1.6.
    /// </summary>
    [SerializeField] private float rateForAspect = -0.6f;
    [SerializeField] private float offsetForAspect = 1.6f;

    public bool IsReady
    {
        get
        {
            // Needs at least one panel, exactly one panel per DeckDatas entry, every panel
            // finished setting, and a loaded character. If DeckDatas is empty this stays false, so
            // the costume init in InitSet never fires.
            return DeckList.Count != 0
                   && DeckList.Count == SingletonClass<DeckDataManager>.Instance.DeckDatas.Count
                   && DeckList.Where(x => !x.IsSettingComplete).Count() == 0
                   && Character != null
                   && Character.IsLoadingFinished;
        }
    }
    public bool IsMoving { get; set; }
    protected UnitTrans UnitTrans { get { return unitTrans; } }
    protected CharaModel Character { get { return character; } private set { character = value; } }
    protected Button DecisionButton { get { return decisionButton; } }
    protected Button ViewButton { get { return viewButton; } }
    protected List<DeckSettingController> DeckList { get { return deckSettingList; } }
    /// <summary>
    /// True if any panel failed to load its data; false for an empty list.
    /// </summary>
    protected bool IsFailedLoadDeck { get { return DeckList.Where(deck => !deck.IsSucceedLoadedAllData).Count() > 0; } }

    /// <summary>選択中の本命デッキのみ取得できるプロパティ</summary>
    public DeckOverAllData SelectDeckData
    {
        get
        {
            // Indexes the panel list by the shared SelectIdx. It is valid only after CreateDeck
            // has filled DeckList and while SelectIdx is within 0..Count-1; otherwise List throws
            // ArgumentOutOfRangeException.
            return DeckList[SingletonClass<DeckDataManager>.Instance.SelectIdx].DeckData;
        }
    }

    protected Vector3 CharacterOffsetPos { get { return characterOffsetPos; } }
    protected Vector3 CameraPosOnDeck { get { return cameraPosOnDeck; } }
    protected Rect ViewPort { get { return viewPort; } }
    protected Camera Camera3d
    {
        get
        {
            // Yields null while no MenuCameraManager instance exists; only SetCameraDefault checks
            // for that, while InitSet and the in-animation handler use the camera directly.
            if (SingletonMonoBehaviour<MenuCameraManager>.Instance != null)
            {
                return SingletonMonoBehaviour<MenuCameraManager>.Instance.GetCamera(CameraType.Camera3D);
            }
            return null;
        }
    }
    protected GameObject BonusCanvas { get { return bonusCanvas.gameObject; } }

    protected override void Awake()
    {
        base.Awake();
        // Keeps a controller assigned in the inspector and otherwise fetches the component
        // guaranteed by RequireComponent.
        costumeController = costumeController ?? GetComponent<DeckCostumeController>();
    }

    protected virtual void OnEnable()
    {
        // When prevEndEvent is invoked, installs a per-frame watcher tied to this GameObject's
        // lifetime. On each frame where the current menu is none of the three deck screens, it
        // restores the default camera and hides every panel and the character.
        prevEndEvent = () =>
        {
            this.UpdateAsObservable().Where(_ => Menu.CurMenuType != MenuType.SelectDeck && Menu.CurMenuType != MenuType.CardDeck && Menu.CurMenuType != MenuType.DressDeckEdit)
                       .Subscribe(_ => 
                       {
                           SetCameraDefault();
                           foreach (DeckSettingController deck in DeckList)
                           {
                               deck.gameObject.SetActive(false);
                           }
                           if (Character != null)
                           {
                               Character.Hide();
                           }
                       }
                       ).AddTo(gameObject);
        };
    }

    protected virtual void OnDisable()
    {
        // Destroying the panels and clearing the list lets the next Init start from zero, so
        // IsReady's count check can match DeckDatas again.
        for (int i = 0; i < deckSettingList.Count; i++)
        {
            Destroy(deckSettingList[i].gameObject);
        }
        deckSettingList.Clear();

        if(Character != null)
        {
            Character.Hide();
        }

        gameObject.transform.position = Vector3.zero;

       
        // The camera is left in deck layout when the next menu is another deck screen, so moving
        // between SelectDeck, CardDeck and DressDeckEdit keeps the narrowed viewport.
        if (Menu.SelectMenu != MenuType.CardDeck && Menu.SelectMenu != MenuType.SelectDeck && Menu.SelectMenu != MenuType.DressDeckEdit)
        {
            SetCameraDefault();
        }
    }

    protected virtual void OnDestroy()
    {
        DestroyCharacter();
    }

    #region メソッド

    protected void Init()
    {
        // Both canvases start transparent and the character hidden until the in-animation handler
        // shows them.
        canvasGroup.alpha = 0f;
        bonusCanvas.alpha = 0f;
        if (Character != null)
        {
            Character.Hide();
        }

        // Runs later, whenever inAnimeEndEvent is invoked. It places the unit relative to the
        // camera, shows the character, subscribes the click and flick handlers, then sets
        // IsAllCompleted.
        inAnimeEndEvent = () =>
        {
            Vector3 cameraPos = Camera3d.transform.position;
            Vector3 unitPos = UnitTrans.transform.position;
            // 画角まわりの都合でキャラクターをずらすために値を変更
            var diff = CharacterOffsetPos.x * (rateForAspect * ScreenManager.AspectDiffRate + offsetForAspect);
            // X follows the camera plus the aspect-scaled offset, Y is the camera height plus
            // offset Y, and Z adds offset Z to the unit's current Z.
            UnitTrans.transform.position = new Vector3(cameraPos.x + diff, cameraPos.y + CharacterOffsetPos.y, unitPos.z + CharacterOffsetPos.z);

            CharacterShow();
            OnClickEvents();
            IsAllCompleted = true;
        };
        InitSet();
    }

    protected void SetCameraDefault()
    {
        if (Camera3d != null)
        {
            Camera3d.transform.position = cameraPosOnDefault;
            Camera3d.rect = defaultViewPort;
            Camera3d.fieldOfView = defaultFieldOfView;
        }
    }

    /// <summary>カメラの初期値をセットすることが目的.</summary>
    private void InitSet()
    {
        // The default camera position must be captured before anything moves it, because
        // SetCameraDefault restores exactly this value. The deck position keeps the camera's X but
        // takes the serialized Y and Z.
        cameraPosOnDefault = Camera3d.transform.position;
        cameraPosOnDeck = new Vector3(Camera3d.transform.position.x, cameraPosOnDeck.y, cameraPosOnDeck.z);
        Camera3d.rect = viewPort;
        Camera3d.fieldOfView = fieldOfView;
        CreateUnit();
        costumeController.Character = Character;

        CreateDeck();
        // True when switching between SelectDeck and CardDeck, or between SelectDeck and
        // DressDeckEdit, in either direction. The first unbracketed pair still groups correctly
        // because && binds tighter than ||.
        bool isSelectCardDeck = Menu.CurMenuType == MenuType.SelectDeck && Menu.SelectMenu == MenuType.CardDeck
                                || (Menu.CurMenuType == MenuType.CardDeck && Menu.SelectMenu == MenuType.SelectDeck)
                                || (Menu.CurMenuType == MenuType.SelectDeck && Menu.SelectMenu == MenuType.DressDeckEdit)
                                || (Menu.CurMenuType == MenuType.DressDeckEdit && Menu.SelectMenu == MenuType.SelectDeck);

        // Outside CardTable and those switches, selection resets to the main deck; MainDeckId is
        // 1-based, so MainDeckId 3 selects index 2. Otherwise the previous SelectIdx is kept.
        SingletonClass<DeckDataManager>.Instance.SelectIdx = (Menu.CurMenuType != MenuType.CardTable && !isSelectCardDeck) ? SingletonClass<DeckDataManager>.Instance.MainDeckId - 1 : SingletonClass<DeckDataManager>.Instance.SelectIdx;

        if (SingletonClass<DeckDataManager>.Instance.MainDeckId - 1 == SingletonClass<DeckDataManager>.Instance.SelectIdx)
        {
            mainDeckLabel.SetActive(true);
        }
        else
        {
            mainDeckLabel.SetActive(false);
        }

        // ObserveEveryValueChanged emits the current index first and then every change, so the
        // 1-based title number and the main deck label track SelectIdx until the object is
        // disabled.
        this.ObserveEveryValueChanged(_ => SingletonClass<DeckDataManager>.Instance.SelectIdx)
            .TakeUntilDisable(this.gameObject)
            .Subscribe(id =>
            {
                if (titleDeckNum != null)
                {
                    titleDeckNum.SetSprite(id + 1);
                }
                if (mainDeckLabel != null)
                {
                    if (SingletonClass<DeckDataManager>.Instance.MainDeckId == id + 1)
                    {
                        mainDeckLabel.SetActive(true);
                    }
                    else
                    {
                        mainDeckLabel.SetActive(false);
                    }
                }
            }).AddTo(this.gameObject);

        recommendButton.OnClickAsObservable().TakeUntilDisable(this.gameObject).Subscribe(_ =>
        {
            OnRecommendButton();
        }).AddTo(this.gameObject);

        // Forces the bonus canvas transparent after each frame's updates while costume init
        // reports true. The stream completes on the first frame it reports false, including
        // immediately if it is already false.
        this.LateUpdateAsObservable()
        .TakeWhile(_ => costumeController.IsInit)
        .Subscribe(_ =>
        {
            bonusCanvas.alpha = 0;
        });

        // Fires on the first frame IsReady holds, initialising costumes for the selected deck and
        // turning on card display in every panel.
        this.UpdateAsObservable()
            .Where(_ => IsReady)
            .Take(1)
            .Subscribe(_ =>
            {
                costumeController.InitCostumeChange(SelectDeckData);

                foreach (var item in DeckList)
                {
                    item.SetActiveDeckCards(true);
                }
                // 一応IsReadyだった時にIsCompleteもマンテナンスするための処理
                this.UpdateAsObservable()
                    .Where(f => (!IsComplete && costumeController.IsInit))
                    .Take(1)
                    .Subscribe(f =>
                    {
                        // Runs once when IsComplete is still false and costume init is done, so
                        // IsComplete reflects readiness at that moment.
                        IsComplete = IsReady;
                    }).AddTo(this.gameObject);
            }).AddTo(this.gameObject);
    }

    /// <summary>ユニットを作る.</summary>
    private void CreateUnit()
    {
        // キャラを生成する
        if (Character == null)
        {
            // The model is instantiated only on the first call; later calls reuse and
            // re-initialise it.
            Character = Instantiate(baseModel, UnitTrans.transform.position, UnitTrans.transform.rotation) as CharaModel;
        }
        else if (Character.CharaType == SingletonClass<GameData>.Instance.UserData.OshimenType)
        {
            // If the existing model already matches the user's OshimenType, only its shadow is
            // refreshed and the expensive re-init is skipped.
            Character.UpdateShadow(lightTransform);
            return;
        }

        // Either a fresh model or one of a different type reaches here. It is released and rebuilt
        // as the current OshimenType with costume (0, 0), springs off and shadows on, hidden, and
        // parented under UnitTrans.
        Character.Release();
        const CharacterType TYPE = CharacterType.Profile;
        const int ATTACH_ID = 0;

        GameUnit.Name unitType = SingletonClass<GameData>.Instance.UserData.OshimenType;
        CostumeData costumeData = new CostumeData(0, 0);
        Character.Init(ATTACH_ID, unitType, (int)TYPE, costumeData, null, false);
        Character.SetSpringEnabled(false);
        Character.SetShadowAvailable(true);
        Character.Hide();
        Character.transform.SetParent(UnitTrans.transform);
        UnitTrans.SetCharaModel(Character);
    }

    protected void CharacterShow()
    {
        Character.UpdateShadow(lightTransform);
        Character.SetBaseMotion();
        Character.Show();
        Character.MyMotionController.PlayFacialMotion(CharacterMotions.Facial.Default, false);

        // Springs are enabled one FixedUpdate frame after the base motion, show and facial motion
        // calls.
        Observable.TimerFrame(1, FrameCountType.FixedUpdate).Subscribe(_ =>
        {
            Character.SetSpringEnabled(true);
        });
    }
    
    protected virtual void CreateDeck()
    {
        // Panel i is set up for deck i, so DeckList order matches DeckDatas and SelectIdx indexes
        // both.
        int deckNum = SingletonClass<DeckDataManager>.Instance.DeckDatas.Count;
        for (int i = 0; i < deckNum; i++)
        {
            DeckSettingController deckSettingController = CreateInstanceDeck();
            deckSettingController.Setting(i);
           
            deckSettingList.Add(deckSettingController);
        }
    }

    /// <summary>クリックイベント周りについてのもの.</summary>
    private void OnClickEvents()
    {
        // Left steps the index down and right steps it up; both ignore clicks while a menu is
        // busy, a deck is moving, a card popup is open or loading is in progress.
        leftChangeBtn.OnClickAsObservable().Where(_ => !Menu.IsBusy && !IsMoving && !CardPopUpWindow.Window.IsActive && !LoaderManager.IsLoading)
                                           .Subscribe(_ =>
                                           {
                                               ChangeSelectDeck(true);
                                           }).AddTo(this.gameObject);

        rightChangeBtn.OnClickAsObservable().Where(_ => !Menu.IsBusy && !IsMoving && !CardPopUpWindow.Window.IsActive && !LoaderManager.IsLoading)
                                            .Subscribe(_ =>
                                            {
                                                ChangeSelectDeck(false);
                                            }).AddTo(this.gameObject);

        if (detailButton != null)
        {
            // Only blocked while moving. OnDetailButton sets canMove to false, which stops deck
            // changes, and nothing in this class sets it back.
            detailButton.OnClickAsObservable().Where(_ => !IsMoving).Subscribe(_ =>
            {
                OnDetailButton();
            }).AddTo(this.gameObject);
        }

        decisionButton.OnClickAsObservable().Subscribe(_ =>
        {
            OnDecision();
        }).AddTo(this.gameObject);

        this.UpdateAsObservable()
            .Where(_ => IsMoving)
            .Subscribe(_ =>
        {
            // Once no panel reports IsMove, IsMoving clears so new steps are accepted, and springs
            // come back on after the character finishes loading.
            if (DeckList.Where(x => x.IsMove == true).Count() == 0)
            {
                IsMoving = false;
                this.UpdateAsObservable()
                    .Where(unit => Character.IsLoadingFinished)
                    .Take(1)
                    .Subscribe(unit =>
                    {
                        Character.SetSpringEnabled(true);
                    }).AddTo(this.gameObject);

            }
        }).AddTo(this.gameObject);

        // Flick input and the viewing mode are wired only when a flick controller exists and the
        // tutorial has ended.
        if (flickController != null && Tutorial.TutorialManager.IsEnd)
        {
            // 表示画角にするかどうか
            var isView = false;
            var isPushing = false;
            var isLeft = false;
            viewButton.OnClickAsObservable().Subscribe(_ =>
            {
                isView = !isView;
                bonusflickController.IsOutSideConditions = isView;
                viewBackGround.gameObject.SetActive(isView);
                viewButton.image.sprite = isView ? viewingSprite : notViewingSprite;

                // UI表示カメラなどと被らないようにしている
                Camera3d.depth = isView ? SingletonMonoBehaviour<MenuCameraManager>.Instance.GetCamera(CameraType.UICamera).depth + 1 : 0;
                viewCamera.depth = isView ? Camera3d.depth + 1 : 0;
                leftViewButton.gameObject.SetActive(isView);
                rightViewButton.gameObject.SetActive(isView);
            }).AddTo(this.gameObject);

            this.UpdateAsObservable()
                .Where (_ => isPushing && isView)
                .Subscribe(_ =>
                {
                    // Spins the character 2 degrees per frame about Y while a rotate button is
                    // held, so the speed follows frame rate.
                    Character.gameObject.transform.Rotate(isLeft ? new Vector3(0, -2, 0) : new Vector3(0, 2, 0));
                }).AddTo(gameObject);

            // A press is ignored while one is already held, so the first pressed button sets the
            // direction until release.
            leftViewButton.OnPointerDownAsObservable().Where(_ => isView && !isPushing).Subscribe(_ => 
            {
                isPushing = true;
                isLeft = true;
            }).AddTo(gameObject);

            rightViewButton.OnPointerDownAsObservable().Where(_ => isView && !isPushing).Subscribe(_ =>
            {
                isPushing = true;
                isLeft = false;
            }).AddTo(gameObject);

            leftViewButton.OnPointerUpAsObservable().Subscribe(_ =>
            {
                isPushing = false;
            }).AddTo(gameObject);

            rightViewButton.OnPointerUpAsObservable().Subscribe(_ =>
            {
                isPushing = false;
            }).AddTo(gameObject);

            // Mouse down and up only count outside viewing mode and under the same busy, popup,
            // loading and moving guards as the arrow buttons.
            flickController.DownStream = this.UpdateAsObservable()
                    .TakeUntilDestroy(this.gameObject)
                    .Where(_ => Input.GetMouseButtonDown(0)
                                     && !isView
                                     && !Menu.IsBusy
                                     && !CardPopUpWindow.Window.IsActive
                                     && !LoaderManager.IsLoading
                                     && !IsMoving);

            flickController.UpStream = this.UpdateAsObservable()
                    .TakeUntilDestroy(this.gameObject)
                    .Where(_ => Input.GetMouseButtonUp(0)
                                     && !isView
                                     && !Menu.IsBusy
                                     && !CardPopUpWindow.Window.IsActive
                                     && !LoaderManager.IsLoading
                                     && !IsMoving);

            flickController.SetFlickAction();

            // A left flick calls ChangeSelectDeck(false), stepping the index up, and a right flick
            // steps it down, mirroring the arrow buttons.
            flickController.flickEvent = (DirType dirType) => 
            {
                if (dirType == DirType.Left)
                {
                    ChangeSelectDeck(false);
                }
                else if (dirType == DirType.Right)
                {
                    ChangeSelectDeck(true);
                }
            };
        }
    }

    /// <summary>デッキをスライドさせる時に必ず通るやつ。</summary>
    private void ChangeSelectDeck(bool isLeft)
    {
        // Ignored during a costume effect, a running move, while card details are unavailable, or
        // after canMove was cleared by the detail button.
        if (costumeController.IsEffectPlaying || IsMoving || !SingletonClass<CardDataManager>.Instance.CanShowDetail || !canMove)
        {
            return;
        }

        IsMoving = true;
        // Springs stay off during the slide; the IsMoving watcher in OnClickEvents turns them back
        // on.
        Character.SetSpringEnabled(false);
        if (isLeft)
        {
            // 左矢印が押された時
            SingletonClass<DeckDataManager>.Instance.SelectIdx--;
            if (SingletonClass<DeckDataManager>.Instance.SelectIdx < 0)
            {
                // Wraps around, so with 3 decks index 0 stepped left becomes -1 and then 2.
                SingletonClass<DeckDataManager>.Instance.SelectIdx = SingletonClass<DeckDataManager>.Instance.DeckDatas.Count - 1;
            }
        }
        else
        {
            //右矢印
            SingletonClass<DeckDataManager>.Instance.SelectIdx++;
            // The mirror wrap: with 3 decks, index 2 stepped right becomes 3 and then 0.
            if (SingletonClass<DeckDataManager>.Instance.SelectIdx == SingletonClass<DeckDataManager>.Instance.DeckDatas.Count)
            {
                SingletonClass<DeckDataManager>.Instance.SelectIdx = 0;
            }
        }
        costumeController.ChangeCostume(SelectDeckData);
    }

    /// <summary>デッキ生成処理.</summary>
    protected DeckSettingController CreateInstanceDeck()
    {
        DeckSettingController obj = Instantiate(baseDeck) as DeckSettingController;
        // Passing false keeps the prefab's local position, rotation and scale under the new
        // parent.
        obj.transform.SetParent(deckParent.transform, false);
        return obj;
    }

    /// <summary>ボーナス詳細一覧を表示をするためのやつ</summary>
    protected void OnDetailButton()
    {
        canMove = false;
        // Empty slots become empty strings, so each card keeps its position in the CSV.
        string[] cardIds = SelectDeckData.BaseDeckData.GetDeckCards().Select(card => card == null ? string.Empty : card.Values.CardId).ToArray();

        // Only the SelectDeck screen reads the master ID from save data; other screens send
        // whatever masterId already holds.
        if (Menu.CurMenuType == MenuType.SelectDeck)
        {
            masterId = LivePlayData.SaveData.MasterId;
        }

        NwCmdCardDeckDetail network = new NwCmdCardDeckDetail(CSVExtentions.StringsToCSV(cardIds), masterId);
        network.SucceededEvent = (NwDataCardDeckDetail.OutParameter data) =>
        {
            nwData = data;
        };
        // With no error, BonusDetailShow gets the data stored by SucceededEvent; any error goes to
        // NwErrorProcess instead.
        NetworkManager.ExecCmd<NwCmdCardDeckDetail>(network, (NetworkError error) =>
        {
            if (error == null)
            {
                BonusDetailShow(nwData);
            }
            else
            {
                NwErrorProcess.Analyze(error);
            }
        });
    }

    /// <summary>リソースリークを起こさないようにキャラ参照を破棄するメソッド.</summary>
    protected void DestroyCharacter()
    {
        // Releases the model before destroying its GameObject; the Character reference itself is
        // not cleared.
        if (Character != null)
        {
            Character.Release();
            Destroy(Character.gameObject);
        }
    }

    protected abstract void BonusDetailShow(NwDataCardDeckDetail.OutParameter detailData);
    protected abstract void OnRecommendButton();

    protected void RecommendButtonSetEnable(bool flag)
    {
        // Only toggles whether the recommend button accepts clicks; its subscription from InitSet
        // is unaffected.
        recommendButton.interactable = flag;
    }
    #endregion メソッド
}
