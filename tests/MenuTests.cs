/*
 * Drives the menu and race scenes with Play commands and reads the results from the status text
 * that Play.Run returns, one key at a time, with Play.Value. Each test loads its scene first, so
 * no state carries over between tests.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartGameHornsHidesThePlinthAndLoadsTheLevelThreeSecondsLaterAndExitGameEndsTheRun()
    {
        Play.Load("_menu");
        Assert.Equal("30", Play.Value(Play.Run("frames 60"), "plinthY"));
        Assert.EndsWith("plinthRenderer=False plinthCollider=False hornPlaying=True", Play.Run("call MenuController.StartGame", "frames"));
        // StartGame's frame, these 178 and the next frame make 180, which is three seconds at 60
        // frames a second; a frame short, the scene is still the menu.
        Assert.Equal("_menu", Play.Value(Play.Run("frames 178"), "scene"));
        Assert.Equal("race", Play.Value(Play.Run("frames"), "scene"));

        Play.Load("_menu");
        var frame = Engine.FrameCount;
        Play.Run("call MenuController.ExitGame", "frames 5");
        Assert.True(Engine.Quit);
        // Five frames were asked for but none ran, so quitting ends the run at once.
        Assert.Equal(frame, Engine.FrameCount);
    }

    [Fact]
    public void TimerCountsDownInSixDigitsAndLoadsTheMenuAtZero()
    {
        Play.Load("race");
        Assert.Equal("000299", Play.Value(Play.Run("frames 60"), "timer"));
        // At 60 frames a second, 0.03 lasts past one frame and runs out in the second.
        Assert.Equal("race", Play.Value(Play.Run("set GameTimer.GameTimerValue 0.03", "frames"), "scene"));
        Assert.Equal("_menu", Play.Value(Play.Run("frames"), "scene"));
    }

    [Fact]
    public void TimerStandsAboveTheLargestSixDigitValue()
    {
        Play.Load("race");
        Play.Run("frames", "set GameTimer.GameTimerValue 1000000", "frames 30");
        var timer = Play.Find<GameTimer>();
        // Above six digits, the timer neither counts down nor rewrites its text, so the text keeps
        // the 000300 set on the first frame.
        Assert.Equal(1000000, timer.GameTimerValue);
        Assert.Equal("000300", timer.GameTimerText.text);
    }

    [Fact]
    public void EscapeOrCyclePauseMenuTogglesThePanelAndTimeAndQuitLoadsAMenuThatRuns()
    {
        Play.Load("race");
        Assert.Contains("timeScale=0 ", Play.Run("frames", "key Escape", "frames"));
        Assert.Equal("True", Play.Value(Play.Run("frames"), "paused"));
        var status = Play.Run("key Escape", "frames");
        Assert.Equal("1 False", Play.Value(status, "timeScale") + " " + Play.Value(status, "paused"));
        Assert.Equal("True", Play.Value(Play.Run("call PauseMenu.CyclePauseMenu", "frames"), "paused"));

        Play.Run("call PauseMenu.Quit", "frames");
        Assert.Equal("0.5", Play.Value(Play.Run("frames"), "plinthY"));
        // The game was paused when Quit was called, yet the race loads after 180 frames, so time
        // runs in that menu.
        Play.Run("call MenuController.StartGame", "frames 180");
        Assert.Equal("race", Engine.Scene);
    }
}
