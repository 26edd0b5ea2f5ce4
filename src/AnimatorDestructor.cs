/*
 * Destroys its own GameObject when a state of the watched Animator runs past one full cycle, or
 * when its renderer leaves every camera's view. The end is detected through a UniRx stream from an
 * ObservableStateMachineTrigger on the controller.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// アニメータAが終了したら削除
/// </summary>
public class AnimatorDestructor : MonoBehaviour
{
    /// <summary>
    /// 監視するアニメータ
    /// </summary>
    [SerializeField]
    private Animator targetAnimator = null;

    /// <summary>
    /// 監視開始＆再生リセット
    /// </summary>
    private void Start()
    {
        if (targetAnimator == null)
        {
            targetAnimator = GetComponent<Animator>();

            if (targetAnimator == null)
            {
                Destroy(gameObject); // 対象のアニメータがアタッチしないゲームオブジェだった場合削除処理
                return;
            }
        }

        // The controller must carry an ObservableStateMachineTrigger behaviour, and the destroyed
        // object is this one even when targetAnimator sits on another object.
        var stateMachine = targetAnimator.GetBehaviour<ObservableStateMachineTrigger>();
        stateMachine.OnStateUpdateAsObservable()
            .Where(info => info.StateInfo.normalizedTime > 1.0f)        // 再生が終了しているか
            .Take(1)                                                    // イベントは1回のみ
            .Subscribe(_ => Destroy(gameObject))                        // 対象を削除
            .AddTo(gameObject);                                         // ゲームオブジェクトが自身の場合はDestoryと同時に購読をやめる

    }

    /// <summary>
    /// 画面外に移動した場合削除
    /// </summary>
    private void OnBecameInvisible()
    {
        Destroy(gameObject);
    }

}
