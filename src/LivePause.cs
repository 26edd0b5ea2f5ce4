/*
 * Singleton that pauses and resumes a live by saving and zeroing Time.timeScale and pausing
 * sounds. While paused it shows a window with the stage name, a message and a level sprite. A
 * second OnPauseEvent plays the Hide animation, and the animation's callback restores the time
 * scale and sounds. OnBackMenu leaves the live: it resets the time scale, stops sound, releases
 * live data, then fades out and loads the menu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using AnimatorExtension;
using CRI.Adx2;
using Tutorial;

public class LivePause : SingletonMonoBehaviour<LivePause>
{
    /// <summary>
    /// True only while the pause button is visible and the game is not already paused.
    /// </summary>
    public bool IsPauseEnabled
    {
        get
        {
            return pauseBtn.activeSelf && isPause == false;
        }
    }

    public bool IsPause { get { return isPause; } }

    [SerializeField]
    private GameObject pauseWindow = null;

    [SerializeField]
    private Animator pauseAnime = null;

    [SerializeField]
    private GameObject pauseBtn = null;

    [SerializeField]
    private Text titleText = null;

    [SerializeField]
    private Text messageText = null;

    [SerializeField]
    private Image levelImage = null;

    [SerializeField]
    private Sprite[] levelSprites = null;

    /// <summary>
    /// Holds the time scale saved at pause, so resume can put it back.
    /// </summary>
    private float curTimeScale = 1f;
    private bool isPause = false;

    [SerializeField, SceneName(true)]
    private string menuSceneName = null;

    protected override void Awake()
    {
        base.Awake();
        curTimeScale = 1f;
    }

    public void Init()
    {
        this.isPause = false;
    }

    public void OnPauseEvent()
    {
        if (isPause == false)
        {
            // The time scale is saved before it is set to 0. That way a live running at, say, 1.5
            // resumes at 1.5 and not at 0.
            curTimeScale = Time.timeScale;
            SingletonMonoBehaviour<CriSoundManager>.Instance.PauseSounds();
            Time.timeScale = 0f;
            isPause = true;

            titleText.text = LiveData.LiveStageName;
            messageText.text = VELBEVEX.TextManager.Get(VELBEVEX.TextType.Live.Retire);
            // LevelType is 1-based. Level 1 uses sprite 0, so LevelType must run from 1 to the
            // length of levelSprites.
            levelImage.sprite = levelSprites[(int)LiveData.LevelType-1];
            levelImage.SetNativeSize();

            pauseWindow.SetActive(true);
            pauseAnime.Play("Show");
            SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(SoundSe.se_pause_01, false);
        }
        else
        {
            // isPause stays true until the Hide animation's callback runs. Calls made during the
            // animation therefore take this branch again and do not pause a second time.
            StartCoroutine(pauseAnime.Play("Hide", () =>
            {
                Time.timeScale = curTimeScale;
                SingletonMonoBehaviour<CriSoundManager>.Instance.ResumeSounds();
                // LiveSound is resumed on its own, besides the general sound manager.
                SingletonMonoBehaviour<LiveSound>.Instance.Resume();
                isPause = false;
                pauseWindow.SetActive(false);
            }));
        }
    }

    public void ShowPauseBtn()
    {
        // The button appears only once the tutorial has ended.
        if(TutorialManager.IsEnd)
        {
            pauseBtn.SetActive(true);
        }
    }

    public void HidePauseBtn()
    {
        pauseBtn.SetActive(false);
    }

    public void OnBackMenu()
    {
        // Sets the time scale back to 1, because leaving from the pause menu would otherwise carry
        // the paused scale of 0 into the menu scene.
        Time.timeScale = 1f;
        SingletonMonoBehaviour<CriSoundManager>.Instance.Stop();
        LiveData.ReleaseLiveData();
        SingletonMonoBehaviour<TransitionManager>.Instance.FadeOut(0.3f, Color.black, () =>
        {
            SceneManager.LoadScene(menuSceneName);
        });
    }
}
