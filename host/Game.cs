// The start: does the engine's part. It builds the three scenes in code, as the editor would hold
// them, loads scene 0, then reads one command a line: "wait S" lets S seconds of frames pass;
// "X.M [ARG]" calls M on component type X, or on every component of the active object named X.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Game
{
    public static void Main()
    {
        start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            run(line);
        }
    }

    /// <summary>
    /// Engine.reset must come first, because it also empties the scene table, along with the
    /// objects, timers and PlayerPrefs cache. The indices 0, 1 and 2 are the build indices that
    /// SceneManager loads by.
    /// </summary>
    public static void start()
    {
        Engine.reset();
        Engine.scenes[0] = boot;
        Engine.scenes[1] = menu;
        Engine.scenes[2] = gameplay;
        // Runs boot with output muted, prints "scene 0 loaded", then wakes each root object, so
        // the AdsManager gets Awake and OnEnable before any command.
        Engine.load(0);
    }

    public static void run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        if (words[0] == "wait" && double.TryParse(words.ElementAtOrDefault(1), NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds))
        {
            Engine.run(seconds);
            return;
        }

        // The last dot splits target from method, so "circle(Clone).OnTriggerExit" gives the
        // target "circle(Clone)". With no dot, the target is empty and the whole word becomes the
        // method name.
        int dot = words[0].LastIndexOf('.');
        string target = words[0].Substring(0, Math.Max(dot, 0));
        // A type name match calls only the first such component on an active object. Only when no
        // type matches is the word tried as an object name, then as a tag, and every component of
        // that object is offered the method.
        Component[] components = Engine.objects.Where(item => item.activeInHierarchy).SelectMany(item => item.components).Where(component => component.GetType().Name == target).Take(1).ToArray();
        if (components.Length == 0)
        {
            components = find(target)?.components.ToArray() ?? new Component[0];
        }

        bool called = false;
        foreach (Component component in components)
        {
            MethodInfo method = component.GetType().GetMethod(words[0].Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
            {
                continue;
            }
            called = true;
            // Every parameter is built from the same second word; a method without parameters
            // ignores it.
            object[] arguments = method.GetParameters().Select(parameter => argument(parameter.ParameterType, words.ElementAtOrDefault(1))).ToArray();
            // An unresolved word ends the whole command, so later components are not tried either.
            if (arguments.Contains(null))
            {
                Console.WriteLine("unknown: " + words.ElementAtOrDefault(1));
                return;
            }
            object result = component.call(method, arguments);
            if (method.ReturnType != typeof(void))
            {
                Console.WriteLine(result);
            }
        }
        if (!called)
        {
            Console.WriteLine("unknown: " + words[0]);
        }
    }

    // An active object by name, else by tag.
    public static GameObject find(string name)
    {
        GameObject[] live = Engine.objects.Where(item => item.activeInHierarchy).ToArray();
        return live.FirstOrDefault(item => item.name == name) ?? live.FirstOrDefault(item => item.tag == name);
    }

    /// <summary>
    /// An int parameter needs the word to parse, a Collider parameter gets the found object's
    /// Collider, and any other parameter gets the GameObject itself. Null tells run that the word
    /// did not resolve.
    /// </summary>
    static object argument(Type type, string word)
    {
        if (type == typeof(int))
        {
            return int.TryParse(word, out int number) ? number : null;
        }
        GameObject item = find(word);
        return type == typeof(Collider) ? item?.GetComponent<Collider>() : item;
    }

    static GameObject create(string name, Transform parent = null, bool active = true)
    {
        GameObject item = new GameObject(name);
        item.transform.parent = parent;
        item.SetActive(active);
        return item;
    }

    // Fills every empty public field of an engine type with a new object named after the field,
    // beside the component. Arrays get n entries, or fill the length already set; their entries
    // stand 10 units apart. GameObjects are hidden unless named in shown.
    static void wire(Component component, int n, params string[] shown)
    {
        foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
            // Single fields that are already set are skipped, but arrays are always entered so
            // that their null entries get filled.
            if (!typeof(Object).IsAssignableFrom(type) || (!field.FieldType.IsArray && field.GetValue(component) != null))
            {
                continue;
            }
            // A preset array keeps its length, so menu's three-entry helicopters array gets three
            // entries, not fifteen. With no array and an n of 0, the field gets an empty array.
            Array entries = field.FieldType.IsArray ? (Array)field.GetValue(component) ?? Array.CreateInstance(type, n) : Array.CreateInstance(type, 1);
            for (int i = 0; i < entries.Length; i++)
            {
                if (entries.GetValue(i) != null)
                {
                    continue;
                }
                string name = field.FieldType.IsArray ? field.Name + "[" + i + "]" : field.Name;
                Object value;
                if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                {
                    // New objects go under the component's parent. An object made for a component
                    // field is always active; one made for a GameObject field is active only if
                    // the field name is in shown, which covers every entry of an array field.
                    GameObject item = create(name, component.transform.parent, type != typeof(GameObject) || shown.Contains(field.Name));
                    // Entry i sits at local x = 10 * (i + 1), so pickupoints[0] to pickupoints[5]
                    // stand at x 10 to 60 and never share a position.
                    item.transform.localPosition = field.FieldType.IsArray ? new Vector3(10 * (i + 1), 0, 0) : default;
                    value = type == typeof(GameObject) ? item : type == typeof(Transform) ? item.transform : item.AddComponent(type);
                }
                else
                {
                    value = (Object)Activator.CreateInstance(type);
                    value.name = name;
                }
                entries.SetValue(value, i);
            }
            field.SetValue(component, field.FieldType.IsArray ? entries : entries.GetValue(0));
        }
    }

    static void boot()
    {
        AdsManager ads = create("AdsManager").AddComponent<AdsManager>();
        ads.testmode = true;
        ads.gameid = "1234567";
        ads.bannerid = "banner";
        ads.interstitialid = "video";
        ads.rewardvideoid = "rewardedVideo";
    }

    static void menu()
    {
        Menu menu = create("Menu").AddComponent<Menu>();
        menu.helicopters = new GameObject[3];
        menu.heliselectedtext = new GameObject[3];
        menu.heliselectbtns = new GameObject[3];
        menu.heli2price = 1000;
        menu.heli3price = 2000;
        menu.rateuslink = "https://example.com/rate";
        menu.facebookurl = "https://example.com/facebook";
        menu.twitterurl = "https://example.com/twitter";
        menu.privacyurl = "https://example.com/privacy";
        wire(menu, 15, "missionunpressedtbn", "heliunpressedbtn", "settingunpressedbtn", "exitunpressedbtn", "missionlock");
        foreach (Animator animator in menu.missionanimator)
        {
            animator.enabled = false;
        }
    }

    static void gameplay()
    {
        GameManager game = create("GameManager").AddComponent<GameManager>();
        wire(game, 0, "nextbutton");
        foreach (Text text in new[] { game.pickupcounttext, game.capacitytext, game.circlecountText })
        {
            // Each HUD Text moves under its own hidden panel, so Game.find no longer reaches it.
            // Its text changes are still printed.
            text.transform.parent = create(text.name + "panel", null, false).transform;
        }
        foreach (GameObject panel in new[] { game.pickupanimationpanel, game.pathclearanimationpanel, game.pickupremoveanimationpanel })
        {
            Pickup cutscene = create("cutscene", panel.transform).AddComponent<Pickup>();
            cutscene.animationpanel = panel;
            wire(cutscene, 0);
            cutscene.destination.position = new Vector3(0, 0, 5);
        }

        MissionManager missions = create("MissionManager").AddComponent<MissionManager>();
        // Mission i has missiontype i % 3, path i % 2, 1 + i / 3 pickups and 3 + i / 3 rings. So
        // mission 6 is type 0 with 3 pickups, and mission 2 is type 2 with 3 rings.
        missions.missionlist = Enumerable.Range(0, 15).Select(i => new MissionInfo { missiontype = i % 3, noOfPickups = 1 + i / 3, pathindex = i % 2, circlecount = 3 + i / 3 }).ToArray();
        missions.pickupoints = new Transform[6];
        missions.pathpoints = new Transform[2];
        missions.helicopter = new GameObject[3];

        // The pad, helipad and ring are templates whose tag, MapMarker and pickupsign child are
        // carried into every Instantiate copy. Engine.prefab below takes the templates themselves
        // out of the scene.
        missions.pickuphelipad = create("pickuphelipad");
        missions.pickuphelipad.tag = "Pickup";
        missions.pickuphelipad.AddComponent<MapMarker>();
        create("pickupsign", missions.pickuphelipad.transform);
        missions.helipad = create("helipad");
        missions.helipad.AddComponent<MapMarker>();
        missions.circle = create("circle");
        missions.circle.AddComponent<Circle>();
        missions.Paths = new GameObject[2];
        for (int i = 0; i < missions.Paths.Length; i++)
        {
            missions.Paths[i] = create("Paths[" + i + "]");
            // Path i stands at z = 100 * (i + 1), with its car as a child. wire(car, 2) puts two
            // hidden hurdles under the path at local x 10 and 20, and each is tagged Hurdle and
            // given a Collider.
            missions.Paths[i].transform.position = new Vector3(0, 0, 100 * (i + 1));
            CarMovement car = create("car", missions.Paths[i].transform).AddComponent<CarMovement>();
            car.gameObject.AddComponent<NavMeshAgent>();
            wire(car, 2);
            foreach (GameObject hurdle in car.hurdles)
            {
                hurdle.tag = "Hurdle";
                hurdle.AddComponent<Collider>();
            }
            Engine.prefab(missions.Paths[i]);
        }
        Engine.prefab(missions.pickuphelipad);
        Engine.prefab(missions.helipad);
        Engine.prefab(missions.circle);

        // Runs last, after Paths, pickuphelipad, helipad and circle are set, so wire leaves those
        // fields alone.
        wire(missions, 8);
        foreach (GameObject helicopter in missions.helicopter)
        {
            // The Collider lets a command naming helicopter[0] fill a Collider parameter, such as
            // the one OnTriggerExit takes.
            helicopter.tag = "Circle";
            helicopter.AddComponent<Collider>();
        }
    }
}
