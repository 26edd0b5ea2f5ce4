/*
 * Plays the experience gauges of each character that took part in the live, one after another.
 * Start hides the footer, gives one CharaExpGauge to each unit_exp_list entry and waits
 * waitCharaTime. It then chains the gauges through their completion callbacks. The first click
 * skips them all, and the footer comes back once the last gauge reports it is done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using MonoBehaviourExtension;

public class MenuResultChara : MenuObject {
    [SerializeField] private CharaExpGauge[] charaList;
    [SerializeField] private float waitCharaTime;
    [SerializeField] private float charaSpaceTime;

    private bool isCompleted;

    IEnumerator Start()
    {
        yield return StartCoroutine(GameController.WaitForReady());

        Menu.Instance.Footer.gameObject.SetActive(false);

        while (!LoginController.IsGetUserInfo)
        { yield return null; }

        // charaList needs at least as many entries as unit_exp_list.
        for (int i = 0; i < LiveData.ResultData.result_data.unit_exp_list.Length; i++)
        {
            charaList[i].Init(LiveData.ResultData.result_data.unit_exp_list[i]);
        }

        this.DelayTime(waitCharaTime,
            () =>
            {
                PlayCharaExp();
            });
        // The first click before the end sets the spacing to zero and skips every gauge. The chain
        // keeps running, but each remaining Play finishes at once because its gauge is already
        // skipped.
        this.UpdateAsObservable()
            .Where(_ => Input.GetMouseButtonDown(0) && !isCompleted)
            .Take(1)
            .Subscribe(
            _ =>
            {
                charaSpaceTime = 0;
                for (int i = 0; i < LiveData.ResultData.result_data.unit_exp_list.Length; i++)
                {
                    charaList[i].Skip();
                }
            });
    }

    private void PlayCharaExp(int charaIndex = 0)
    {
        charaList[charaIndex].Play(() =>
        {
            // charaIndex is the captured parameter, so incrementing it selects the next gauge for
            // this callback.
            charaIndex += 1;
            if (charaIndex < LiveData.ResultData.result_data.unit_exp_list.Length)
            {
                this.DelayTime(charaSpaceTime,
                    () =>
                    {
                        PlayCharaExp(charaIndex);
                    });
            }
            else
            {
                isCompleted = true;
                Menu.Instance.Footer.gameObject.SetActive(true);
            }
        });
    }

    public override void OnDecision()
    {
        Menu.Instance.ChangeMenu(MenuType.MenuResultTargetList);
    }
}
