using UnityEngine;
/// <summary>
/// アニメーション終了時にアニメータ消滅
/// </summary>
public class AnimatorDestructorStateMachine : StateMachineBehaviour
{
    /// <summary>
    /// アニメーション終了を検出
    /// </summary>
    /// <param name="animator">アニメータ</param>
    /// <param name="stateInfo">ステートインフォ</param>
    /// <param name="layerIndex">御覧のアニメーションレイヤー</param>
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Applies to any state carrying this behaviour and destroys the animator's whole object.
        if (stateInfo.normalizedTime > 1.0f)
        {
            Destroy(animator.gameObject);
        }
    }
}
