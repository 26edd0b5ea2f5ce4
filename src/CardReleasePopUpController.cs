using VELBEVEX;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class CardReleasePopUpController : BasePopUpController
{
    [SerializeField]
    private Button decisionButton;
    [SerializeField]
    private Button cancelButton;

    // Use this for initialization
    void Start()
    {
        // Decision closes with OnClosed kept, so the release callback runs.
        decisionButton.OnClickAsObservable()
            .Take(1)
            .Subscribe(_ => Close());

        cancelButton.OnClickAsObservable()
            .Take(1)
            .Subscribe(_ =>
            {
                // Clearing OnClosed before Close makes cancel close without running the callback.
                OnClosed = null;
                Close();
            });
    }
}
