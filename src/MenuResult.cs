/*
 * Shows the live result reward screen. Once the game and user info are ready, it plays narration
 * and runs the ResultReward sequence, then enables the Decision footer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuResult : MenuObject
{
    /// <summary>
    /// Static so that StopVoice can stop the narration after this menu is gone, as
    /// MenuResultTargetList does when it is destroyed.
    /// </summary>
    static CriAtomSource ResultVoice;
    [SerializeField] private ResultReward reward;
    readonly string narratorVoice003 = "vo_live_003";

    IEnumerator Start()
    {
        yield return StartCoroutine(GameController.WaitForReady());

        while (!LoginController.IsGetUserInfo)
        { yield return null; }
        ResultVoice = SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal(narratorVoice003);

        reward.Play(() =>
        {
            Menu.Instance.Footer.SetType(MenuFooter.Type.Decision);
        });
    }

    public override void OnDecision()
    {
        Menu.Instance.ChangeMenu(MenuType.MenuResultChara);
    }

    public static void StopVoice()
    {
        if (ResultVoice != null)
        {
            ResultVoice.Stop();
        }
    }
}
