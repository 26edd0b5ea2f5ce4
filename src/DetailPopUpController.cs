/*
 * Card detail popup that fills in appeal points, next experience, skill info and evolution
 * materials, and tears itself down on close. Start runs the inherited Init before the two methods
 * that read detailCard. Close chooses the after-close behavior depending on whether this popup is
 * the one added on top of another popup, then hands off to the base close.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class DetailPopUpController : DetailPopUpObject
{
    [SerializeField]
    Text skillName;
    [SerializeField]
    Button skillDetailButton;
    [SerializeField]
	Text appealPoint;
	[SerializeField]
    protected Text nextExp;
	[SerializeField]
    protected GameObject iconRes;
	[SerializeField]
    protected Vector2 iconSize;
    [SerializeField]
    protected Image evolutionMaxImage;

    void Start()
    {
		Init ();
        Set ();
        SetEvolutionMaterial ();
	}

    /// <summary>
    /// 進化素材
    /// </summary>
    void SetEvolutionMaterial()
    {
        // With no evolution data, neither material icons nor the max image are shown.
        if (detailCard.DetailData.EvolutionData == null)
            return;

        var evolutionData = detailCard.DetailData.EvolutionData;

        // NextEvolutionType None shows the evolution max image; any other value creates one
        // material icon per entry in Materials.
        if (evolutionData.NextEvolutionType != CardDetailData.NextEvolutionType.None)
        {
            var length = evolutionData.Materials.Length;
            for (var i = 0; i < length; i++)
            {
                var enhanceIcon = Instantiate(enhanceIconPrefab) as Enhance.EnhanceMaterialController;
                enhanceIcon.SetDetailIcon(
                    Icon.IconType.Material, 
                    evolutionData.Materials[i].MaterialId,
                    evolutionData.Materials[i].MaterialName,
                    evolutionData.Materials[i].NeedCount,
                    iconSize);
                enhanceIcon.transform.SetParent (iconRes.transform, false);
                // Each icon is parented under iconRes and also kept in the inherited list.
                enhanceMaterialList.Add(enhanceIcon);
            }
        }
        else
            evolutionMaxImage.gameObject.SetActive(true);
    }

    public override void Close ()
    {
        // Both buttons are disabled first so no click is handled while the popup is closing.
        skillDetailButton.interactable = false;
        variableButton.interactable = false;
        // When this is the added popup, OnClosed is replaced so closing removes only this layer
        // and reopens the popup below it.
        if (this == SingletonMonoBehaviour<CardPopUpWindow>.Instance.AddPopUpObject)
            OnClosed = () => 
            {
                SingletonMonoBehaviour<CardPopUpWindow>.Instance.DestroyAddPopUp();
                SingletonMonoBehaviour<CardPopUpWindow>.Instance.ReOpenPopUp();
            };
        else
        {
            // Otherwise the cleanup is appended to any existing callback. It releases the card's
            // textures, clears the card references and destroys the popup.
            OnClosed += () => 
            {
                if (detailCard != null)
                {
                    if(detailCard.Resource != null)
                    {
                        detailCard.Resource.NormalTexs.Release();
                        detailCard.Resource.ExpandTexs.Release();
                    }
                    detailCard = null;
                }

                SingletonClass<CardDataManager>.Instance.DetailShowCard = null;
                SingletonMonoBehaviour<CardPopUpWindow>.Instance.DestroyPopUp();
            };
        }
        // The base close runs last, after OnClosed has been set up.
        base.Close();
    }

    private void Set()
	{
        var unsetText = "-";

        appealPoint.text = string.Format(digitPlaceHolder, detailCard.Values.AppealPoint);
 		// The collection list shows "-" for next experience; other menus format it with the
 		// inherited digitPlaceHolder.
 		nextExp.text = Menu.CurMenuType == MenuType.CollectionList ? unsetText : string.Format(digitPlaceHolder,  detailCard.DetailData.NextExp);

        // A skill is shown only when the card has skill values and a non-empty description;
        // otherwise the name shows "-" and the detail button stays disabled.
        if (detailCard.SkillValues != null && ! string.IsNullOrEmpty(detailCard.DetailData.SkillDescription))
        {
            
            skillName.text = detailCard.DetailData.SkillName;
            if (Menu.CurMenuType != MenuType.CollectionList)
            {
                var levelText = VELBEVEX.TextManager.Get(VELBEVEX.TextType.Card.LevelFormat);
                var levelString = string.Format(levelText, detailCard.SkillValues.SkillLevel);
                // Outside the collection list, the formatted skill level is appended to the skill
                // name.
                skillName.text += levelString;
            }
            skillDetailButton.interactable = true;

            skillDetailButton.OnClickAsObservable ()
                .Subscribe (_ =>
                {
                    // The detail button opens a popup with the skill description; the subscription
                    // lasts as long as this object.
                    PopupWindowManager.Open (detailCard.DetailData.SkillDescription);
                })
                .AddTo (gameObject);
        }
        else
        {
            skillDetailButton.interactable = false;
            skillName.text = unsetText;
        }
	}
}
