/*
 * Checks gamepad input as Controller reports it, the screens that print pad state, the gear
 * shifter, the random horn and the MapValue helper. Pads are faked with "pad N ..." commands that
 * press buttons or set stick and trigger axes; "off" disconnects a pad and a bare "pad N" releases
 * everything.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GamepadInterface;
using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;
using Xunit;

public class PadTests
{
    [Fact]
    public void ButtonsHoldEveryFrameAndGoDownAndUpOnChangeAndTheScreensShowThePads()
    {
        Play.Load("pads");
        Controller.FindController();
        Play.Run("pad 1 A");
        var a = Controller.GetState(PlayerIndex.One).A;
        Assert.Equal((true, true, false), (a.Hold, a.Down, a.Up));
        // Down is worked out per GetState call, not per frame: a second call with no frame between
        // still holds A but no longer reports it newly pressed.
        a = Controller.GetState(PlayerIndex.One).A;
        Assert.Equal((true, false, false), (a.Hold, a.Down, a.Up));
        Play.Run("pad 1");
        a = Controller.GetState(PlayerIndex.One).A;
        Assert.Equal((false, false, true), (a.Hold, a.Down, a.Up));

        Play.Load("pads");
        // When the frame runs, pad 1 is off and pad 2 is on; pad 1 then returns with RY=-1 and B
        // held before the next frame.
        Play.Run("pad 1 off", "pad 2 LX=0.5 A LT=0.25 RT=1 Up", "frames", "pad 1 RY=-1 B");
        var status = Play.Run("frames");
        string Shown(string name) => Object.FindObjectsOfType<Text>().Single(t => t.name == name).text;
        Assert.Equal(Shown("Player2"), Shown("Display"));
        // Sticks print as (x,y) with two decimals, left stick first.
        Assert.StartsWith("(0.50,0.00), (0.00,0.00), A: True, B: False", Shown("Display"));
        Assert.Contains("\nLT: 0.25, RT: 1\nUp: True, Down: False", Shown("Display"));
        Assert.StartsWith("(0.00,0.00), (0.00,-1.00), A: False, B: True", Shown("Player1"));
        // Each pad's rumble is its triggers as LT/RT: 0.25/1 on pad 2, and 0/0 on pad 1, which
        // presses none.
        Assert.Equal("0/0 0.25/1", Play.Value(status, "rumble1") + " " + Play.Value(status, "rumble2"));
    }

    [Fact]
    public void GearSelectorHighlightsOnePositionAndFollowsTheRayOnlyWithTheClutchDown()
    {
        Play.Load("shifter");
        var status = Play.Run("frames", "call FirstGear.SelectGear", "frames");
        Assert.Equal("FirstGear FirstGear", Play.Value(status, "selected") + " " + Play.Value(status, "highlighted"));
        Assert.Equal("FirstGear", Play.Value(Play.Run("call GearboxControl.CheckGearOption 0 1 0", "frames"), "highlighted"));
        status = Play.Run("call GearboxControl.SetClutchPosition true", "call GearboxControl.CheckGearOption 0 1 0", "frames");
        Assert.Equal("NeturalFirstRev NeturalFirstRev", Play.Value(status, "selected") + " " + Play.Value(status, "highlighted"));
        Assert.Equal("NeutralSecondThird", Play.Value(Play.Run("call GearboxControl.CheckGearOption 1 0 0", "frames"), "highlighted"));
    }

    [Fact]
    public void HornPlaysARandomClipAtStartAndOnRequestButNeverOverOneThatPlays()
    {
        Play.Load("race");
        Play.Run("frames");
        var horn = Play.Find<RandomHornPlayer>();
        var source = horn.GetComponent<AudioSource>();
        var clip = source.clip;
        Assert.True(source.isPlaying && horn.HornSounds.Contains(clip));
        // The frames add up to the clip length at 60 a second; a 2 s clip gives 30 frames before
        // the request and 90 after. A request made while the clip plays neither swaps nor restarts
        // it.
        Play.Run("frames 30", "call RandomHornPlayer.PlayRandomSound", $"frames {(int)(clip.length * 60) - 30}");
        Assert.Equal((clip, false), (source.clip, source.isPlaying));

        var played = new HashSet<AudioClip>();
        for (var i = 0; i < 20; i++)
        {
            Play.Run("call RandomHornPlayer.PlayRandomSound", "frames 100");
            played.Add(source.clip);
        }
        // Across the twenty requests every clip in the list must be picked at least once.
        Assert.True(played.SetEquals(horn.HornSounds));
    }

    [Fact]
    public void MapValueRemapsLinearly()
    {
        Play.Load("race");
        Assert.Equal("50", Play.Run("call MapValue.map 5 0 10 0 100"));
    }
}
