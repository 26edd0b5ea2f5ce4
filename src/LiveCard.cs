/*
 * Displays one card. Awake gives the card renderer its own front and back materials. SetData or
 * SetDataForDress then fills their textures and switches on stamp overlays, and Play, SetTrigger,
 * Show, Stop and SetShineEffect drive its animation and visibility. SetData writes to the
 * materials made in Awake, so it must run after Awake.
 */
using UnityEngine;

public class LiveCard : MonoBehaviour
{
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private GameObject shineEffect;
    [SerializeField]
    private MeshRenderer cardRenderer;
    [SerializeField]
    private MeshRenderer frontStampRenderer;
    [SerializeField]
    private MeshRenderer frontStampRendererUR;
    [SerializeField]
    private MeshRenderer backStampRenderer;

    private CardOverAllData cardData;

    private Material frontCardMaterial;
    private Material backCardMaterial;
    private Material frontStampMaterial;
    private Material backStampMaterial;

    private bool isAutoRotate;
    private bool isAutoScaling;

    private bool inverseDepth;

    private void Awake()
    {
        // The renderer needs at least two shared materials. Index 0 is the front and index 1 the
        // back, and both are copied so that each card's textures stay separate.
        frontCardMaterial = Instantiate(cardRenderer.sharedMaterials[0]);
        backCardMaterial = Instantiate(cardRenderer.sharedMaterials[1]);
        cardRenderer.sharedMaterials = new Material[] { frontCardMaterial, backCardMaterial };
    }

    public void Play(string animeName, int animeIndex = 0)
    {
        // Starts the state at normalized time 0 on layer animeIndex, so it restarts even if that
        // state is already playing.
        animator.Play(animeName, animeIndex, 0f);
    }

    public void SetTrigger(string triggerName)
    {
        animator.SetTrigger(triggerName);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Stop()
    {
        gameObject.SetActive(false);
    }

    public void SetData(CardOverAllData cardData)
    {
        this.cardData = cardData;

        // Card resources are loaded only when the CardB data is empty, and this happens before the
        // textures are read.
        if (this.cardData.Resource.IsEmpty(Card.CardDataType.CardB)) SingletonClass<CardDataManager>.Instance.LoadNormalSprites(this.cardData.Values.CardId);
        frontCardMaterial.mainTexture = this.cardData.Resource.NormalTexs.FrontTex;
        backCardMaterial.mainTexture = this.cardData.Resource.NormalTexs.BackTex;

        var stampTexture = SingletonClass<CardDataManager>.Instance.GetFrontStamp(cardData, Card.CardDataType.CardB);
        if (stampTexture != null)
        {
            // Ultra-rare cards put the front stamp on a separate renderer.
            if (cardData.BaseRarity != Card.Rarity.UltraRare)
            {
                frontStampRenderer.gameObject.SetActive(true);
                // A new material is created from the current one on every call, so repeated
                // SetData calls create repeated copies.
                frontStampRenderer.sharedMaterial = new Material(frontStampRenderer.sharedMaterial);
                frontStampRenderer.sharedMaterial.mainTexture = stampTexture.texture;
            }
            else
            {
                frontStampRendererUR.gameObject.SetActive(true);
                frontStampRendererUR.sharedMaterial = new Material(frontStampRendererUR.sharedMaterial);
                frontStampRendererUR.sharedMaterial.mainTexture = stampTexture.texture;
            }
        }
        stampTexture = SingletonClass<CardDataManager>.Instance.GetBackStamp(cardData);
        if (stampTexture != null)
        {
            backStampRenderer.gameObject.SetActive(true);
            backStampRenderer.sharedMaterial = new Material(frontStampRenderer.sharedMaterial);
            backStampRenderer.sharedMaterial.mainTexture = stampTexture.texture;
        }
    }

    /// <summary>
    /// Asynchronous variant for the dressing room. Textures are applied inside the load
    /// callback, or at once when the card's resources are already loaded.
    /// </summary>
    public void SetDataForDress(CardOverAllData cardData)
    {
        this.cardData = cardData;

        if (this.cardData.Resource.IsEmpty(Card.CardDataType.CardB))
        {
            // Textures and stamps are applied only inside the callback and only on success; on
            // failure the card keeps whatever it showed before.
            SingletonClass<CardDataManager>.Instance.LoadNormalSprites(this.cardData, isSucceeded =>
            {
                if (isSucceeded)
                {
                    frontCardMaterial.mainTexture = this.cardData.Resource.NormalTexs.FrontTex;
                    backCardMaterial.mainTexture = this.cardData.Resource.NormalTexs.BackTex;

                    var stampTexture = SingletonClass<CardDataManager>.Instance.GetFrontStamp(cardData, Card.CardDataType.CardB);
                    if (stampTexture != null)
                    {
                        if (cardData.BaseRarity != Card.Rarity.UltraRare)
                        {
                            frontStampRenderer.gameObject.SetActive(true);
                            frontStampRenderer.sharedMaterial = new Material(frontStampRenderer.sharedMaterial);
                            frontStampRenderer.sharedMaterial.mainTexture = stampTexture.texture;
                        }
                        else
                        {
                            frontStampRendererUR.gameObject.SetActive(true);
                            frontStampRendererUR.sharedMaterial = new Material(frontStampRendererUR.sharedMaterial);
                            frontStampRendererUR.sharedMaterial.mainTexture = stampTexture.texture;
                        }
                    }
                    stampTexture = SingletonClass<CardDataManager>.Instance.GetBackStamp(cardData);
                    if (stampTexture != null)
                    {
                        backStampRenderer.gameObject.SetActive(true);
                        backStampRenderer.sharedMaterial = new Material(frontStampRenderer.sharedMaterial);
                        backStampRenderer.sharedMaterial.mainTexture = stampTexture.texture;
                    }
                }
            });
        }
        else
        {
            // Resources are already present, so SetData finds CardB non-empty, skips loading and
            // applies everything at once.
            SetData(cardData);
        }
    }

    public void SetShineEffect(bool isActive)
    {
        shineEffect.SetActive(isActive);
    }
}
