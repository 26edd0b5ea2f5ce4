/*
 * Checks the screen size every frame and, when it changes, flips the configured window size so its
 * orientation matches the screen, then raises ChangeEvent.
 */
using System;
using UnityEngine;

public class ScreenManager : SingletonMonoBehaviour<ScreenManager>
{
    /// <summary>
    /// Starts with an empty handler so it can be raised without a null check.
    /// </summary>
    public static event Action ChangeEvent = () => { };

    public static float AspectDiffRate
    {
        get
        {
            // Configured aspect divided by screen aspect: a 1920x1080 config on a 2400x1080 screen
            // gives 1.778 / 2.222 = 0.8.
            return GameMaster.Config.windowSize.x / GameMaster.Config.windowSize.y / Screen.width * Screen.height;
        }
    }

    int screenWidth;
    int screenHeight;

    protected override void Awake()
    {
        base.Awake();
        CheckScreen();
    }

    void Update()
    {
        CheckScreen();
    }

    public void CheckScreen()
    {
        // Both fields start at 0, so the call from Awake normally fires once; a square screen
        // counts as portrait.
        if (screenWidth != Screen.width || screenHeight != Screen.height)
        {
            screenWidth = Screen.width;
            screenHeight = Screen.height;

            var isHorizontal = Screen.width > Screen.height;

            if (isHorizontal)
            {
                if (GameMaster.Config.windowSize.x < GameMaster.Config.windowSize.y)
                    GameMaster.Config.windowSize = new Vector2(GameMaster.Config.windowSize.y, GameMaster.Config.windowSize.x);
            }
            else
            {
                if (GameMaster.Config.windowSize.x > GameMaster.Config.windowSize.y)
                    GameMaster.Config.windowSize = new Vector2(GameMaster.Config.windowSize.y, GameMaster.Config.windowSize.x);
            }

            ChangeEvent();
        }
    }
}
