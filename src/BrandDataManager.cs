/*
 * A singleton that loads the brand list asset named by AssetName.BrandPath, keeps a copy and
 * answers lookups on it. LoadBrandDataList must have finished before BrandDataCount, BrandDataList
 * or ExistBrandList are read, because they use brandDataList directly; GetBrandData alone returns
 * null when nothing is loaded. DowndloadBrandDataList is static and only reports whether the asset
 * arrived, without storing it here, so LoadBrandDataList still loads and caches its own copy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniLinq;

/// <summary>
/// ブランドデータを取得する処理を担当
/// </summary>
public class BrandDataManager : SingletonClass<BrandDataManager>
{
    #region member
    /// <summary>
    /// ブランドデータリスト
    /// </summary>
    private BrandDataList brandDataList;
    #endregion //member
    #region property
    /// <summary>
    /// ブランドデータ数を返却する
    /// </summary>
    public int BrandDataCount
    {
        get { return this.brandDataList.BrandDatas.Length; }
    }
    /// <summary>
    /// ブランド一覧を返す
    /// </summary>
    public List<BrandData> BrandDataList
    {
        // ToList builds a new list on each read, so callers can reorder or resize it without
        // touching the cached array, though the BrandData objects themselves are shared.
        get { return this.brandDataList.BrandDatas.ToList(); }
    }

    /// <summary>
    /// 正式にリリースされたブランドのブランドデータリストを返却する
    /// </summary>
    public List<BrandData> ExistBrandList
    {
        get
        {
            // Keeps only brands whose IsExist is true, in their stored order, as a fresh list on
            // each read.
            return this.brandDataList.BrandDatas.Where(brand => brand.IsExist == true).ToList();
        }
    }
    #endregion //property
    #region public method
    /// <summary>
    /// ブランドリストデータの更新情報のダウンロード
    /// </summary>
    /// <param name="completedEvent"></param>
    /// <param name="errorEvent"></param>
    public static void DowndloadBrandDataList(Action completedEvent, Action errorEvent)
    {
        var url = GameMaster.GetData<AssetName>().BrandPath;
        LoaderManager.LoadData<BrandDataList>(url, (assetName, asset) =>
        {
            if (asset != null)
            {
                completedEvent();
            }
            else
            {
                errorEvent();
            }
        });
    }

    /// <summary>
    /// ブランドリストデータを初期化する
    /// </summary>
    /// <param name="completedEvent"></param>
    public void LoadBrandDataList(Action completedEvent = null)
    {
        //ブランドリストがメモリにあれば何もしない.
        if (this.brandDataList != null)
        {
            // When the list is already cached, the callback runs at once and nothing is reloaded,
            // so a newer asset is not picked up while this instance keeps its copy.
            if (completedEvent != null)
            {
                completedEvent();
            }
            return;
        }
        var assetName = GameMaster.GetData<AssetName>().BrandPath;
        LoaderManager.LoadData<BrandDataList>(assetName, (name, asset) =>
        {
            if (asset != null)
            {
                // Object.Instantiate stores a clone, so this manager owns its copy apart from the
                // asset the loader returned.
                this.brandDataList = UnityEngine.Object.Instantiate<BrandDataList>(asset);
                if(completedEvent != null)
                {
                completedEvent();
                }
            }
            else
            {
                // On failure an error popup is shown whose retry calls this method again with the
                // same completedEvent, so completedEvent runs only after a load succeeds.
                PopupWindowManager.Error(SystemErrorType.DownloadAsset, () => { LoadBrandDataList(completedEvent); }, PopupWindow.SizeType.Small);//リトライ
            }
        });
    }

    /// <summary>
    /// ブランドデータを取得
    /// </summary>
    /// <param name="brandId">ブランドID</param>
    /// <returns></returns>
    public BrandData GetBrandData(int brandId)
    {
        BrandData getData = null;
        // IDs are 1-based and map to array positions. With 5 entries, brandId 1 reads index 0 and
        // 5 reads index 4, while 0, a negative id or 6 returns null.
        if (this.brandDataList != null && brandId > 0 && brandId <= this.brandDataList.BrandDatas.Length)
        {
            getData = this.brandDataList.BrandDatas[brandId - 1];
        }
        return getData;
    }
    #endregion // public method
}
