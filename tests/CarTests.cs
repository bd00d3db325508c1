/*
 * xUnit checks of the race scene. Each test loads it with Play.Load, steps it with Play.Run
 * command strings (frames, pad and key input, sets on script fields) and reads named status values
 * back with Play.Value. The asserts compare wheels, body, steering wheels, shifter, rumble, horn,
 * chase camera and dashboard needles against worked numbers. The helpers at the top look the car
 * up again on every call instead of keeping a reference.
 */
using System;
using System.Linq;
using Assets.Scripts.Camera;
using Assets.Scripts.CarController;
using Assets.Scripts.Gameplay;
using UnityEngine;
using Xunit;

public class CarTests
{
    private static CarController Car() => Play.Find<CarController>();
    private static WheelCollider[] Wheels() => Car().GetComponentsInChildren<WheelCollider>();
    private static Rigidbody Body() => Car().GetComponent<Rigidbody>();

    [Fact]
    public void ThrottleGivesRpmAndTorqueThatClutchBrakeAndNeutralCutAndTheBodyIsHeldAndDragged()
    {
        Play.Load("race");
        var status = Play.Run("frames", "set CarController.Gear 1", "pad 1 RT=0.5", "frames 3");
        Assert.Equal("4050", Play.Value(status, "rpm"));
        var full = Wheels()[0].motorTorque;
        Assert.True(full > 0);
        Play.Run("pad 2 LT=0.5 RT=0.2", "frames 3");
        // Pressing pad 2's clutch halfway must bring every wheel to 0.4 of the torque read before,
        // within two decimals.
        Assert.All(Wheels(), w => Assert.Equal(0.4f * full, w.motorTorque, 2));
        Play.Run("set CarController.Gear 0", "set CarController.Steering 20", "frames 3");
        // The first two wheels found stay straight and the last two take the steering, so the
        // steered front pair come last in child order; neutral (gear 0) must leave no torque.
        Assert.Equal(new[] { 0f, 0f, 20f, 20f }, Wheels().Select(w => w.steerAngle));
        Assert.All(Wheels(), w => Assert.Equal(0, w.motorTorque));
        // A car that wakes turned and tilted keeps its wheels square to it, the front pair steered.
        Play.Run("set CarController.Steering 0", "frames");
        Car().transform.eulerAngles = new Vector3(10, 90, 0);
        Engine.Send(Car(), "Awake");
        Play.Run("set CarController.Steering 20", "frames 3");
        Assert.Equal(new[] { 0f, 0f, 20f, 20f }, Wheels().Select(w => MathF.Round(w.transform.localEulerAngles.y, 3)));
        Car().transform.eulerAngles = Vector3.zero;

        Body().velocity = new Vector3(0, 0, 100);
        // 100 m/s is about 224 mph, yet the reading is 130 and the body is cut to 130 / 2.2369363
        // ≈ 58.12 m/s, so 130 mph acts as a top speed.
        Assert.Equal("130", Play.Value(Play.Run("frames 6"), "speed"));
        Assert.Equal(130 / 2.2369363f, Body().velocity.magnitude, 3);
        Play.Run("pad 1 RT=0.1", "frames");
        var coasting = Body().velocity.magnitude;
        Play.Run("frames 6");
        // At light throttle, six more frames must scale the speed by 0.99 five times; for example
        // 50 m/s would end near 47.55.
        Assert.Equal(coasting * MathF.Pow(0.99f, 5), Body().velocity.magnitude, 3);

        // Rolled onto its side, the car's downforce pushes it sideways: 150 times its speed each step.
        Play.Run("pad 1 RT=0.5", "frames");
        Car().transform.eulerAngles = new Vector3(0, 0, 90);
        Body().velocity = new Vector3(0, 0, 10);
        Play.Run("frames 6");
        // The expected sideways speed counts five pushes of 150 × 10 divided by the mass; with a
        // mass of 1500 that is 5 along x.
        Assert.Equal(5 * 150 * 10 / Body().mass, Body().velocity.x, 4);
    }

    [Fact]
    public void GearFactorCutsTorqueBelowTheBandAndAllOfItAboveAndNeutralAndReverseSkipIt()
    {
        Play.Load("race");
        Play.Run("frames", "set CarController.Throttle 1");
        float Torque(int gear, float mph)
        {
            Play.Run($"set CarController.Gear {gear}");
            Body().velocity = new Vector3(0, 0, mph / 2.2369363f);
            Engine.Send(Car(), "FixedUpdate");
            return Wheels()[0].motorTorque;
        }

        var full = Torque(3, 90);
        // At 40 mph in third the torque is 1 - 30/110 ≈ 0.727 of the 90 mph value, and at 120 mph
        // it is none. Reverse at 120 mph keeps torque in the ratio of its GearRatio value to
        // third's.
        Assert.Equal(1 - 30 / 110f, Torque(3, 40) / full, 3);
        Assert.Equal(0, Torque(3, 120));
        Assert.Equal(0, Torque(0, 40));
        Assert.Equal(Car().GearRatio.Evaluate(-1) / Car().GearRatio.Evaluate(3), Torque(-1, 120) / full, 3);
    }

    [Fact]
    public void PadsSteerDriveBrakeClutchAndHorn()
    {
        Play.Load("race");
        Play.Run("frames");
        var wheels = UnityEngine.Object.FindObjectsOfType<SteeringWheelController>();
        // Player 1 turns the stick clockwise one and a half turns, 10 degrees a frame; one step is
        // lost each time the stick passes the top.
        for (var step = 0; step <= 55; step++)
        {
            var angle = step * 10 * Math.PI / 180;
            Play.Run($"pad 1 LX={Math.Sin(angle)} LY={Math.Cos(angle)} RT=0.6 LT=0.3", "frames");
        }
        // Fifty-five counted steps of 10 degrees make 540 degrees, which shows as 180 on the first
        // wheel and gives a steering of 22.5.
        Assert.Equal(180, wheels[0].transform.eulerAngles.z, 2);
        Assert.Equal(22.5f, Car().Steering, 2);
        Assert.Equal((0.6f, 0.3f), (Car().Throttle, Car().Brake));

        var status = Play.Run("pad 2 LX=0 LY=1 LT=0.4 RT=0.8", "frames", "pad 2 LX=0.1736 LY=0.9848 LT=0.4 RT=0.8", "frames");
        Assert.Equal(350, wheels[1].transform.eulerAngles.z, 1);
        Assert.Equal((0.4f, 0.8f), (Car().Clutch, Car().Brake));
        Assert.Equal("0/0.4", Play.Value(status, "rumble2"));

        foreach (var press in new[] { "pad 1 A", "pad 1 LS", "pad 2 B", "pad 2 X" })
        {
            Assert.EndsWith("quiet", Play.Value(Play.Run("pad 1", "pad 2", "frames 100"), "horn"));
            Assert.EndsWith("playing", Play.Value(Play.Run(press, "frames"), "horn"));
        }
    }

    [Fact]
    public void StickPushUnderATenthIsIgnoredAndWithoutClutchBothMotorsBuzz()
    {
        Play.Load("race");
        Assert.Equal("0/0", Play.Value(Play.Run("frames", "pad 2 RX=0.09", "frames"), "rumble2"));
        // A push of exactly 0.1 counts. With the clutch at 0.69 both motors buzz at 0.75 and the
        // shifter stays put; at 0.7 the rumble stops and the stick moves it.
        Assert.Equal("0.75/0.75", Play.Value(Play.Run("pad 2 LT=0.69 RX=0.1", "frames"), "rumble2"));
        Assert.Equal("(0,0,0)", Play.Value(Play.Run("frames 20"), "shifter"));
        Assert.Equal("0/0", Play.Value(Play.Run("pad 2 LT=0.7 RY=1", "frames"), "rumble2"));
        Assert.NotEqual("(0,0,0)", Play.Value(Play.Run("frames 20"), "shifter"));
    }

    [Fact]
    public void StickFlickGlidesTheShifterToTheNeighbourAndTheGearFollowsOnArrival()
    {
        Play.Load("race");
        // Marker Ids need not match their places under Markers.
        foreach (var marker in UnityEngine.Object.FindObjectsOfType<Assets.Scripts.Gearbox.GearMarker>())
        {
            marker.Id += 10;
            for (var i = 0; i < marker.Neighbors.Length; i++) marker.Neighbors[i].Id += 10;
        }
        Play.Run("frames", "set CarController.Gear 3", "pad 2 LT=1 RY=1", "frames");
        // Five frames after flicking right from third, the gear still reads 0 with the shifter
        // part way (y between 0.5 and 0.9); five more bring gear 2 within 0.1 of (0, 1, 0).
        var status = Play.Run("pad 2 LT=1 RX=1", "frames", "pad 2 LT=1", "frames 5");
        Assert.Equal("0", Play.Value(status, "gear"));
        Assert.InRange(float.Parse(Play.Value(status, "shifter").Split(',')[1]), 0.5f, 0.9f);
        var shifter = Play.Find<Assets.Scripts.Gearbox.GearboxController>().transform.Cast<Transform>().First();
        Assert.Equal("2", Play.Value(Play.Run("frames 5"), "gear"));
        Assert.True(Vector3.Distance(new Vector3(0, 1, 0), shifter.position) <= 0.1f);
        Play.Run("pad 2 LT=1 RY=-1", "frames", "pad 2 LT=1", "frames 20");
        Assert.True(Vector3.Distance(Vector3.zero, shifter.position) <= 0.1f);
    }

    [Fact]
    public void ChaseCamSitsBehindAndAboveTheCar()
    {
        Play.Load("race");
        Play.Run("frames");
        var camera = Play.Find<ChaseCam>().transform;
        var expected = Car().transform.position + Quaternion.Euler(11.25f, 0, 0) * new Vector3(0, 0.5f, -9) + new Vector3(0, 1.5f, 0);
        Assert.True(Vector3.Distance(expected, camera.position) < 1e-3f);
        Assert.Equal(11.25f, camera.eulerAngles.x, 3);
    }

    [Fact]
    public void ChaseCamTurnsTheShortWayRoundPastNorth()
    {
        Play.Load("race");
        Play.Run("frames");
        Car().transform.eulerAngles = new Vector3(0, 350, 0);
        Play.Run("frames");
        // A negative private _x after the car turns to 350 shows the camera heading through north
        // rather than the long way back; 600 frames later it faces 350.
        Assert.InRange(Play.Private<float>(Play.Find<ChaseCam>(), "_x"), -10, -0.1f);
        Play.Run("frames 600");
        Assert.Equal(350, Play.Find<ChaseCam>().transform.eulerAngles.y, 1);
    }

    [Fact]
    public void SpeedometerNeedleRunsFromStartToEndOver220()
    {
        Play.Load("race");
        Play.Run("frames", "key Escape", "frames");
        // 110 is half of 220, giving half of the needle's 10-unit travel, and 300 is held at the
        // end.
        Assert.Equal("(5,0,0)", Play.Value(Play.Run("set CarController.Speed 110", "frames"), "speedo"));
        Assert.Equal("(10,0,0)", Play.Value(Play.Run("set CarController.Speed 300", "frames"), "speedo"));
    }

    [Fact]
    public void RevNeedleTurnsByMinusTheRevChangeOverDivisorAboutTheCentre()
    {
        Play.Load("race");
        // From 4000 revs the needle reads 260, that is 360 - 4000/40; dropping to 2000 turns it
        // back by 2000/40 = 50, to 310, one unit from the centre at (20, 0, 0).
        Assert.Equal("260", Play.Value(Play.Run("frames", "set RevCounterDisplay.RevCount 4000", "frames 3"), "rev"));
        Assert.Equal("310", Play.Value(Play.Run("set RevCounterDisplay.RevCount 2000", "frames"), "rev"));
        var rev = Play.Find<RevCounterDisplay>();
        Assert.Equal(new Vector3(20, 0, 0), rev.CentrePoint.transform.position);
        Assert.Equal(1, Vector3.Distance(rev.CentrePoint.transform.position, rev.RevCounterNeedle.transform.position), 4);
    }
}
