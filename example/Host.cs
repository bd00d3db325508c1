// The host's part: carries out the example's typed commands against the loaded scene and prints a
// status line of what the scripts did.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Camera;
using Assets.Scripts.CarController;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Terrain;
using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// Numbers are parsed and printed with the invariant culture, so "0.5" always means a half,
    /// whatever the machine's locale.
    /// </summary>
    private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
    /// <summary>
    /// Short names for the shoulder buttons and stick clicks, mapped to the GamePadButtons field
    /// they press. Any word not in this map is tried as a field name just as typed.
    /// </summary>
    private static readonly Dictionary<string, string> ButtonNames = new Dictionary<string, string>
    {
        ["LB"] = "LeftShoulder", ["RB"] = "RightShoulder", ["LS"] = "LeftStick", ["RS"] = "RightStick"
    };

    /// <summary>Carries out one command line; returns what it prints, empty for most commands.</summary>
    public static string Run(string line)
    {
        // Empty entries are dropped, so runs of spaces give no empty words. A blank line gives no
        // words at all, FirstOrDefault then yields null, and the command does nothing.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                case null:
                    return "";
                case "pad":
                    Pad(words);
                    return "";
                case "key":
                    // The key name must match a KeyCode member exactly, case included. It only
                    // reads as down once a frame is stepped. A missing second word throws and is
                    // reported by the catch below like any other failure.
                    Engine.PressKey(Enum.IsDefined(typeof(KeyCode), words[1]) ? Enum.Parse<KeyCode>(words[1]) : throw new ArgumentException($"no key {words[1]}"));
                    return "";
                case "call":
                    return Call(words[1], words.Skip(2).ToArray());
                case "set":
                    Set(words[1], words.Skip(2).ToArray());
                    return "";
                case "frames":
                    // With no count, one frame is stepped. Each frame is 1/60 s, so "frames 120"
                    // moves two seconds at a time scale of 1. Stepping stops early once the scene
                    // quits.
                    var count = words.Length > 1 ? int.Parse(words[1], Invariant) : 1;
                    for (var i = 0; i < count && !Engine.Quit; i++) Engine.Frame(1 / 60f);
                    return Status();
                default:
                    throw new ArgumentException($"unknown command {words[0]}");
            }
        }
        catch (Exception e)
        {
            // Methods reached through reflection throw a TargetInvocationException that wraps the
            // real error, so it is unwrapped to show the script's own message. Every failure ends
            // as this one line instead of stopping the host.
            var cause = (e as TargetInvocationException)?.InnerException ?? e;
            return $"error in '{line}': {cause.Message}";
        }
    }

    /// <summary>
    /// Builds a whole new pad state, so any button or axis not named is released or zero. Each pad
    /// command replaces the previous state rather than adding to it.
    /// </summary>
    private static void Pad(string[] words)
    {
        var index = int.Parse(words[1], Invariant);
        // Pads are numbered 1 to 4 here and become PlayerIndex 0 to 3 when the state is set.
        if (index < 1 || index > 4) throw new ArgumentException("pads are 1 to 4");
        var state = new GamePadState { IsConnected = true };
        // The button and d-pad values are held as object so that each reflective SetValue below
        // changes the same boxed instance. They are cast back into the state after the loop.
        object buttons = state.Buttons, dpad = state.DPad;
        // Each word is tried as an axis pair such as LX=-0.5, then as off, then as a button, then
        // as a d-pad direction. Anything else fails the whole command before any state is set.
        foreach (var word in words.Skip(2))
        {
            var pair = word.Split('=');
            if (pair.Length == 2)
            {
                var value = float.Parse(pair[1], Invariant);
                switch (pair[0])
                {
                    case "LX": state.ThumbSticks.Left.X = value; break;
                    case "LY": state.ThumbSticks.Left.Y = value; break;
                    case "RX": state.ThumbSticks.Right.X = value; break;
                    case "RY": state.ThumbSticks.Right.Y = value; break;
                    case "LT": state.Triggers.Left = value; break;
                    case "RT": state.Triggers.Right = value; break;
                    default: throw new ArgumentException($"no axis {pair[0]}");
                }
            }
            else if (word == "off") state.IsConnected = false;
            else if (typeof(GamePadButtons).GetField(ButtonNames.GetValueOrDefault(word, word)) is FieldInfo button) button.SetValue(buttons, ButtonState.Pressed);
            else if (typeof(GamePadDPad).GetField(word) is FieldInfo direction) direction.SetValue(dpad, ButtonState.Pressed);
            else throw new ArgumentException($"no button {word}");
        }
        state.Buttons = (GamePadButtons)buttons;
        state.DPad = (GamePadDPad)dpad;
        GamePad.SetState((PlayerIndex)(index - 1), state);
    }

    /// <summary>The components of the active object of that name, else the active ones of that type.</summary>
    private static IEnumerable<Component> Targets(string target)
    {
        // An object name wins over a type name. Only when no component sits on an object of that
        // name does the lookup fall back to components whose class name, without namespace,
        // matches. A name match yields every component on that object, and the callers take the
        // first one that has the member.
        var all = Object.FindObjectsOfType<Component>();
        var named = all.Where(c => c.gameObject.name == target).ToList();
        return named.Count > 0 ? named : all.Where(c => c.GetType().Name == target);
    }

    private static (string target, string member) Split(string path)
    {
        // Splits at the first dot only: "Terrain.PerlinNoise.Seed" gives the target Terrain and
        // the member PerlinNoise.Seed, which Set splits again.
        var dot = path.IndexOf('.');
        if (dot < 0) throw new ArgumentException("give TARGET.MEMBER");
        return (path.Substring(0, dot), path.Substring(dot + 1));
    }

    private static string Call(string path, string[] args)
    {
        var (target, name) = Split(path);
        foreach (var component in Targets(target))
        {
            // A method matches by name and by how many words its parameters take, with a Vector3
            // counting three, so overloads are told apart only by that count. The first match in
            // GetMethods order wins.
            var method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Sum(p => Width(p.ParameterType)) == args.Length);
            if (method == null) continue;
            var values = new List<object>();
            var used = 0;
            foreach (var parameter in method.GetParameters())
            {
                // Words are handed out in parameter order: for (Vector3, float) with the words 1 2
                // 3 4, the vector gets 1 2 3 and the float gets 4.
                values.Add(Parse(parameter.ParameterType, args.Skip(used).Take(Width(parameter.ParameterType)).ToArray()));
                used += Width(parameter.ParameterType);
            }
            var result = method.Invoke(component, values.ToArray());
            return method.ReturnType == typeof(void) ? "" : Format(result);
        }
        throw new ArgumentException($"no active {target} with a public method {name} of {args.Length} values");
    }

    private static void Set(string path, string[] value)
    {
        var (target, fields) = Split(path);
        var names = fields.Split('.');
        // Only public fields count, not properties. The first candidate whose type has the leading
        // field is the one used.
        var component = Targets(target).FirstOrDefault(c => c.GetType().GetField(names[0]) != null)
            ?? throw new ArgumentException($"no active {target} with a public field {names[0]}");
        SetField(component, names, 0, value);
        // After the change the script gets OnValidate, as after an edit in the inspector. A script
        // without that method is left alone, because Send finds nothing to invoke.
        if (component is MonoBehaviour script) Engine.Send(script, "OnValidate");
    }

    /// <summary>
    /// Walks a dotted field path recursively. Each level reads its field, sets the rest of the path
    /// inside that value, then writes the value back, so a change through a struct field lands in
    /// the owner and not in a copy. A null on the way makes the next level throw.
    /// </summary>
    private static void SetField(object owner, string[] names, int depth, string[] value)
    {
        var field = owner.GetType().GetField(names[depth]) ?? throw new ArgumentException($"no public field {names[depth]}");
        if (depth == names.Length - 1)
        {
            field.SetValue(owner, Parse(field.FieldType, value));
            return;
        }
        var inner = field.GetValue(owner);
        SetField(inner, names, depth + 1, value);
        field.SetValue(owner, inner);
    }

    private static int Width(Type type) => type == typeof(Vector3) ? 3 : 1;

    private static object Parse(Type type, string[] words)
    {
        if (words.Length != Width(type)) throw new ArgumentException($"{type.Name} takes {Width(type)} values");
        if (type != typeof(Vector3)) return Convert.ChangeType(words[0], type, Invariant);
        var v = words.Select(w => float.Parse(w, Invariant)).ToArray();
        return new Vector3(v[0], v[1], v[2]);
    }

    /// <summary>
    /// Floats and doubles print with at most two decimals and no trailing zeros: 3.14159 gives 3.14
    /// and 2.0 gives 2. A Vector3 prints each part that way, as (1,0.5,2). Null gives an empty
    /// string.
    /// </summary>
    private static string Format(object value) => value switch
    {
        float f => f.ToString("0.##", Invariant),
        double d => d.ToString("0.##", Invariant),
        Vector3 v => $"({Format(v.x)},{Format(v.y)},{Format(v.z)})",
        _ => Convert.ToString(value, Invariant)
    };

    /// <summary>
    /// Reads a non-public instance field declared on the object's own runtime type. If there is
    /// none, GetField gives null and the call throws.
    /// </summary>
    private static T Private<T>(object owner, string name) =>
        (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

    /// <summary>The scene, frame, game time and time scale, then what the scene's scripts show.</summary>
    public static string Status()
    {
        var parts = new List<(string, object)>
        {
            ("scene", Engine.Scene), ("frame", Engine.FrameCount), ("time", Engine.GameTime), ("timeScale", Time.timeScale)
        };
        var rumble = Enumerable.Range(0, 2).Select(i => ($"rumble{i + 1}", (object)$"{Format(GamePad.Vibration[i].Left)}/{Format(GamePad.Vibration[i].Right)}"));
        // Each scene adds what its scripts change, and any other scene prints only the four common
        // values. A case throws if an object it reads is missing, and Run reports that as an error
        // line.
        switch (Engine.Scene)
        {
            case "_menu":
                var menu = Object.FindObjectOfType<MenuController>();
                parts.Add(("plinthY", menu.Plinth.transform.eulerAngles.y));
                parts.Add(("plinthRenderer", menu.Plinth.GetComponent<MeshRenderer>().enabled));
                parts.Add(("plinthCollider", menu.Plinth.GetComponent<MeshCollider>().enabled));
                parts.Add(("hornPlaying", menu.StartHorn.isPlaying));
                break;
            case "race":
                var car = Object.FindObjectOfType<CarController>();
                // The wheel colliders come back in the order the race scene adds them (RL, RR, FL,
                // FR), so index 2 is the front-left wheel, whose steer angle shows.
                var wheel = car.GetComponentsInChildren<WheelCollider>()[2];
                parts.AddRange(new (string, object)[]
                {
                    ("car", car.transform.position), ("speed", car.Speed), ("rpm", car.Rpm), ("gear", car.Gear), ("steering", car.Steering),
                    ("throttle", car.Throttle), ("brake", car.Brake), ("clutch", car.Clutch), ("torque", wheel.motorTorque), ("steerAngle", wheel.steerAngle),
                    ("wheels", string.Join("/", Object.FindObjectsOfType<SteeringWheelController>().Select(w => Format(w.transform.eulerAngles.z))))
                });
                var gearbox = Object.FindObjectOfType<Assets.Scripts.Gearbox.GearboxController>();
                parts.Add(("shifter", gearbox.transform.Cast<Transform>().First(t => t.name == "Shift").position));
                var terrain = Object.FindObjectOfType<TerrainGenerator>();
                var mesh = terrain.GetComponent<MeshFilter>().mesh;
                parts.Add(("seed", terrain.PerlinNoise.Seed));
                parts.Add(("vertices", mesh?.vertices.Length ?? 0));
                // The triangle array holds three indices per triangle, so six entries count as two
                // triangles.
                parts.Add(("triangles", (mesh?.triangles.Length ?? 0) / 3));
                parts.Add(("road", Private<PolyData>(terrain, "_meshData").Road.Cast<PolyMeshData>().Count(c => c != null)));
                parts.Add(("targets", Private<List<Vector3>>(terrain, "_navTargets")?.Count ?? 0));
                parts.Add(("ai", "[" + string.Join(",", Object.FindObjectsOfType<AIWaypointFollower>().Select(a => a._currentNodeIDToTarget)) + "]"));
                parts.Add(("camera", Object.FindObjectOfType<ChaseCam>().transform.position));
                parts.Add(("speedo", Object.FindObjectOfType<Speedometer>().SpeedoNeedle.transform.position));
                parts.Add(("rev", Object.FindObjectOfType<RevCounterDisplay>().RevCounterNeedle.transform.eulerAngles.z));
                parts.Add(("timer", Object.FindObjectOfType<GameTimer>().GameTimerText.text));
                parts.Add(("paused", Object.FindObjectOfType<PauseMenu>().PauseMenuObj.activeSelf));
                var horn = Object.FindObjectOfType<RandomHornPlayer>().GetComponent<AudioSource>();
                parts.Add(("horn", $"{horn.clip?.name}/{(horn.isPlaying ? "playing" : "quiet")}"));
                parts.AddRange(rumble);
                break;
            case "pads":
                // Newlines are shown as | so the status stays on one line.
                parts.AddRange(Object.FindObjectsOfType<Text>().Select(t => (t.name, (object)$"\"{t.text.Replace("\n", "|")}\"")));
                parts.AddRange(rumble);
                break;
            case "shifter":
                var control = Object.FindObjectOfType<GearboxControl>();
                parts.Add(("selected", control.SelectedGearBoxPosition));
                parts.Add(("clutchDepressed", control.clutchDepressed));
                // A position counts as highlighted only when its renderer holds the very
                // GearSelected material object.
                parts.Add(("highlighted", string.Join(",", Object.FindObjectsOfType<GearboxPos>()
                    .Where(p => p.GetComponent<MeshRenderer>().material == p.GearSelected).Select(p => p.name))));
                break;
        }
        // Pairs are joined as name=value separated by spaces: after 60 frames at a time scale of
        // 1, the line begins scene=race frame=60 time=1 timeScale=1.
        return string.Join(" ", parts.Select(p => $"{p.Item1}={Format(p.Item2)}"));
    }
}
