
/*
 * Displays one icon on a UI board: a picture shown on one of three image components, plus an
 * optional count board for numbers, points or sheets. For most types, SetDataType looks up the
 * type's IconData through a static cache filled lazily from the IconManager resource. It then
 * hides all three images, LoadImage resolves the picture from local arrays or an asset bundle
 * path, and SetImage turns on the component matching the data's ImgType. Cards take a separate
 * path that loads card base data and shows its back texture. LoadData and LoadDataType only
 * preload, reporting completion or error without touching the images.
 */
using VELBEVEX;

using Purchase;

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Icon
{
  public class IconBoard : MonoBehaviour
  {
    [SerializeField]
    private Image iconImage;

    [SerializeField]
    private RawImage rawImage;

    [SerializeField]
    private RawImage rawImageTransparent;

    [SerializeField]
    private Sprite hideSprite;

    [SerializeField]
    private GameObject numberBoard;

    [SerializeField]
    private NumberSprites numberCount;

    [SerializeField]
    private GameObject pointBoard;

    [SerializeField]
    private NumberSprites pointCount;

    [SerializeField]
    private GameObject sheetBoard;

    [SerializeField]
    private NumberSprites sheetCount;

    [SerializeField]
    private Image cardStampImage;

    /// <summary>
    /// UpdateCardIcon scales the card image so its texture height appears at this many units.
    /// </summary>
    private float cardHeight = 100f; //カードのアイコン縦サイズ(基本100固定)

    /// <summary>
    /// Last count passed to SetData, SetDataType or UpdateCount; GetCountText formats it, and
    /// ItemCount returns it.
    /// </summary>
    private int count;

    /// <summary>
    /// Loaded through ResourceManager on each access, but GetIconData reads it only the first time
    /// each type is requested.
    /// </summary>
    static IconManager Manager
    {
      get
      {
        return ResourceManager.Load<IconManager>("IconManager");
      }
    }

    /// <summary>
    /// Shared by every IconBoard instance; maps each requested type to its IconData, or to null
    /// when IconManager has no entry, so a missing type is cached too and not searched again.
    /// </summary>
    private static Dictionary<IconType, IconData> iconDatas = new Dictionary<IconType, IconData>();
    /// <summary>
    /// Set by SetDataType, SetCardData and the non-card branch of LoadDataType; when it is null,
    /// GetIconSprite returns null and GetCountText returns an empty string.
    /// </summary>
    private IconData iconData;

    /// <summary>
    /// アイコンに設定されているアイコンデータ
    /// </summary>
    public IconData IconData
    {
      get
      {
        return this.iconData;
      }
    }

    public int ItemCount
    {
      get
      {
        return this.count;
      }
    }

    /// <summary>
    /// Casts the id straight to IconType and always goes through SetDataType, so this overload
    /// never takes the card path that the string overload uses.
    /// </summary>
    public void SetData(int typeId, int index, int count)
    {
      var iconType = (IconType)typeId;
      this.SetDataType(iconType, index, count);
    }

    /// <summary>
    /// Set the specified typeId, indexStr, count and option.
    /// typeIdで設定の要らない場合は0を
    /// </summary>
    /// <param name="typeId">Type identifier.</param>
    /// <param name="indexStr">Index string.</param>
    /// <param name="count">Count.</param>
    /// <param name="optionJson">Option json.</param>
    public void SetData(int typeId, string indexStr, int count, string optionJson = null)
    {
      var iconType = (IconType)typeId;
      // Stored before the switch so that the card path, which takes no count, still keeps the
      // value for ItemCount and GetCountText.
      this.count = count;

      var index = 0;
      switch (iconType)
      {
        case IconType.Card:
          this.SetCardData(indexStr, optionJson);
          break;
        default:
          // A non-numeric indexStr leaves index at 0; for LocalMulti data, 0 fails the 1-based
          // range check, so no image is shown.
          int.TryParse(indexStr, out index);
          this.SetDataType(iconType, index, this.count);
          break;
      }
    }

    /// <summary>
    /// All three images are hidden first, so a board reused for another type does not keep showing
    /// the previous picture; SetImage then turns on only the component whose image loads.
    /// </summary>
    public void SetDataType(IconType type, int index, int count)
    {
      this.count = count;

      this.iconData = IconBoard.GetIconData(type);

      this.iconImage.gameObject.SetActive(false);
      this.rawImage.gameObject.SetActive(false);
      this.rawImageTransparent.gameObject.SetActive(false);

      // With no IconData for the type, every image stays hidden and the count board is left as it
      // was. The count board is set here rather than in the image callback, so it still shows when
      // the image fails to load.
      if (this.iconData != null)
      {
        this.SetImage(this.iconData, index);
        this.ShowCountBoard(this.iconData.CountType, this.count);
      }
    }

    /// <summary>
    /// アイコン画像をロードしておいてくれるメソッド
    /// </summary>
    /// <param name="typeId">Type identifier.</param>
    /// <param name="indexStr">Index string.</param>
    /// <param name="completedEvent">Completed event.</param>
    /// <param name="errorEvent">Error event.</param>
    public void LoadData(int typeId, string indexStr, Action completedEvent, Action errorEvent = null)
    {
      var iconType = (IconType)typeId;
      this.LoadDataType(iconType, indexStr, completedEvent, errorEvent);
    }

    /// <summary>
    /// For cards, asks CardDataManager for base data by id; for other types, resolves the image as
    /// SetImage would and then discards it. completedEvent also fires when the type has no
    /// IconData. errorEvent may be null on every branch.
    /// </summary>
    public void LoadDataType(IconType type, string indexStr, Action completedEvent, Action errorEvent = null)
    {
      switch (type)
      {
        case IconType.Card:
          {
            var data = SingletonClass<CardDataManager>.Instance;
            data.GetBaseData(indexStr, (assetName, asset) =>
            {
              if (asset != null)
              {
                completedEvent();
              }
              else
              {
                if (errorEvent != null)
                {
                  errorEvent();
                }
              }
            });
            break;
          }
        default:
          this.iconData = IconBoard.GetIconData(type);
          if (this.iconData != null)
          {
            var index = 0;
            int.TryParse(indexStr, out index);
            // The loaded ImageData is dropped; only completion is passed on, and errorEvent is
            // forwarded unchanged.
            LoadImage(this.iconData, index, _ =>
            {
              completedEvent();
            },
            errorEvent);
          }
          else
          {
            completedEvent();
          }
          break;
      }
    }

    /// <summary>
    /// カードのアイコン取得
    /// </summary>
    public void SetCardData(string cardId, string optionJson = null)
    {
      // iconData is set to the Card entry so that GetCountText and SetGrayScale read that type's
      // settings, while the overload below draws on rawImage directly.
      this.iconData = GetIconData(IconType.Card);
      var data = new CardOverAllData();
      // Without optionJson, only the card id is set; with it, rare, brand and evolution_type from
      // the parsed Card.CardOption are passed as well.
      if (string.IsNullOrEmpty(optionJson))
      {
        data.SetValueData(cardId);
      }
      else
      {
        var option = JsonUtility.FromJson<Card.CardOption>(optionJson);
        data.SetValueData(cardId, option.rare, option.brand,
          option.evolution_type);
      }
      SetCardData(data);
    }

    /// <summary>
    /// Hides all images first. When the CardA resource is already present, it draws at once;
    /// otherwise it loads the base data and draws only on success. On failure the images stay
    /// hidden and the card id is logged.
    /// </summary>
    public void SetCardData(CardOverAllData cardData)
    {

      this.iconImage.gameObject.SetActive(false);
      this.rawImage.gameObject.SetActive(false);
      this.rawImageTransparent.gameObject.SetActive(false);
      if (cardData.Resource.IsEmpty(Card.CardDataType.CardA))
      {
        SingletonClass<CardDataManager>.Instance.LoadBaseData(cardData, (isSucceeded) =>
        {
          if (isSucceeded)
          {
            UpdateCardIcon(cardData);
          }
          else
          {
            LHDebug.LogError(string.Format("LoadBaseData is error: {0}", cardData.Values.CardId));
          }
        });
      }
      else
      {
        UpdateCardIcon(cardData);
      }
    }

    /// <summary>
    /// Shows the back texture on rawImage with a rect two thirds of its width at full height, then
    /// scales it uniformly so the height equals cardHeight. For example, a 300×450 texture gets a
    /// 200×450 rect and a scale of 100/450 ≈ 0.222, so it appears about 44×100.
    /// </summary>
    private void UpdateCardIcon(CardOverAllData cardData)
    {
      var tex = cardData.Resource.BaseData.BackTex;
      this.rawImage.texture = tex;
      this.rawImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(tex.width / 3f * 2, tex.height);
      this.rawImage.transform.localScale = Vector3.one * cardHeight / tex.height;
      this.rawImage.gameObject.SetActive(true);

      var stamp = SingletonClass<CardDataManager>.Instance.GetBackStamp(cardData);
      // The stamp image is set and activated only when GetBackStamp returns a sprite.
      if (stamp != null)
      {
        this.cardStampImage.gameObject.SetActive(true);
        this.cardStampImage.sprite = stamp;
      }
    }

    /// <summary>
    /// Hides only the images; the count boards are left as they are and are hidden separately by
    /// HideCount.
    /// </summary>
    public void SetHide()
    {
      this.iconImage.gameObject.SetActive(false);
      this.rawImage.gameObject.SetActive(false);
      this.rawImageTransparent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides all three count boards without changing count.
    /// </summary>
    public void HideCount()
    {
      this.numberBoard.SetActive(false);
      this.pointBoard.SetActive(false);
      this.sheetBoard.SetActive(false);
    }

    public Sprite GetIconSprite()
    {
      // Returns iconImage's current sprite whenever iconData is set, even when the type draws on
      // one of the RawImage components.
      if (this.iconData != null)
      {
        return this.iconImage.sprite;
      }
      return null;
    }

    public string GetCountText()
    {
      // Formats count with the localized template for the data's CountType; CountType.None, or no
      // iconData, gives an empty string.
      var str = string.Empty;
      if (this.iconData != null)
      {
        switch (this.iconData.CountType)
        {
          case CountType.Number:
            str = string.Format(TextManager.Get(TextType.Common.ItemCount), this.count);
            break;
          case CountType.Point:
            str = string.Format(TextManager.Get(TextType.Common.PointCount), this.count);
            break;
          case CountType.Sheet:
            str = string.Format(TextManager.Get(TextType.Common.SheetCount), this.count);
            break;
        }
      }
      return str;
    }

    public void UpdateCount(int count)
    {
      // Only stores the value; ShowCountBoard must be called to redraw the board.
      this.count = count;
    }

    // 画像セットするだけ
    public void SetImage(IconData iconData, int index)
    {
      // 実際に指定したindexのimage読み込んでセット
      LoadImage(iconData, index, (img) =>
      {
        // Picks the target component by ImgType, applies the configured Size and activates it. The
        // error callback is null, so a failed load leaves the images as they were.
        switch (iconData.ImgType)
        {
          case ImageType.Sprite:
            this.iconImage.sprite = img.Sprite;
            this.iconImage.rectTransform.sizeDelta = iconData.Size;
            this.iconImage.gameObject.SetActive(true);
            break;
          case ImageType.ChromaPack:
            this.rawImage.texture = img.Texture;
            this.rawImage.rectTransform.sizeDelta = iconData.Size;
            this.rawImage.gameObject.SetActive(true);
            break;
          case ImageType.ChromaPackTransparent:
            this.rawImageTransparent.texture = img.Texture;
            this.rawImageTransparent.rectTransform.sizeDelta = iconData.Size;
            this.rawImageTransparent.gameObject.SetActive(true);
            break;
        }

      }, null);
    }

    public static void LoadImage(IconType iconType, int index, Action<ImageData> completedEvent, Action errorEvent = null)
    {
      // Resolves the type's IconData through the cache and passes both callbacks to the private
      // overload.
      IconBoard.LoadImage(GetIconData(iconType), index, completedEvent, errorEvent);
    }

    /// <summary>
    /// Synchronous counterpart of LoadImage for local data only. It returns the first entry for
    /// LocalOne and the entry at the 1-based index for LocalMulti. It returns null for None,
    /// AssetBundle, an empty array or an out-of-range index. For example, index 3 with four icons
    /// returns Icons[2], while index 0 or 5 returns null.
    /// </summary>
    public static ImageData GetLocalImageData(IconType iconType, int index)
    {
      var iconData = IconBoard.GetIconData(iconType);
      ImageData item = null;
      switch (iconData.DataType)
      {
        case DataType.None:
          break;
        case DataType.LocalOne:
          if (iconData.ImgType == ImageType.Sprite)
          {
            if (0 < iconData.Icons.Length)
            {
              item = new ImageData(iconData.Icons[0]);
            }
          }
          else
          {
            if (0 < iconData.Texs.Length)
            {
              item = new ImageData(iconData.Texs[0]);
            }
          }
          break;
        case DataType.LocalMulti:
          if (iconData.ImgType == ImageType.Sprite)
          {
            if (0 < index && index <= iconData.Icons.Length)
            {
              item = new ImageData(iconData.Icons[index - 1]);
            }
          }
          else
          {
            if (0 < index && index <= iconData.Texs.Length)
            {
              item = new ImageData(iconData.Texs[index - 1]);
            }
          }
          break;
      }
      return item;
    }

    static IconData GetIconData(IconType type)
    {
      // The first request for a type caches FirstOrDefault's result, which may be null; later
      // requests return the cached value without touching IconManager.
      if (!iconDatas.ContainsKey(type))
      {
        iconDatas.Add(type, Manager.IconList.FirstOrDefault(l => l.IconType == type));
      }
      return iconDatas[type];
    }

    /// <summary>
    /// Resolves an image according to DataType: None reports an error, LocalOne takes the first
    /// entry, LocalMulti takes entry index − 1, and AssetBundle builds a path from a per-type
    /// format string in AssetName. Sprite data reads Icons, and any other ImgType reads Texs. Every
    /// failure goes through RaiseError, so errorEvent may be null.
    /// </summary>
    static void LoadImage(IconData iconData, int index, Action<ImageData> completedEvent, Action errorEvent = null)
    {
      switch (iconData.DataType)
      {
        case DataType.None:
          RaiseError(errorEvent);
          break;
        case DataType.LocalOne:
          if (iconData.ImgType == ImageType.Sprite)
          {
            if (0 < iconData.Icons.Length)
            {
              completedEvent(new ImageData(iconData.Icons[0]));
            }
            else
            {
              RaiseError(errorEvent);
            }
          }
          else
          {
            if (0 < iconData.Texs.Length)
            {
              completedEvent(new ImageData(iconData.Texs[0]));
            }
            else
            {
              RaiseError(errorEvent);
            }
          }
          break;
        case DataType.LocalMulti:
          if (iconData.ImgType == ImageType.Sprite)
          {
            // index is 1-based and must be between 1 and Length: with three icons, index 1 reads
            // Icons[0], and index 0 or 4 reports an error.
            if (0 < index && index <= iconData.Icons.Length)
            {
              completedEvent(new ImageData(iconData.Icons[index - 1]));
            }
            else
            {
              RaiseError(errorEvent);
            }
          }
          else
          {
            if (0 < index && index <= iconData.Texs.Length)
            {
              completedEvent(new ImageData(iconData.Texs[index - 1]));
            }
            else
            {
              RaiseError(errorEvent);
            }
          }
          break;
        case DataType.AssetBundle:
          {
            // Each listed type formats its own path pattern with index; types without a case of
            // their own fall through to the gift range check below.
            switch (iconData.IconType)
            {
              // AssetBundle
              case IconType.Item:
                LoadAssetBundle(iconData.ImgType, string.Format(GameMaster.GetData<AssetName>().ItemPathFormat, index), completedEvent, errorEvent);
                break;
              case IconType.Material:
                LoadAssetBundle(iconData.ImgType, string.Format(GameMaster.GetData<AssetName>().MaterialIconFormat, index), completedEvent, errorEvent);
                break;
              case IconType.Badge:
                LoadAssetBundle(iconData.ImgType, string.Format(GameMaster.GetData<AssetName>().BadgeIconFormat, index), completedEvent, errorEvent);
                break;
              case IconType.Poster:
                LoadAssetBundle(iconData.ImgType, string.Format(GameMaster.GetData<AssetName>().PosterIconFormat, index), completedEvent, errorEvent);
                break;
              case IconType.Bgm:
                LoadAssetBundle(iconData.ImgType, string.Format(GameMaster.GetData<AssetName>().MusicIconFormat, index), completedEvent, errorEvent);
                break;
              case IconType.Doll:
                LoadAssetBundle(iconData.ImgType, string.Format(GameMaster.GetData<AssetName>().DollIconFormat, index), completedEvent, errorEvent);
                break;
              case IconType.EventPoint:
                LoadAssetBundle(iconData.ImgType, string.Format(GameMaster.GetData<AssetName>().EventPointIconFormat, index), completedEvent, errorEvent);
                break;
              case IconType.ExchangePoint:
                LoadAssetBundle(iconData.ImgType, string.Format(GameMaster.GetData<AssetName>().ItemExchangePointIconFormat, index), completedEvent, errorEvent);
                break;
              case IconType.NotReceive:
                LoadAssetBundle(iconData.ImgType, string.Format(GameMaster.GetData<AssetName>().NotReceiveFormat, index), completedEvent, errorEvent);
                break;
              default:
                // Collects every defined IconType value from CardGift1 to CardGift23 inclusive; a
                // value in that range that is not a defined member is not in the list and reports
                // an error.
                var types = Enum.GetValues(typeof(IconType)).Cast<IconType>();
                var candyTypes = types.Where((IconType iconType) =>
                {
                  return IconType.CardGift1 <= iconType && iconType <= IconType.CardGift23;
                }).ToArray();
                if (candyTypes.Contains(iconData.IconType))
                {
                  // The gift path is formatted from the enum's own numeric value through
                  // GetHashCode rather than from index, so the index argument is not used for gift
                  // types.
                  LoadAssetBundle(iconData.ImgType, string.Format(GameMaster.GetData<AssetName>().GiftIconsFormat, iconData.IconType.GetHashCode()), completedEvent, errorEvent);
                }
                else
                {
                  RaiseError(errorEvent);
                }
                break;
            }
            break;
          }
      }
    }

    private static void RaiseError(Action errorEvent)
    {
      if (errorEvent != null)
      {
        errorEvent();
      }
    }

    /// <summary>
    /// Sprite data is loaded as a Sprite and every other ImgType as a Texture2D; a null asset from
    /// the loader is reported through errorEvent when one is given.
    /// </summary>
    private static void LoadAssetBundle(ImageType imgType, string path, Action<ImageData> completedEvent, Action errorEvent)
    {
      if (imgType == ImageType.Sprite)
      {
        LoaderManager.LoadData<Sprite>(path, (assetName, asset) =>
        {
          if (asset != null)
          {
            completedEvent(new ImageData(asset));
          }
          else
          {
            if (errorEvent != null)
            {
              errorEvent();
            }
          }
        });
      }
      else
      {
        LoaderManager.LoadData<Texture2D>(path, (assetName, asset) =>
        {
          if (asset != null)
          {
            completedEvent(new ImageData(asset));
          }
          else
          {
            if (errorEvent != null)
            {
              errorEvent();
            }
          }
        });
      }
    }

    public void SetGrayScale()
    {
      // Tints only the component used by the current ImgType; the gray stays until another color
      // is assigned to that component.
      switch (this.iconData.ImgType)
      {
        case ImageType.Sprite:
          this.iconImage.color = Color.gray;
          break;
        case ImageType.ChromaPack:
          this.rawImage.color = Color.gray;
          break;
        case ImageType.ChromaPackTransparent:
          this.rawImageTransparent.color = Color.gray;
          break;
      }
    }

    /// <summary>
    /// カウントボード表示
    /// </summary>
    public void ShowCountBoard(CountType cType, int count)
    {
      this.SetCountBoard(cType, count);
    }

    /// <summary>
    /// Shows the board matching cType and hides the others; None hides all three. For Point and
    /// Sheet, a count of 10000 or more (integer division gives count / 10000 &gt; 0) narrows the
    /// board to 0.83 of its width: 12345 narrows it, while 9999 or any negative count does not.
    /// </summary>
    void SetCountBoard(CountType cType, int count)
    {
      switch (cType)
      {
        case CountType.None:
          this.numberBoard.SetActive(false);
          this.pointBoard.SetActive(false);
          this.sheetBoard.SetActive(false);
          break;
        case CountType.Number:
          this.numberBoard.SetActive(true);
          this.pointBoard.SetActive(false);
          this.sheetBoard.SetActive(false);
          this.numberCount.SetScore(count);
          break;
        case CountType.Point:
          this.numberBoard.SetActive(false);
          this.sheetBoard.SetActive(false);

          this.pointBoard.SetActive(true);
          this.pointCount.SetScore(count);
          if (count / 10000 > 0)
          {
            this.pointBoard.transform.localScale = new Vector3(0.83f, 1f, 1f);
          }
          break;
        case CountType.Sheet:
          this.numberBoard.SetActive(false);
          this.pointBoard.SetActive(false);

          this.sheetBoard.SetActive(true);
          this.sheetCount.SetScore(count);
          if (count / 10000 > 0)
          {
            this.sheetBoard.transform.localScale = new Vector3(0.83f, 1f, 1f);
          }
          break;
      }
    }

    /// <summary>
    /// Moves only the board for cType in local space; CountType.None changes nothing.
    /// </summary>
    public void SetPositionCountBoard(CountType cType, Vector3 pos)
    {
      switch (cType)
      {
        case CountType.Number:
          this.numberBoard.transform.localPosition = pos;
          break;
        case CountType.Point:
          this.pointBoard.transform.localPosition = pos;
          break;
        case CountType.Sheet:
          this.sheetBoard.transform.localPosition = pos;
          break;
      }
    }
  }
}
