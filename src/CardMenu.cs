/*
 * Card menu screen whose buttons switch to the table, deck, registration, release or enhance-table
 * menus. Awake and the Synthesis button reset the shared enhance mode, while the limit break,
 * evolution and skill enhance buttons set their own mode before switching to the same
 * enhance-table menu. Start clears the candidate card list and defers all button wiring and the
 * coordinate manual to inAnimeEndEvent.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CardMenu : MenuObject
{
    /// <summary>
    /// Each value is an index into cardMenuButtons, so the serialized array must list the buttons
    /// in this order.
    /// </summary>
    enum CardMenuButton
    {
        Synthesis,
        LimitBreak,
        Evolution,
        SkillEnhance,
        Table,
        Deck,
        Regist,
        Release
    }

    [SerializeField]
    Button[] cardMenuButtons;

    /// <summary>
    /// EnhanceType is static, so a value set on an earlier pass would persist; this resets it to
    /// None.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Enhance.EnhanceTableController.EnhanceType = Enhance.EnhanceType.None;
    }

    public override void Init(Action finished)
    {
        // The Regist button is made visible before handing off to the base Init.
        cardMenuButtons[(int)CardMenuButton.Regist].gameObject.SetActive(true);
        base.Init(finished);
    }

    void Start()
    {
        //候補カードリストを初期化
        DeckDataManager.Instance.CandidateCardListReset();

        // Assigned here rather than run, so none of these subscriptions exist until
        // inAnimeEndEvent is invoked; invoking it twice would register every handler twice.
        inAnimeEndEvent = () =>
        {
            // Waits for the first frame where Menu is not busy, shows the manual once, then
            // completes.
            this.UpdateAsObservable()
            .Where(_ => !Menu.IsBusy)
            .Take(1)
            .Subscribe(_ =>
            {
                Manual.ManualManager.Instance.Show(Manual.ManualType.Coordinate, () => { });
            });

            // TakeUntilDestroy and AddTo both end these subscriptions when the game object is
            // destroyed.
            cardMenuButtons[(int)CardMenuButton.Table].OnClickAsObservable()
                .TakeUntilDestroy(gameObject)
                .Subscribe(_ =>
                {
                    Menu.Instance.ChangeMenu(MenuType.TableTop);
                })
                .AddTo(gameObject);

            cardMenuButtons[(int)CardMenuButton.Deck].OnClickAsObservable()
                .TakeUntilDestroy(gameObject)
                .Subscribe(_ =>
                {
                    Menu.Instance.ChangeMenu(MenuType.CardDeck);
                })
                .AddTo(gameObject);

            cardMenuButtons[(int)CardMenuButton.Regist].OnClickAsObservable()
                .TakeUntilDestroy(gameObject)
                .Subscribe(_ =>
                {
                    Menu.Instance.ChangeMenu(MenuType.CardRegist);
                })
                .AddTo(gameObject);

            cardMenuButtons[(int)CardMenuButton.Release].OnClickAsObservable()
                .TakeUntilDestroy(gameObject)
                .Subscribe(_ =>
                {

                    Menu.Instance.ChangeMenu(MenuType.CardRelease);
                })
                .AddTo(gameObject);

            // The four enhance buttons share one destination; only the static EnhanceType set
            // first tells them apart.
            cardMenuButtons[(int)CardMenuButton.Synthesis].OnClickAsObservable()
                .Subscribe(_ =>
                {
                    Enhance.EnhanceTableController.EnhanceType = Enhance.EnhanceType.None;
                    Menu.Instance.ChangeMenu(MenuType.CardEnhanceTable);
                })
                .AddTo(gameObject);

            cardMenuButtons[(int)CardMenuButton.LimitBreak].OnClickAsObservable()
                .Subscribe(_ =>
                {
                    Enhance.EnhanceTableController.EnhanceType = Enhance.EnhanceType.CardLimiteBreak;
                    Menu.Instance.ChangeMenu(MenuType.CardEnhanceTable);
                })
                .AddTo(gameObject);

            cardMenuButtons[(int)CardMenuButton.Evolution].OnClickAsObservable()
                .Subscribe(_ =>
                {
                    Enhance.EnhanceTableController.EnhanceType = Enhance.EnhanceType.CardEvolution;
                    Menu.Instance.ChangeMenu(MenuType.CardEnhanceTable);
                })
                .AddTo(gameObject);

            cardMenuButtons[(int)CardMenuButton.SkillEnhance].OnClickAsObservable()
                .Subscribe(_ =>
                {
                    Enhance.EnhanceTableController.EnhanceType = Enhance.EnhanceType.SkillEnhance;
                    Menu.Instance.ChangeMenu(MenuType.CardEnhanceTable);
                })
                .AddTo(gameObject);
        };
    }
}
