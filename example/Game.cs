// The engine's part, on the stand-in in stubs/: builds the scenes from the scripts and plays typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Every object made by Make with no parent, in making order; Find and show start only from
    /// these, and Begin drops the ones no longer active.
    /// </summary>
    public static readonly List<GameObject> roots = new();
    static string scene;
    /// <summary>
    /// Last pointer position in screen pixels: down sets it, drag adds each delta to it, and up
    /// reports it unchanged.
    /// </summary>
    static Vector2 pointer;

    /// <summary>
    /// Fills Engine.scenes on the first use of Game, which comes before any SceneManager.LoadScene
    /// looks the builders up by name.
    /// </summary>
    static Game()
    {
        Engine.scenes["HomeScene"] = Home;
        Engine.scenes["PlayScene"] = Play;
    }

    public static void Main()
    {
        SceneManager.LoadScene("HomeScene");
        // A wait always runs at least one frame, so this gives the scene's scripts their Start
        // calls before the first show prints the scene.
        Command("wait 0");
        Command("show");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    public static void Command(string line)
    {
        // Empty words are dropped, so a blank or all-space line gives no first word and ends at
        // case null.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Looked up for any command with a second word, wait's number included; an unknown or
        // inactive name gives null.
        var target = words.Length > 1 ? Find(words[1]) : null;
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            // A missing target, or one without the needed component, fails the when guard and
            // falls to default, which reports the line as unknown.
            case "click" when target?.GetComponent<Button>() is { } button:
                button.onClick.Invoke();
                Engine.Frame(1f / 30);
                break;
            case "down" when target?.GetComponent<IPointerDownHandler>() is { } handler:
                pointer = new Vector2(Number(words[2]), Number(words[3]));
                handler.OnPointerDown(new PointerEventData { position = pointer });
                break;
            case "drag" when target?.GetComponent<IDragHandler>() is { } handler:
                var delta = new Vector2(Number(words[2]), Number(words[3]));
                pointer = (Vector3)pointer + delta;
                handler.OnDrag(new PointerEventData { position = pointer, delta = delta });
                break;
            case "up" when target?.GetComponent<IPointerUpHandler>() is { } handler:
                handler.OnPointerUp(new PointerEventData { position = pointer });
                break;
            case "wait":
                // Seconds become frames at 30 a second, with at least one: 0.1 gives 3 frames, and
                // 0 and 0.01 still give 1; with no number it throws.
                for (var i = Math.Max(1, Math.Round(Number(words[1]) * 30)); i > 0; i--)
                {
                    Engine.Frame(1f / 30);
                }
                break;
            case "show":
                Console.WriteLine(scene);
                roots.ForEach(g => Print(g, "  "));
                break;
            default:
                Console.WriteLine("unknown command or name: " + line);
                break;
        }
    }

    /// <summary>
    /// Searches the roots depth-first and takes the first active match, so hidden or destroyed
    /// objects read as null and a repeated name such as Button gives the earliest one.
    /// </summary>
    public static GameObject Find(string name) => roots.SelectMany(Tree).FirstOrDefault(g => g.activeInHierarchy && g.name == name);

    static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.Cast<Transform>().SelectMany(t => Tree(t.gameObject)));

    /// <summary>
    /// Invariant culture keeps the dot as the decimal mark whatever the machine's locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Print(GameObject g, string indent)
    {
        if (g.activeInHierarchy)
        {
            var p = g.transform.position;
            // Shows the first non-null of the Animator state, the Text, and the Slider value to
            // two decimals; an object with none prints nothing after its position.
            var shown = g.GetComponent<Animator>()?.state ?? g.GetComponent<Text>()?.text ?? g.GetComponent<Slider>()?.value.ToString("0.00");
            Console.WriteLine($"{indent}{g.name} ({p.x:0}, {p.y:0}) {shown}");
            foreach (Transform child in g.transform)
            {
                Print(child.gameObject, indent + "  ");
            }
        }
    }

    static void Home()
    {
        var canvas = Begin("HomeScene");
        var panel = Make("PanelSelectPlayer", canvas);
        panel.AddComponent<PanelSelectPlayer>();
        var shop = Make("Shop", canvas);
        // The three labels sit under the canvas, the panel and the shop, so each is hidden along
        // with its own parent.
        var home = Add<HomeScene>(Make("Home", canvas), ("textBullet1", Label("TextBullet1", canvas)),
            ("textBullet2", Label("TextBullet2", panel)), ("textBullet3", Label("TextBullet3", shop)));
        Make("Syrenor", panel).AddComponent<Button>().onClick.AddListener(() => home.Play(0));
        Make("Marioa", panel).AddComponent<Button>().onClick.AddListener(() => home.Play(1));
        var loading = Make("Loading", shop);
        loading.SetActive(false);
        var products = Make("Products", shop);
        for (var i = 0; i < 6; i++)
        {
            Make("Button", Make("Product" + i, products)).AddComponent<Button>();
        }
        // InAppPurchase is built inside Shop's argument list, so it is added to the shop object,
        // with loading set, before Shop itself.
        Add<Shop>(shop, ("tfProducts", products.transform), ("inApp", Add<InAppPurchase>(shop, ("loading", loading))));
        Make("Music", null).AddComponent<DontDestroy>();
    }

    static void Play()
    {
        var canvas = Begin("PlayScene");
        Make("Main Camera", null).AddComponent<Camera>();
        var knob = Make("Knob", canvas);
        // Adding a RectTransform replaces the Transform as the first component and keeps the
        // canvas as parent, so Joystick, added next, sees it as its transform.
        knob.AddComponent<RectTransform>();
        var joystick = knob.AddComponent<Joystick>();
        var pad = Make("TouchPad", canvas).AddComponent<TouchPad>();
        var over = Make("PanelGameOver", canvas);
        var bullets = Make("Bullets", null);
        var bullet = Box(Make("Bullet", null), "bullet", 10, 10);
        Add<Bullet>(bullet, ("speed", 800f), ("damage", 1f));
        Player Hero(int index)
        {
            var hero = Box(Make("player" + index, null), "player", 60, 60);
            var body = Make("Body", hero);
            return Add<Player>(hero, ("animator", body.AddComponent<Animator>()), ("joystick", joystick), ("speed", 200f), ("touchPad", pad),
                ("bulletPrefab", bullet), ("tfBullets", bullets.transform), ("bulletPoint", Make("BulletPoint", body, 0, -40).transform),
                ("sliderHealth", Make("Health", hero).AddComponent<Slider>()), ("maxHealth", 100f));
        }
        var manager = Add<GameManager>(Make("GameManager", null), ("player0", Hero(0)), ("player1", Hero(1)),
            ("textName", Label("TextName", canvas)), ("textScore", Label("TextScore", canvas)),
            ("textBullet", Label("TextBullet", canvas)), ("textScore2", Label("TextScore2", over)), ("panelGameOver", over));
        Make("Home", over).AddComponent<Button>().onClick.AddListener(manager.GoToHome);
        // Four walls around the origin, their inner edges at x = ±660 and y = ±380 (for the top
        // wall: 400 - 40 / 2).
        foreach (var (x, y, width, height) in new[] { (0, 400, 1400, 40), (0, -400, 1400, 40), (-680, 0, 40, 800), (680, 0, 40, 800) })
        {
            Box(Make("Bound", null, x, y), "bound", width, height);
        }
        var zombie = Make("Zombie", null);
        zombie.AddComponent<Animator>();
        var hitbox = Box(Make("Hitbox", zombie), "enemy", 50, 50);
        Add<Enemy>(zombie, ("maxHearth", 3f), ("speed", 120f), ("damage", 25f), ("zomName", "zom"), ("collider", hitbox.transform));
        foreach (var (x, y) in new[] { (-600, 300), (600, -300) })
        {
            var spawn = Make("Spawn", null, x, y);
            Add<SpawnEnemy>(spawn, ("tfEnemies", Make("Enemies", spawn).transform), ("time", 1f), ("rateMin", 3f), ("rateMax", 4f), ("enemyPrefab", zombie));
        }
        // Hidden before LoadScene calls Engine.Wake, so these objects' scripts are not woken with
        // the rest of the scene.
        Array.ForEach(new[] { over, bullet, zombie }, g => g.SetActive(false));
    }

    // Forgets what the last scene load destroyed.
    static GameObject Begin(string name)
    {
        scene = name;
        // Destroyed objects count as inactive, and so does any root left hidden.
        roots.RemoveAll(g => !g.activeInHierarchy);
        var canvas = Make("Canvas", null);
        canvas.AddComponent<Canvas>();
        return canvas;
    }

    static GameObject Make(string name, GameObject parent, float x = 0, float y = 0)
    {
        var g = new GameObject(name);
        g.transform.parent = parent?.transform;
        g.transform.localPosition = new Vector3(x, y, 0);
        if (parent == null)
        {
            roots.Add(g);
        }
        return g;
    }

    static GameObject Box(GameObject g, string tag, float width, float height)
    {
        g.tag = tag;
        g.AddComponent<Collider2D>().size = new Vector2(width, height);
        return g;
    }

    static Text Label(string name, GameObject parent) => Make(name, parent).AddComponent<Text>();

    // Sets a component's fields the way a scene file does, private [SerializeField] ones too.
    static T Add<T>(GameObject g, params (string name, object value)[] fields) where T : Component, new()
    {
        var c = g.AddComponent<T>();
        foreach (var f in fields)
        {
            // GetField looks on T only: a name not on T, or private on a base class, gives null
            // and the call throws, as does a value of the wrong type.
            typeof(T).GetField(f.name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, f.value);
        }
        return c;
    }
}
