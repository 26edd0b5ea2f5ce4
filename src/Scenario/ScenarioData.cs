/*
 * Serializable description of one scenario to play: its type, chapter, corner, story, title, and
 * whether this is a first play or an initial-event play. ScriptName derives the script asset name
 * from the type, chapter and story.
 */
using UnityEngine;
using System;

namespace Scenario
{
  [Serializable]
  public class ScenarioData
  {
    [SerializeField] private ScenarioType type;
    [SerializeField] private int chapterId;
    [SerializeField] private int cornerId;
    [SerializeField] private int storyId;
    [SerializeField] private string storyTitle;
    [SerializeField] private bool isFirstTime;
    [SerializeField] private bool isInitialEvent;

    /// <summary>
    /// Leaves cornerId at 0 and isInitialEvent false.
    /// </summary>
    public ScenarioData(ScenarioType type, int chapterId, int storyId, string storyTitle, bool isFirstTime)
    {
      this.type = type;
      this.chapterId = chapterId;
      this.storyId = storyId;
      this.storyTitle = storyTitle;
      this.isFirstTime = isFirstTime;
    }

    public ScenarioData(ScenarioType type, int chapterId, int cornerId, int storyId, string storyTitle, bool isFirstTime)
    {
      this.type = type;
      this.chapterId = chapterId;
      this.cornerId = cornerId;
      this.storyId = storyId;
      this.storyTitle = storyTitle;
      this.isFirstTime = isFirstTime;
    }

    /// <summary>
    /// Initial event scenario: always Event type, story 1, a first play, and marked initial, which
    /// sends ReturnPrevScene to the event live top.
    /// </summary>
    public ScenarioData(int chapterId, int cornerId, string storyTitle)
    {
      this.type = ScenarioType.Event;
      this.chapterId = chapterId;
      this.cornerId = cornerId;
      this.storyId = 1;
      this.storyTitle = storyTitle;
      this.isFirstTime = true;
      this.isInitialEvent = true;
    }

    public ScenarioType Type
    {
      get { return type; }
      private set { type = value; }
    }

    public int ChapterId
    {
      get { return chapterId; }
      private set { chapterId = value; }
    }

    /// <summary>
    /// CornerId and StoryTitle are the only properties with public setters.
    /// </summary>
    public int CornerId
    {
      get { return cornerId; }
      set { cornerId = value; }
    }

    public int StoryId
    {
      get { return storyId; }
      private set { storyId = value; }
    }

    public string StoryTitle
    {
      get { return storyTitle; }
      set { storyTitle = value; }
    }

    public bool IsFirstTime
    {
      get { return isFirstTime; }
      private set { isFirstTime = value; }
    }

    public bool IsInitialEvent
    {
      get { return isInitialEvent; }
      private set { isInitialEvent = value; }
    }

    /// <summary>
    /// Built from the lowercased first letter of the type name, then the chapter and story
    /// zero-padded. Main chapter 5, story 12 gives m005_012; Chara gives c05_012 with a two-digit
    /// chapter; Event gives e005_012. Any other type yields an empty string.
    /// </summary>
    public string ScriptName
    {
      get
      {
        string name = string.Empty;

        switch (this.Type)
        {
          case ScenarioType.Main:
            name = string.Format("{0}{1:D3}_{2:D3}", this.Type.ToString().Substring(0, 1).ToLower(),
              this.ChapterId, this.StoryId);
            break;
          case ScenarioType.Chara:
            name = string.Format("{0}{1:D2}_{2:D3}", this.Type.ToString().Substring(0, 1).ToLower(),
              this.ChapterId, this.StoryId);
            break;
          case ScenarioType.Event:
            name = string.Format("{0}{1:D3}_{2:D3}", this.Type.ToString().Substring(0, 1).ToLower(),
              this.ChapterId, this.StoryId);
            break;
          default:
            break;
        }

        return name;
      }
    }
  }
}
