/*
 * Runs the guide metronome in a small popup and, on each beat, restarts a guide animation placed
 * over the tap-guide image. OnEnable starts the metronome on MenuRhythmAdjust and creates one
 * hidden copy of each guide prefab under the tap guide. It also wires the two buttons to move to
 * the adjust-top popup or the tap-measurement popup. OnDisable destroys those copies. Update polls
 * JustBeatNo, which holds a beat number for one frame when a beat lands and is -1 otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

public class AdjustExampleOptionPopUpController : BaseOptionPopUpController
{
	[SerializeField]
	private Button stopButton;
	[SerializeField]
	private Button decisionButton;

    [SerializeField]
    private Image tapGuide;

    [SerializeField]
    private MenuRhythmAdjust adjust = null;

    [SerializeField]
    private GameObject[] guideAnime = null;
    private GameObject[] guideAnimeInstance = null;

    private void OnEnable()
    {
        OptionPopUpWindow.Window.SetWindowSize(PopupWindow.SizeType.Small);

        adjust.GuideSoundStart();

        // Copies are made per prefab index, so beat number N plays the Nth prefab; a beat with no
        // matching prefab shows nothing.
        guideAnimeInstance = new GameObject[guideAnime.Length];
        for (int i = 0; i < guideAnime.Length; i++)
        {
            guideAnimeInstance[i] = Instantiate(guideAnime[i]);
            guideAnimeInstance[i].transform.SetParent(tapGuide.gameObject.transform);
            guideAnimeInstance[i].transform.localPosition = Vector3.zero;
            guideAnimeInstance[i].transform.localScale = Vector3.one;
            guideAnimeInstance[i].SetActive(false);
        }

        // TakeUntilDisable ends each subscription when the popup is disabled, so reopening it does
        // not stack click handlers.
        stopButton.OnClickAsObservable().TakeUntilDisable(gameObject).Subscribe(_ =>
        {
            SingletonMonoBehaviour<OptionPopUpWindow>.Instance.PopUpAdd(Option.MenuPopUp.AdjustTop);
        }).AddTo(gameObject);

        decisionButton.OnClickAsObservable().TakeUntilDisable(gameObject).Subscribe(_ =>
        {
            SingletonMonoBehaviour<OptionPopUpWindow>.Instance.PopUpAdd(Option.MenuPopUp.AdjustTap);        
        }).AddTo(gameObject);

        tapGuide.enabled = true;
    }

    private void OnDisable()
    {
        for (int i = 0; i < guideAnime.Length; i++)
        {
            Destroy(guideAnimeInstance[i]);
            guideAnimeInstance[i] = null;
        }
        guideAnimeInstance = null;
    }

    private void Update()
    {
        if (adjust.JustBeatNo != -1 && adjust.JustBeatNo < guideAnimeInstance.Length)
        {
            guideAnimeInstance[adjust.JustBeatNo].SetActive(true);
            // Playing "Action" at normalized time 0 restarts the animation even if that copy is
            // still mid-play from an earlier beat.
            guideAnimeInstance[adjust.JustBeatNo].GetComponent<Animator>().Play("Action", 0, 0);
        }
    }
}
