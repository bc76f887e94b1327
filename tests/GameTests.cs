/*
 * Drives the example through Game.Command strings and reads results through Game.Find, which sees
 * only active objects, so a null find means hidden or gone. Engine, scene and script state lives
 * in static fields shared by every test, so the constructor destroys what the last test left,
 * resets those statics, captures the console and loads the home scene afresh. Buy and AimAtEnemy
 * bundle command sequences that several tests replay.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Each test starts a new game on the example's scenes and plays it as the example does.
public class GameTests
{
    /// <summary>
    /// Collects console output once the constructor redirects it, so tests can check what the
    /// scripts logged.
    /// </summary>
    readonly StringWriter log = new();

    public GameTests()
    {
        // Destroys what the last test left active, the kept Music root included, which the
        // following scene load would not remove.
        Game.roots.Where(g => g.activeInHierarchy).ToList().ForEach(UnityEngine.Object.Destroy);
        PlayerPrefs.values.Clear();
        UnityPurchasing.paid = false;
        DontDestroy.inited = false;
        GameManager.playerIdx = 0;
        // The store controller is a private static field, so only reflection can clear it.
        typeof(InAppPurchase).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Console.SetOut(log);
        SceneManager.LoadScene("HomeScene");
    }

    static void Do(params string[] commands) => Array.ForEach(commands, Game.Command);

    /// <summary>
    /// Throws NullReferenceException when no active object has that name.
    /// </summary>
    static T Get<T>(string name) => Game.Find(name).GetComponent<T>();

    static string Text(string name) => Get<Text>(name).text;

    static string State(string name) => Get<Animator>(name).state;

    static string[] HomeTexts() => new[] { Text("TextBullet1"), Text("TextBullet2"), Text("TextBullet3") };

    static (double, double) At(string name)
    {
        var p = Game.Find(name).transform.position;
        // Rounded to two places so float error does not break exact comparisons.
        return (Math.Round(p.x, 2), Math.Round(p.y, 2));
    }

    static void Buy()
    {
        UnityPurchasing.paid = true;
        // The first wait lets the store's deferred OnInitialized run; click Button presses the
        // first product's button, and Syrenor then starts play.
        Do("wait 0.1", "click Button", "click Syrenor", "wait 0.1");
    }

    static (double, double) AimAtEnemy(string wait)
    {
        var (x, y) = At("Zombie");
        // Adds 640 and 360 to turn world into screen pixels, undoing the camera's
        // ScreenToWorldPoint with the camera at the origin.
        Do($"down TouchPad {x + 640} {y + 360}", wait, "up TouchPad");
        return (x, y);
    }

    [Fact]
    public void HomeShowsTheBulletsOwned()
    {
        Do("wait 0");
        Assert.Equal(new[] { "0", "0", "0" }, HomeTexts());
    }

    [Fact]
    public void ChosenHeroIsTheOnlyOneShown()
    {
        foreach (var (hero, shown, hidden) in new[] { ("Marioa", "player1", "player0"), ("Syrenor", "player0", "player1") })
        {
            // Reloaded each time because the first pass ends in the play scene.
            SceneManager.LoadScene("HomeScene");
            Do("click " + hero);
            Assert.Equal((hero, "0", "0", null), (Text("TextName"), Text("TextBullet"), Text("TextScore"), Game.Find(hidden)));
            Assert.NotNull(Game.Find(shown));
        }
    }

    [Fact]
    public void JoystickWalksTheHeroWithinTheArena()
    {
        Do("click Syrenor", "wait 0.1", "down Knob 0 0", "drag Knob 100 0", "wait 1");
        // One second is 30 frames, and at speed 200 the hero has moved 200 to the right.
        Assert.Equal(((200.0, 0.0), "man_charactor_walk"), (At("player0"), State("Body")));
        Do("drag Knob 0 100", "wait 6");
        Assert.Equal((640.0, 360.0), At("player0"));
        Do("drag Knob -200 -200", "wait 10", "up Knob", "wait 1");
        Assert.Equal(((-640.0, -360.0), (0.0, 0.0), "man_charactor"), (At("player0"), At("Knob"), State("Body")));
    }

    [Fact]
    public void TouchPadAimsAndFiresUntilLetGo()
    {
        Buy();
        Do("down TouchPad 1280 360", "wait 0.3");
        // Screen (1280, 360) is world (640, 0), right of the hero; BulletPoint at (0, -40) under a
        // rotation of 90 degrees lands at (40, 0).
        Assert.Equal(((40.0, 0.0), "man_charactor_fire", "19997", 3), (At("BulletPoint"), State("Body"), Text("TextBullet"), Game.Find("Bullets").transform.childCount));
        Do("up TouchPad", "wait 0.3");
        Assert.Equal(("man_charactor", "19997"), (State("Body"), Text("TextBullet")));
    }

    [Fact]
    public void NoBulletsNoFire()
    {
        Do("click Syrenor", "wait 0.1", "down TouchPad 1280 360", "wait 0.3");
        Get<GameManager>("GameManager").MinusBullet();
        Assert.Equal((null, null, "0"), (State("Body"), Game.Find("Bullet"), Text("TextBullet")));
    }

    [Fact]
    public void BulletsFlyWhereAimedUntilTheyHit()
    {
        Buy();
        Do("wait 1");
        var (x, y) = AimAtEnemy("wait 0");
        Do("wait 0.3");
        var (bx, by) = At("Bullet");
        Assert.Equal(280, Math.Sqrt(bx * bx + by * by), 0);
        Assert.Equal(Math.Atan2(y, x), Math.Atan2(by, bx), 2);
        Do("wait 0.5");
        Assert.Null(Game.Find("Bullet"));
    }

    [Fact]
    public void EnemiesSpawnAndCloseIn()
    {
        Do("click Syrenor", "wait 1.1");
        var before = Distance();
        Assert.InRange(before, 660, 672);
        Do("wait 1");
        // At speed 120 for 30 frames of 1/30 s the gap shrinks by 120.
        Assert.Equal(before - 120, Distance(), 2);
    }

    static double Distance() => Math.Sqrt(Math.Pow(At("Zombie").Item1 - 1, 2) + Math.Pow(At("Zombie").Item2, 2));

    [Fact]
    public void ShootingAnEnemyScoresOnce()
    {
        Buy();
        Do("wait 1");
        var enemy = Game.Find("Zombie");
        AimAtEnemy("wait 0.6");
        Do("wait 1");
        var manager = Get<GameManager>("GameManager");
        Assert.Equal(("zom_Charactor_Death", "1", "1"), (State("Zombie"), manager.textScore.text, manager.textScore2.text));
        Do("wait 1");
        Assert.False(enemy.activeSelf);
        Do("wait 1.5");
        Assert.Equal((true, null), (enemy.activeSelf, Game.Find("Bullet")));
    }

    [Fact]
    public void BitesEndTheGameOnce()
    {
        Do("click Syrenor", "wait 6.5");
        var health = Get<Slider>("Health");
        Assert.Equal(("zom_Charactor_Attack", 0.5f, null), (State("Zombie"), health.value, Game.Find("PanelGameOver")));
        Do("wait 5");
        Assert.Equal((0, null), (health.value, Game.Find("Zombie")));
        // Hiding the panel by hand shows whether a later hit would bring it back.
        Game.Find("PanelGameOver").SetActive(false);
        Get<Player>("player0").MinusHealth(1);
        Assert.Null(Game.Find("PanelGameOver"));
    }

    [Fact]
    public void HomeShowsTheBulletsLeftAfterPlay()
    {
        Buy();
        Do("down TouchPad 1280 360", "wait 0.3", "up TouchPad", "wait 10", "click Home", "wait 0");
        Assert.Equal(new[] { "19997", "19997", "19997" }, HomeTexts());
    }

    [Fact]
    public void ShopPaysOnlyWhenTheStoreDoes()
    {
        Do("wait 0");
        Assert.NotNull(Game.Find("Loading"));
        Do("wait 0", "click Button");
        Assert.Equal((null, "0"), (Game.Find("Loading"), Text("TextBullet1")));
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'heroshd20k', PurchaseFailureReason: PaymentDeclined", log.ToString());
        UnityPurchasing.paid = true;
        // Invoked directly because click finds only the first Button by name, Product0's.
        Game.Find("Product5").transform.Find("Button").GetComponent<Button>().onClick.Invoke();
        Do("click Button");
        Get<InAppPurchase>("Shop").BuyProductID("heroshd2m");
        Assert.Equal(new[] { "1020000", "1020000", "1020000" }, HomeTexts());
        Assert.Contains("BuyProductID: FAIL", log.ToString());
    }

    [Fact]
    public void MusicLivesOnAlone()
    {
        var music = Game.Find("Music");
        Do("click Syrenor", "wait 10", "click Home", "wait 0");
        // Assert.Single fails if going home made a second active Music root.
        Assert.Equal(music, Assert.Single(Game.roots, g => g.activeInHierarchy && g.name == "Music"));
    }
}
