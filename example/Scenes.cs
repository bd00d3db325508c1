// The host's part: the game's scenes, built in code as the engine's scene files would hold them,
// with the inspector values and assets each script needs. The values are this example's choice.
using Assets.Scripts.Camera;
using Assets.Scripts.CarController;
using Assets.Scripts.Gameplay;
using Assets.Scripts.GamepadInterface;
using Assets.Scripts.Gearbox;
using Assets.Scripts.Terrain;
using Assets.Scripts.TerrainAi;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The keys are the names that scene loading looks up, so they must match the strings scripts
    /// use, such as the menu's LevelToLoad of race. Register has to run before any scene loads.
    /// </summary>
    public static void Register()
    {
        Engine.Scenes["_menu"] = Menu;
        Engine.Scenes["race"] = Race;
        Engine.Scenes["pads"] = Pads;
        Engine.Scenes["shifter"] = Shifter;
    }

    private static T Add<T>(string name, Transform parent = null) where T : Component, new()
    {
        var obj = new GameObject(name);
        obj.transform.parent = parent;
        return obj.AddComponent<T>();
    }

    private static void Menu()
    {
        var menu = Add<MenuController>("MenuController");
        menu.LevelToLoad = "race";
        menu.StartHorn = Add<AudioSource>("StartHorn");
        // The clip is two seconds long, so hornPlaying in the status stays true for two seconds of
        // unscaled time after the horn starts.
        menu.StartHorn.clip = new AudioClip("StartHorn", 2f);
        var plinth = Add<RotatePlinth>("Plinth");
        plinth.RotationSpeed = 30;
        plinth.gameObject.AddComponent<MeshRenderer>();
        plinth.gameObject.AddComponent<MeshCollider>();
        // The status reads this object's renderer and collider, which is why both are added here.
        menu.Plinth = plinth.gameObject;
    }

    private static void Race()
    {
        var car = Add<CarController>("Car");
        car.tag = "Player";
        var body = car.gameObject.AddComponent<Rigidbody>();
        // Under the engine's plain physics, each fixed step a wheel adds motorTorque / radius /
        // mass to the velocity. A torque of 400 on a wheel of radius 0.5 adds 400 / 0.5 / 100000 =
        // 0.008.
        body.mass = 100000;
        car.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 1, 4);
        car.CenterOfGravity = new GameObject("CenterOfGravity").transform;
        car.CenterOfGravity.parent = car.transform;
        car.CenterOfGravity.localPosition = new Vector3(0, -0.5f, 0);
        car.TorqueCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1602, 400));
        // The gear ratio is keyed by gear number: reverse -1 has a negative ratio, neutral 0 gives
        // 0, and the ratios fall from 3.5 in first to 1.1 in fifth.
        car.GearRatio = new AnimationCurve(new Keyframe(-1, -3), new Keyframe(0, 0), new Keyframe(1, 3.5f),
            new Keyframe(2, 2.6f), new Keyframe(3, 1.9f), new Keyframe(4, 1.4f), new Keyframe(5, 1.1f));
        var alloys = new GameObject("Alloys01").transform;
        alloys.parent = car.transform;
        // This order matters, because the status reads the third wheel collider as the front-left
        // one.
        foreach (var (name, x, z) in new[] { ("WheelRL", -1f, -1.5f), ("WheelRR", 1f, -1.5f), ("WheelFL", -1f, 1.5f), ("WheelFR", 1f, 1.5f) })
            Add<WheelCollider>(name, alloys).transform.localPosition = new Vector3(x, -0.5f, z);

        var camera = Add<ChaseCam>("Camera");
        camera.Target = car.transform;

        var ai = Add<AiControllers>("AiControllers");
        var aiCar = Add<AIWaypointFollower>("AICar");
        aiCar.Power = 2;
        aiCar.RotSpeed = 3;
        aiCar.MaxVelocity = 10;
        aiCar.gameObject.AddComponent<Rigidbody>().drag = 5;
        aiCar.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 1, 4);
        // The AI car is taken out of the scene, so it gets no Awake or updates of its own. Only
        // copies made from it take part.
        ai.Vehicles = new[] { Engine.MakePrefab(aiCar.gameObject) };

        var terrain = Add<TerrainGenerator>("Terrain");
        terrain.PerlinNoise = new Noise
        {
            Seed = 1, Scale = 20, VerticalScale = 20, HeightMultiplier = 10, HorizontalSpacing = 2, VerticalSpacing = 2,
            RoadSine = 8, OverlayScale = 30, OverlayMultiplier = 5, RoadMultiplier = 4, SecondOverlayScale = 15, SecondOverlayMultiplier = 2
        };
        terrain.Width = 40;
        terrain.Length = 100;
        terrain.MountainModifer = 0.5f;
        terrain.ColorType = new[] { new Color(0.3f, 0.6f, 0.2f, 1), new Color(0.9f, 0.9f, 1, 1), new Color(0.5f, 0.45f, 0.4f, 1), new Color(0.2f, 0.2f, 0.2f, 1) };
        terrain.Player = car.gameObject;
        terrain.Camera = camera.gameObject;

        var wheel1 = Add<SteeringWheelController>("SteeringWheel1");
        var wheel2 = Add<SteeringWheelController>("SteeringWheel2");
        var gearbox = Add<Assets.Scripts.Gearbox.GearboxController>("Gearbox");
        // The status finds the shifter knob as the gearbox child named Shift.
        new GameObject("Shift").transform.parent = gearbox.transform;
        var markers = new GameObject("Markers").transform;
        markers.parent = gearbox.transform;
        // The H pattern of GearBoxPosition, column by column: reverse over first, second over
        // third, fourth over fifth, a neutral between each pair; Id 4 is the middle neutral.
        var gears = new[] { -1, 0, 1, 2, 0, 3, 4, 0, 5 };
        for (var id = 0; id < 9; id++)
        {
            // Ids fill the columns top to bottom: column id/3 gives x from -1 to 1, and row id%3
            // gives y from 1 to -1. Id 5 is column 1, row 2, so it sits at (0,-1,0) and holds gear
            // 3.
            int column = id / 3, row = id % 3;
            var marker = Add<GearMarker>("Marker" + id, markers);
            marker.transform.localPosition = new Vector3(column - 1, 1 - row, 0);
            marker.Id = id;
            marker.Gear = gears[id];
            // Top and bottom positions link only to their column's neutral at id+1-row, with Y 1
            // from the top row and -1 from the bottom. Neutrals link above, below and to the
            // neutrals beside them. Ids outside 0 to 8 are dropped, so id 4 gets 3, 5, 1 and 7,
            // while id 1 has no left link.
            marker.Neighbors = row != 1
                ? new[] { Neighbor(id + 1 - row, 0, row == 0 ? 1 : -1) }
                : new[] { Neighbor(id - 1, 0, -1), Neighbor(id + 1, 0, 1), Neighbor(id - 3, -1, 0), Neighbor(id + 3, 1, 0) }.Where(n => n.Id >= 0 && n.Id < 9).ToArray();
        }

        var player = Add<PlayerController>("PlayerController");
        player.Gearbox = gearbox;
        player.Player1SteeringWheel = wheel1;
        player.Player2SteeringWheel = wheel2;
        var pause = Add<PauseMenu>("PauseMenu");
        pause.PauseMenuObj = new GameObject("PausePanel");
        // The panel starts inactive, so the status shows paused=false until the pause menu turns
        // it on.
        pause.PauseMenuObj.SetActive(false);
        player.PauseMenu = pause.gameObject;

        var horn = Add<RandomHornPlayer>("Horn");
        horn.gameObject.AddComponent<AudioSource>();
        horn.HornSounds = new[] { new AudioClip("Horn1", 1f), new AudioClip("Horn2", 1.5f) };
        var timer = Add<GameTimer>("GameTimer");
        timer.GameTimerText = Add<Text>("TimerText");
        timer.GameTimerValue = 300;

        var speedo = Add<Speedometer>("Speedometer");
        speedo.SpeedoNeedle = new GameObject("SpeedoNeedle");
        speedo.Start = new GameObject("SpeedoStart");
        speedo.End = new GameObject("SpeedoEnd");
        // The speedometer's start stays at the origin and its end sits 10 units along x.
        speedo.End.transform.position = new Vector3(10, 0, 0);

        var rev = Add<RevCounterDisplay>("RevCounterDisplay");
        rev.transform.position = new Vector3(20, 0, 0);
        // A 2 by 2 square in the plane z=0, centred on the display at (20,0,0), with the needle
        // one unit above the centre.
        rev.gameObject.AddComponent<MeshFilter>().mesh = new Mesh
        {
            vertices = new[] { new Vector3(-1, -1, 0), new Vector3(-1, 1, 0), new Vector3(1, 1, 0), new Vector3(1, -1, 0) },
            triangles = new[] { 0, 1, 2, 0, 2, 3 }
        };
        rev.gameObject.AddComponent<MeshRenderer>();
        rev.RevCounterNeedle = new GameObject("RevNeedle");
        rev.RevCounterNeedle.transform.position = new Vector3(20, 1, 0);
        rev.CentrePoint = new GameObject("RevCentre");
        rev.Divisor = 40;
        Add<MapValue>("MapValue");
    }

    private static GearNeighbors Neighbor(int id, int x, int y) =>
        new GearNeighbors { Id = id, Direction = new IntVector2 { X = x, Y = y } };

    private static void Pads()
    {
        Add<TestScript>("TestScript").Display = Add<Text>("Display");
        var two = Add<TwoPlayerController>("TwoPlayerController");
        two.Player1 = Add<Text>("Player1");
        two.Player2 = Add<Text>("Player2");
    }

    private static void Shifter()
    {
        var control = Add<GearboxControl>("GearboxControl");
        // These are two separate material objects, because the status tells a highlighted position
        // by comparing it with the GearSelected instance itself.
        var selected = new Material(Shader.Find("Standard")) { name = "GearSelected" };
        var notSelected = new Material(Shader.Find("Standard")) { name = "GearNotSelected" };
        // Columns of the H pattern 2 apart, rows 2 apart, so a ray along a stick direction meets the
        // neighbouring position first.
        var places = new[] { (0, 2), (0, -2), (0, 0), (2, 0), (2, 2), (2, -2), (4, 0), (4, 2), (4, -2) };
        for (var i = 0; i < 9; i++)
        {
            // Each position is named after the GearBoxPosition value i and placed at places[i], so
            // both follow the enum's order 0 to 8.
            var position = Add<GearboxPos>(((GearBoxPosition)i).ToString(), control.transform);
            position.tag = "GearPos";
            position.transform.position = new Vector3(places[i].Item1, places[i].Item2, 0);
            // A new box collider has size 1, so boxes 2 apart leave a gap and touch no neighbour.
            position.gameObject.AddComponent<BoxCollider>();
            position.gameObject.AddComponent<MeshRenderer>().material = notSelected;
            position.gp = (GearBoxPosition)i;
            position.GearSelected = selected;
            position.GearNotSelected = notSelected;
        }
    }
}
