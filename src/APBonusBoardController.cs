/*
 * Sizes a panel to fit its active bonus entries and slides it sideways in response to flicks.
 * Awake records each bonus object's starting local position as a slot, sizes the panel, connects
 * mouse press and release streams to the flick controller, then hides the object. FixPosition
 * shows it again, re-sizes it and packs the active entries into the recorded slots. Move shifts
 * the board, arrow and entries by moveDistance along x and toggles between open and closed. The
 * attention text shows only while open and only when the selected deck has non-empty text; it
 * refreshes on deck change and after each move.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

[RequireComponent(typeof(RectTransform))]
public class APBonusBoardController : MonoBehaviour
{
    [SerializeField] private GameObject[] bonusObjects;
    [SerializeField] private float defaultHeight;
    [SerializeField] private float defaultActiveCount;
    [SerializeField] private float hMargin;
    [SerializeField] private FlickController flickController;
    [SerializeField] private Image bonusBoard;
    [SerializeField] private Image arrow;
    [SerializeField] private Text limitedApAttention;
    /// <summary>
    /// Slots are filled in bonusObjects order, so the i-th active entry later takes the i-th
    /// recorded slot, closing gaps left by inactive ones.
    /// </summary>
    [SerializeField] private List<Vector3> positionList = new List<Vector3>();
    enum MoveBoard { Open, Close }
    private MoveBoard moveType;
    [SerializeField] private int moveDistance;
    private Vector3 moveVec;

    private RectTransform myRectTransform;

    void Awake()
    {
        moveVec = new Vector3(moveDistance, 0, 0);

        moveType = MoveBoard.Open;

        for (var i = 0; i < bonusObjects.Length; i++)
        {
            positionList.Add(bonusObjects[i].transform.localPosition);
        }
        myRectTransform = GetComponent<RectTransform>();

        var count = bonusObjects.Where(bonus => bonus.gameObject.activeSelf).Count();

        // Example: defaultHeight 200, hMargin 50, defaultActiveCount 3 and 5 active entries give
        // 200 + 50 * 2 = 300; 2 active gives 150.
        var extraCount = count - defaultActiveCount;
        var vVal = defaultHeight + hMargin * extraCount;
        myRectTransform.sizeDelta = new Vector2(myRectTransform.sizeDelta.x, vVal);

        if (flickController != null)
        {
            // Clicks are ignored while a popup is active, and both streams end when this object is
            // destroyed.
            flickController.DownStream =    this.UpdateAsObservable().TakeUntilDestroy(gameObject).Where(_ => Input.GetMouseButtonDown(0) && !PopupWindowManager.IsActive);
            flickController.UpStream =      this.UpdateAsObservable().TakeUntilDestroy(gameObject).Where(_ => Input.GetMouseButtonUp(0) && !PopupWindowManager.IsActive);
            flickController.SetFlickAction();

            flickController.flickEvent = (dirType) =>
            {
                Move(dirType);
            };
        }

        // Start runs only once the object is first enabled, so the deck watcher begins after
        // FixPosition.
        this.gameObject.SetActive(false);

    }

    void Start()
    {
        this.ObserveEveryValueChanged(_ => SingletonClass<DeckDataManager>.Instance.SelectIdx)
            .Subscribe(_ => { SetLimitedApAttention(); })
            .AddTo(gameObject);
    }

    public void FixPosition()
    {
        this.gameObject.SetActive(true);

        var count = bonusObjects.Where(bonus => bonus.gameObject.activeSelf).Count();

        var extraCount = count - defaultActiveCount;
        var vVal = defaultHeight + hMargin * extraCount;
        myRectTransform.sizeDelta = new Vector2(myRectTransform.sizeDelta.x, vVal);


        var activeBonusObjs = bonusObjects.Where(bonus => bonus.gameObject.activeSelf).ToArray();
        for (var i = 0; i < activeBonusObjs.Count(); i++)
        {
            activeBonusObjs[i].transform.localPosition = positionList[i];

            // Slots hold open-state positions, so a closed board needs the same offset Move
            // applied.
            if (moveType == MoveBoard.Close)
            {
                activeBonusObjs[i].transform.localPosition -= moveVec;
            }

        }

        SetLimitedApAttention();
    }

    void Move(DirType type)
    {
        // Only a left flick while open or a right flick while closed acts, so repeated flicks in
        // one direction never add up offsets.
        if (moveType == MoveBoard.Open && type == DirType.Left)
        {
            bonusBoard.transform.localPosition -= moveVec;
            arrow.transform.localPosition -= moveVec;
            foreach (var obj in bonusObjects)
            {
                obj.transform.localPosition -= moveVec;
            }

            moveType = MoveBoard.Close;
            // The arrow turns half a circle on each move to point the other way.
            arrow.transform.Rotate(new Vector3(0, 0, 180));

            SetLimitedApAttention();
        }
        else if (moveType == MoveBoard.Close && type == DirType.Right)
        {
            bonusBoard.transform.localPosition += moveVec;
            arrow.transform.localPosition += moveVec;
            // Inactive entries move too, keeping every entry consistent with moveType.
            foreach (var obj in bonusObjects)
            {
                obj.transform.localPosition += moveVec;
            }

            moveType = MoveBoard.Open;
            arrow.transform.Rotate(new Vector3(0, 0, 180));

            SetLimitedApAttention();
        }
    }
    void SetLimitedApAttention()
    {
        if (limitedApAttention != null)
        {
            var text = SingletonClass<DeckDataManager>.Instance.SelectDeck.DeckAPData.LimitedApAttention;
            // Hidden text is also cleared.
            if (string.IsNullOrEmpty(text) || moveType == MoveBoard.Close)
            {
                limitedApAttention.gameObject.SetActive(false);
                limitedApAttention.text = string.Empty;
            }
            else
            {
                limitedApAttention.gameObject.SetActive(true);
                limitedApAttention.text = text;
            }
        }
    }
}
