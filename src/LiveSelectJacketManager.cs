/*
 * Lays out a fixed ring of music jackets along an elliptical arc and scrolls them as one wheel,
 * driven by a single rate between 0 and 1. Create fills the boards and, on its first call, sets up
 * three reactive streams. A rate change repositions every jacket and picks the one nearest the
 * centre. A change of that nearest jacket rewrites the music on the outer jackets and reports the
 * selected song. Each frame without a drag eases the rate until the nearest jacket sits exactly at
 * the centre. Pointer drags change the rate directly, and Release empties the texture dictionary
 * and destroys the jackets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;
using UniRx.Triggers;

public class LiveSelectJacketManager : MonoBehaviour, IPointerDownHandler
{
    [SerializeField]
    LiveSelectJacket baseJacket;
    [SerializeField]
    int jacketNum;
    [SerializeField]
    Vector2 centerPos;
    [SerializeField]
    Vector2 radiusDist;
    [SerializeField]
    float startAngle;
    [SerializeField]
    float endAngle;
    [SerializeField]
    float dragRate;
    [SerializeField]
    float revisionRate;

    public bool IsDragging { get; set; }

    private List<NwDataLiveList.OutParameter.Music> musicList;
    private List<NwDataLiveList.OutParameter.Music.Level> levelList;
    private Dictionary<int, Texture2D> jacketTexs;

    /// <summary>
    /// Starts as a no-op lambda so it can be invoked before Create supplies a handler.
    /// </summary>
    System.Action<int> MusicChangeEvent = a => { };

    //ジャケット
    private List<LiveSelectJacket> jackets = new List<LiveSelectJacket>();
    //中央におさめる際の基準距離
    float centerRate = 0.5f;

    /// <summary>
    /// Spacing between neighbouring jackets on the 0..1 rate scale, set to 1 / jacketNum; with 6
    /// jackets they sit 1/6 apart.
    /// </summary>
    private float perRate = 0f;
    /// <summary>
    /// Rotation of the whole ring: jacket i sits at (currentRate + i * perRate) % 1, so a value of
    /// 0.5 places jacket 0 at the centre.
    /// </summary>
    private float currentRate = 0f;
    /// <summary>
    /// List index of the jacket whose rate is closest to centerRate; a change of this value drives
    /// the music rewrite in Init.
    /// </summary>
    private int currentNearlyIdx = 0;
    private int currentMusicIdx = 0;
    /// <summary>
    /// Stops a second drag stream from starting while one is live; unlike the public IsDragging, it
    /// turns true on the press itself, not only after the pointer moves.
    /// </summary>
    private bool isDragging = false;

    //ドラッグした際の移動数
    Vector3 downPos = new Vector3(0, 0, 0);
    bool isInitialized = false;

    public void Create(int initIdx, List<NwDataLiveList.OutParameter.Music> musicList, List<NwDataLiveList.OutParameter.Music.Level> levelList, Dictionary<int, Texture2D> jacketTexs, System.Action<int> changeEvent, System.Action<NwDataLiveList.OutParameter.Music, NwDataLiveList.OutParameter.Music.Level> showTargetEvent)
    {
        MusicChangeEvent = changeEvent;
        currentMusicIdx = initIdx;

        this.musicList = musicList;
        this.levelList = levelList;
        this.jacketTexs = jacketTexs;

        // Boards are built only when the list is empty, that is on the first call or after Reset;
        // otherwise the existing jackets are reused and only their data is refreshed.
        bool isNewBoards = jackets.Count == 0;
        if (isNewBoards)
        {
            CreateBoards();
            CalcJacketElements();
        }
        // The streams in Init are subscribed once per component, and after Reset they keep working
        // against the same jackets list. Later calls instead reload each jacket's current music
        // index from the new lists, so the ring keeps its position.
        if (isInitialized == false)
        {
            Init();
            isInitialized = true;
        }
        else
        {
            for (int i = 0; i < jacketNum; i++)
            {
                var musicIndex = jackets[i].MusicIndex;
                // Negative music indices are skipped, and those jackets keep their previous data.
                if (0 <= musicIndex)
                {
                    jackets[i].SetData(musicIndex, this.musicList[musicIndex], this.levelList[musicIndex], this.jacketTexs[this.musicList[musicIndex].music_id]);
                }
            }
        }
        // Jacket Init runs only for freshly created boards, after their data and positions are
        // set, and passes each jacket its list index.
        if (isNewBoards)
        {
            for (int idx = 0; idx < jacketNum; idx++)
            {
                jackets[idx].Init(idx, showTargetEvent);
            }
        }
    }

    void CreateBoards()
    {
        for (int i = 0; i < jacketNum; i++)
        {
            LiveSelectJacket obj = Instantiate(baseJacket);
            obj.transform.SetParent(this.transform);
            jackets.Add(obj);
        }

        // The first half of the boards count forward from the initial song and the rest count
        // backward, so the ring wraps. With 6 boards, 10 songs and initIdx 3, boards 0..5 get
        // songs 3, 4, 5, 0, 1 and 2.
        for (int i = 0; i < jacketNum; i++)
        {
            int idx = 0;
            if (i < (jacketNum / 2))
            {
                idx = (currentMusicIdx + i) % musicList.Count;
            }
            else
            {
                idx = (currentMusicIdx + musicList.Count - (jacketNum - i)) % musicList.Count;
                // C# % keeps the sign, so when there are fewer songs than boards the sum can stay
                // negative; adding Count brings it back into range.
                while (idx < 0)
                {
                    idx += musicList.Count;
                }
            }
            jackets[i].SetData(idx, musicList[idx], levelList[idx], jacketTexs[musicList[idx].music_id]);
            jackets[i].SetWeekHelpButton();
        }
        perRate = 1f / (float)jacketNum;
        // Starting at centerRate puts board 0, which holds the initial song, at the centre.
        currentRate = centerRate;
    }

    public void Reset()
    {
        // Destroys the jacket objects and empties the list so the next Create rebuilds them; the
        // subscriptions made in Init stay alive.
        foreach (var j in jackets)
        {
            GameObject.Destroy(j.gameObject);
        }

        jackets.Clear();
    }


    void Init()
    {
        this.ObserveEveryValueChanged(t => t.currentNearlyIdx).Subscribe(nearlyIdx =>
        {
            for (int i = 0; i < jacketNum; i++)
            {
                // Only jackets in the outer half (priority above 0.5) are rewritten, each from a
                // neighbour. With a ScrollRate below 0.5 a jacket takes the next jacket's index
                // minus one, otherwise the previous jacket's index plus one. For example, with 10
                // songs and a next-neighbour index of 0, it gets (0 - 1 + 10) % 10 = 9.
                if (0.5f < jackets[i].Priority)
                {
                    int idx = 0;

                    if (jackets[i].ScrollRate < 0.5f)
                    {
                        idx = (jackets[((i + 1) % jacketNum)].MusicIndex -1 + musicList.Count) % musicList.Count;
                    }
                    else
                    {
                        idx = (jackets[((i - 1 + jacketNum) % jacketNum)].MusicIndex + 1) % musicList.Count;
                    }
                    jackets[i].SetData(idx, musicList[idx], levelList[idx], jacketTexs[musicList[idx].music_id]);
                    
                }
            }

            // The selected song is read from the nearest jacket after the rewrite and reported
            // through the callback given to Create.
            currentMusicIdx = jackets[nearlyIdx].MusicIndex;
            MusicChangeEvent(currentMusicIdx);

        }).AddTo(this);


        // Every rate change, whether from a drag or from easing, repositions all jackets first so
        // the priorities used in the minimum search are current.
        this.ObserveEveryValueChanged(t => t.currentRate).Subscribe(_ =>
        {
            CalcJacketElements();

            //もっとも表示位置が近いジャケットを見つける
            currentNearlyIdx = jackets.FirstMin( j =>
            {
                return j.Priority;
            }).ScrollIndex;
            
        }).AddTo(this);

        //中央
        this.UpdateAsObservable()
            .Where(_ => isDragging == false)
            .Select(_ => (centerRate - (currentNearlyIdx * perRate) + 1) % 1)
            .Where(t => currentRate != t)
            .Subscribe(t =>
            {
                // t is the rate that puts the nearest jacket at centerRate, (0.5 - idx * perRate +
                // 1) % 1; with 6 jackets and idx 4 that is 0.8333. Each frame closes a share of
                // the gap scaled by deltaTime and revisionRate, then snaps once the gap is under
                // 0.001 so the Where above stops firing.
                float t2 = t - currentRate;
                if(Mathf.Abs(t2) < 0.001f)
                {
                    currentRate = t;
                }
                else
                {
	                currentRate += t2 * Time.deltaTime * revisionRate;
                }
        }).AddTo(this);
    }

    private void CalcJacketElements()
    {
        for (int idx = 0; idx < jacketNum; idx++)
        {
            // Wraps each jacket's rate into 0..1. With currentRate 0.5 and perRate 1/6, jacket 3
            // lands at 1.0 % 1 = 0, the start of the arc.
            float sRate = (currentRate + (idx * perRate)) % 1f;

            //基準地点
            float angle = Mathf.Lerp(startAngle, endAngle, sRate);
            float rad = Mathf.PI * angle / 180f;

            // Places the jacket on an ellipse around centerPos, with radii radiusDist.x and
            // radiusDist.y.
            jackets[idx].transform.localPosition = new Vector3(
                Mathf.Cos(rad) * radiusDist.x + centerPos.x,
                Mathf.Sin(rad) * radiusDist.y + centerPos.y,
                0f);

            //ジャケット位置による影響度
            //中心からどれだけ離れているか。1から0
            float diff = sRate - centerRate;
            // Priority is 0 at centerRate and 1 at either end of the arc; an sRate of 0.25 gives
            // 0.5.
            float prio = Mathf.Abs(diff) * 2;

            jackets[idx].SetPriority(prio, sRate);
        }
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        // A press is ignored while a drag is active or before the tutorial has ended.
        if (isDragging || !Tutorial.TutorialManager.IsEnd)
        {
            return;
        }

        isDragging = true;

        Vector3 prev = new Vector3();

        prev = downPos = Input.mousePosition;


        // Runs every frame while the left mouse button stays down; the completion callback fires
        // on release and clears both drag flags.
        this.UpdateAsObservable().TakeWhile(_ => Input.GetMouseButton(0)).Subscribe
        (
            x =>
            {
                // Vertical pointer motion, scaled by dragRate, turns the ring, and the +1 before
                // the modulo keeps small moves non-negative. For example, 0.3 with a 10 px rise
                // and a dragRate of 0.01 gives 0.3 - 0.1 + 1 = 1.2, then 0.2.
                currentRate -= (Input.mousePosition - prev).y * dragRate - 1;
                currentRate = currentRate % 1f;
                prev = Input.mousePosition;

                // Turns true only once the pointer is more than a squared distance of 0.1 from
                // where it was pressed, so a press without movement keeps it false.
                IsDragging = (downPos - prev).sqrMagnitude > 0.1f;
            },
            () =>
            {
                downPos = new Vector3(0, 0, 0);
                IsDragging = false;
                isDragging = false;
            }
        ).AddTo(this);
    }

    public void Release()
    {
        // This is the same dictionary object passed to Create, so the caller's dictionary is
        // emptied as well.
        if (jacketTexs != null)
        {
            if (jacketTexs.Keys.Count > 0)
            {
                // Keys are copied first because removing entries while enumerating the
                // dictionary's own key collection would throw.
                List<int> keys = new List<int>(jacketTexs.Keys);
                foreach (int key in keys)
                {
                    jacketTexs[key] = null;
                    jacketTexs.Remove(key);
                }
            }
            jacketTexs.Clear();
        }
        Reset();
    }
}
