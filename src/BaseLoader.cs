/*
 * Tracks up to ten concurrent asset requests as a lazily built array of Bool slots plus a waitList
 * of pending names, and reports loading state from both. A coroutine claims a slot by polling once
 * per frame until some slot's IsFlag is false, then records the asset names in that slot and
 * passes the slot index to a callback. Lookups and resets find a slot by an asset name it holds.
 * CanLoad depends on a paired loader set through SetOtherLoader.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// asset用loader
/// </summary>
public abstract class BaseLoader : MonoBehaviour
{
    protected List<string> waitList = new List<string>();
    private const int concurrencyNum = 10;
    private BaseLoader otherLoader;

    private Bool[] isOnRequests;
    /// <summary>
    /// The first read builds the slot array through Init, so callers never get a null array from
    /// this property.
    /// </summary>
    protected virtual Bool[] IsOnRequests
    {
        get
        {
            if (isOnRequests == null)
            { Init(); }
            return isOnRequests;
        }
    }

    /// <summary>
    /// Waiting names count toward TotalRequestCount along with busy slots, so 3 busy slots and 4
    /// waiting names give 7, and IsLoading stays true until both are zero.
    /// </summary>
    public int WaitCount { get { return waitList.Count(); } }

    /// <summary>
    /// リクエスト数
    /// </summary>
    public int TotalRequestCount { get { return IsOnRequests.Where(x => x.IsFlag == true).Count() + waitList.Count(); } }

    /// <summary>
    /// ロード中かどうか
    /// </summary>
    public virtual bool IsLoading { get { return 0 < TotalRequestCount; } }

    /// <summary>
    /// リクエスト数
    /// </summary>
    public int RequestCount { get { return IsOnRequests.Where(x => x.IsFlag == true).Count(); } }

    /// <summary>
    /// Requires SetOtherLoader to have been called first, and is true only while the paired loader
    /// has no busy slot and no waiting name.
    /// </summary>
    public bool CanLoad { get { return !otherLoader.IsLoading; } }

    protected virtual void Awake()
    {
    }

    /// <summary>
    /// 今その名前がリクエスト中かどうか
    /// </summary>
    public bool OnRequest(string assetName)
    {
        // First() throws when no slot lists the name, so the name must already have been placed by
        // WaitForGetFreeRequest.
        return IsOnRequests.Where(x => x.NameList.Contains(assetName)).First().IsFlag;
    }

    public void ResetOnRequest(string assetName)
    {
        // Only removes the name from the slot that holds it, and throws the same way when no slot
        // holds it.
        var tmpBool = IsOnRequests.Where(x => x.NameList.Contains(assetName)).First();
        tmpBool.RemoveName(assetName);
    }

    public void SetOtherLoader(BaseLoader otherLoader)
    {
        this.otherLoader = otherLoader;
    }

    /// <summary>
    /// リクエスト済みのファイルリストに空きが出ないとブロックする
    /// </summary>
    protected IEnumerator WaitForGetFreeRequest(string assetName, System.Action<int> finish = null)
    {
        // Checks once before yielding so that a free slot can be taken without waiting a frame.
        // Otherwise it re-polls every frame.
        int id = GetIdleIndex();
        while (id < 0)
        {
            id = GetIdleIndex();
            yield return null;
        }

        // The name is appended to the slot's list, and earlier names stay in it.
        IsOnRequests[id].NameList.Add(assetName);
        if (finish != null) finish(id);
    }

    /// <summary>
    /// リクエスト済みのファイルリストに空きが出ないとブロックする
    /// </summary>
    protected IEnumerator WaitForGetFreeRequest(string[] assetNames, System.Action<int> finish = null)
    {
        int id = GetIdleIndex();
        while (id < 0)
        {
            id = GetIdleIndex();
            yield return null;
        }

        foreach (var name in assetNames)
        { IsOnRequests[id].NameList.Add(name); }
        if (finish != null) finish(id);
    }

    protected void Init()
    {
        // Each slot's Init gets its own array position, which GetIdleIndex later returns as the
        // slot id.
        isOnRequests = new Bool[concurrencyNum];
        for (int i = 0; i < concurrencyNum; i++)
        { isOnRequests[i].Init(i); }
    }

    /// <summary>
    /// リクエスト済みのファイルリストから空きスロットが要求できるかどうかを返します。
    /// </summary>
	private int GetIdleIndex()
    {
        // Stays -1 when every slot is busy. Otherwise it becomes the Index of the first idle slot
        // in array order.
        int idleIndex = -1;
        foreach (Bool bole in IsOnRequests)
        {
            if (!bole.IsFlag)
            {
                idleIndex = bole.Index;
                break;
            }
        }
        return idleIndex;
    }
}
