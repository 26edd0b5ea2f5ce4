/*
 * Sends the server call that records a first play of a main, chara or event scenario, building the
 * command from the chapter and story in Scenario.PlayData. Each method runs the command and passes
 * its output to onCompleted on success. On an error it hands the error to NwErrorProcess.Analyze
 * with a callback that runs the same method again with the same callbacks.
 */
using VELBEVEX.Network;
using UnityEngine;
using System;

namespace Scenario
{
  public static class ScenarioApi
  {
    /// <summary>
    /// MAINシナリオ再生開始
    /// </summary>
    /// <param name="onCompleted">成功時の処理</param>
    /// <param name="onFailed">失敗時の処理</param>
    public static void ExecMainPlay(Action<NwDataScenarioMainPlay.OutParameter> onCompleted,
      Action<NetworkError> onFailed)
    {
      // ChapterId and StoryId are read at call time, so PlayData must still hold the scenario
      // being reported.
      NwCmdScenarioMainPlay cmd = new NwCmdScenarioMainPlay(Scenario.PlayData.ChapterId, Scenario.PlayData.StoryId);
      NetworkManager.ExecCmd(cmd, error =>
      {
        if (error == null)
        {
          onCompleted(cmd.Data.OutParam);
        }
        else
        {
          NwErrorProcess.Analyze(error, () =>
          {
            // The retry goes through the public method, so a fresh command is built from PlayData
            // as it is then.
            ExecMainPlay(onCompleted, onFailed);
          });
        }
      });
    }

    /// <summary>
    /// CHARAシナリオ再生開始
    /// </summary>
    /// <param name="onCompleted">成功時の処理</param>
    /// <param name="onFailed">失敗時の処理</param>
    public static void ExecCharaPlay(Action<NwDataScenarioCharaPlay.OutParameter> onCompleted,
      Action<NetworkError> onFailed)
    {
      NwCmdScenarioCharaPlay cmd = new NwCmdScenarioCharaPlay(Scenario.PlayData.ChapterId, Scenario.PlayData.StoryId);
      NetworkManager.ExecCmd(cmd, error =>
      {
        if (error == null)
        {
          onCompleted(cmd.Data.OutParam);
        }
        else
        {
          NwErrorProcess.Analyze(error, () =>
          {
            ExecCharaPlay(onCompleted, onFailed);
          });
        }
      });
    }

    /// <summary>
    /// EVENTシナリオ再生開始
    /// </summary>
    /// <param name="onCompleted">成功時の処理</param>
    /// <param name="onFailed">失敗時の処理</param>
    public static void ExecEventPlay(Action<NwDataScenarioEventPlay.OutParameter> onCompleted,
      Action<NetworkError> onFailed)
    {
      NwCmdScenarioEventPlay cmd = new NwCmdScenarioEventPlay(Scenario.PlayData.ChapterId, Scenario.PlayData.StoryId);
      NetworkManager.ExecCmd(cmd, error =>
      {
        if (error == null)
        {
          onCompleted(cmd.Data.OutParam);
        }
        else
        {
          NwErrorProcess.Analyze(error, () =>
          {
            ExecEventPlay(onCompleted, onFailed);
          });
        }
      });
    }
  }
}
