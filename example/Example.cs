// The engine's and the scenes' part: builds the menu (level 0) and the café (level 1), then runs frames on typed commands.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Example
{
    /// <summary>
    /// Seconds advanced by one simulated step, 50 steps a second. Wait, clicks and the tests all
    /// count time in these steps.
    /// </summary>
    public const float Frame = 0.02f;
    /// <summary>
    /// Build sets these fields as each level is built. Loading another level kills the old objects,
    /// so a stale reference then tests false. Press and Print rely on this to tell which level is
    /// showing.
    /// </summary>
    public static Menu menu;
    public static UIController ui;
    public static GameManager manager;

    public static void Main()
    {
        Load();
        // Starting with an empty line prints the state once before any input is read. The loop
        // ends when ReadLine returns null at the end of input.
        for (var line = ""; line != null; line = Console.ReadLine())
        {
            // Appending "0" keeps w[0] defined for a blank line, which then matches no command and
            // only prints. It also gives a missing number a zero value: "wait" alone becomes
            // Wait(0), which runs no step, and "click 3" clicks at pixel (3, 0).
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append("0").ToArray();
            if (w[0] == "wait")
                Wait(float.Parse(w[1]));
            else if (w[0] == "click")
            {
                // Input.Click takes a screen point in pixels. The single step that follows lets
                // Update see the press before Step releases the button.
                Input.Click(new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0));
                Wait();
            }
            else if (w[0] == "press")
                Press(w[1]);
            Print();
        }
    }

    // Registers the levels and loads the menu.
    public static void Load()
    {
        SceneManager.levelBuilder = Build;
        Application.LoadLevel(0);
    }

    public static void Wait(float seconds = Frame)
    {
        // Starting t at half a frame rounds the number of steps to the nearest whole step. Wait()
        // runs one step (t = 0.01 only). Wait(0.1) runs five, at t = 0.01, 0.03, 0.05, 0.07 and
        // 0.09, then stops at 0.11.
        for (var t = Frame / 2; t < seconds; t += Frame)
            Application.Step(Frame);
    }

    // The menu's buttons while it shows, else the game-over panel's.
    static void Press(string button)
    {
        // Once the café has loaded, the destroyed menu tests false and the name goes to the
        // UIController. The method is looked up by name on the runtime type, so an unknown button
        // name does nothing.
        MonoBehaviour target = menu ? menu : ui;
        target.GetType().GetMethod(button)?.Invoke(target, null);
    }

    static void Print()
    {
        if (menu)
        {
            Console.WriteLine($"menu: credits shown {menu.credits.activeSelf}, music {menu.music.clip.name}, last sound {menu.s.last?.name}");
            return;
        }
        Console.WriteLine($"café at {Time.time:F2} s: score {ui.scoreObject.text}, game over shown {ui.gameOverObject.activeSelf}");
        // FindObjectsOfType searches only live objects in the scene. The cat prefabs, taken out of
        // the scene by Object.Prefab, and killed cats are therefore not listed.
        foreach (Cat c in Object.FindObjectsOfType(typeof(Cat)))
        {
            var p = c.transform.position;
            // The spot is printed in screen pixels so that a click command can aim at it directly.
            var spot = Camera.main.WorldToScreenPoint(c.goodFeelingsPosition.position);
            var source = c.GetComponent<CatMeowController>().source;
            Console.WriteLine($"  {c.catName}: satisfaction {c.satisfactionLevel:F1} at ({p.x:F2}, {p.y:F2}), good-feelings spot at pixel {spot.x:F0} {spot.y:F0}, "
                + $"body {c.animator.bodyAnimator.state}, face {c.animator.faceAnimator.state}, meow {(source.isPlaying ? source.last.name : "none")}, "
                + $"heart alpha {c.heartRenderer.color.a:F2}, HUD {c.hud.nameObject.text} {c.hud.valueObject.fillAmount:F2}");
        }
    }

    static void Build(int level)
    {
        // Level 0 is the menu; every other index builds the café.
        if (level == 0)
        {
            menu = Make<Menu>("Menu");
            menu.credits = Make<Transform>("Credits").gameObject;
            menu.credits.SetActive(false);
            menu.s = menu.gameObject.AddComponent<AudioSource>();
            menu.music = menu.gameObject.AddComponent<AudioSource>();
            menu.purr = Clip("purr");
            // The menu music is also the source's starting clip. At 60 s long, it keeps
            // music.isPlaying true for a minute after Play.
            menu.menuMusic = menu.music.clip = Clip("menu music", 60);
            menu.creditsMusic = Clip("credits music", 60);
            menu.music.Play();
            return;
        }
        // Camera.main finds this camera, and Print and clicks need it for their screen and world
        // conversions.
        Make<Camera>("Main Camera");
        ui = Make<UIController>("UI");
        ui.scoreObject = Make<Text>("Score", ui.transform);
        ui.gameOverObject = Make<Transform>("Game Over", ui.transform).gameObject;
        ui.gameOverObject.SetActive(false);
        manager = Make<GameManager>("GameManager");
        manager.catBase = Make<Transform>("Cats").gameObject;
        manager.hudBase = Make<Transform>("HUDs", ui.transform).gameObject;
        var hud = Make<CatHUD>("CatHUD");
        hud.nameObject = Make<Text>("Name", hud.transform);
        hud.pinkHeartObject = Make<Image>("Pink Heart", hud.transform);
        hud.valueObject = Make<Image>("Value", hud.transform);
        // Turning the HUD into a prefab removes it and its children from the scene. It then lives
        // only as a template in the manager's field, and Print and the scripts find only its
        // copies.
        manager.catHudPrefab = Object.Prefab(hud);
        manager.spawnCats = new[] { "Mochi", "Luna", "Tofu" }.Select(MakeCat).ToArray();
    }

    static Cat MakeCat(string name)
    {
        var cat = Make<Cat>(name);
        var g = cat.gameObject;
        cat.catName = name;
        cat.satisfactionLevel = 50;
        cat.spriteRenderer = g.AddComponent<SpriteRenderer>();
        cat.faceSpriteRenderer = Make<SpriteRenderer>("Face", cat.transform);
        cat.heartRenderer = Make<SpriteRenderer>("Heart", cat.transform);
        cat.grayheart = Make<Transform>("Gray Heart", cat.transform).gameObject;
        cat.breakHeart = Make<Transform>("Broken Heart", cat.transform).gameObject;
        cat.breakHeart.SetActive(false);
        cat.goodFeelingsPosition = Make<Transform>("Good Feelings", cat.transform);
        cat.goodFeelingsPosition.localPosition = new Vector3(-0.5f, 0.3f, 0);
        cat.awkwardFeelingsPosition = Make<Transform>("Awkward Feelings", cat.transform);
        cat.awkwardFeelingsPosition.localPosition = new Vector3(0.5f, -0.3f, 0);
        var meow = g.AddComponent<CatMeowController>();
        meow.source = g.AddComponent<AudioSource>();
        // Each MeowType value gets one clip, named after the value plus " meow" (for example
        // "Happy meow"). The tests check these names.
        meow.meows = Enum.GetValues<CatMeowController.MeowType>()
            .Select(t => new CatMeowController.MeowObject { meowType = t, audioClip = Clip(t + " meow") }).ToArray();
        var animator = cat.animator = g.AddComponent<CatAnimator>();
        animator.bodyAnimator = g.AddComponent<Animator>();
        animator.faceAnimator = cat.faceSpriteRenderer.gameObject.AddComponent<Animator>();
        // Both boxes are enabled when added. The run box is 2 by 1.2 units and the sit box 1.6 by
        // 1.6, centred on the cat. Raycast takes the first enabled one that holds the point.
        animator.runCollider = Box(g, 1, 0.6f);
        animator.sitCollider = Box(g, 0.8f, 0.8f);
        return Object.Prefab(cat);
    }

    static PolygonCollider2D Box(GameObject g, float halfWidth, float halfHeight)
    {
        var box = g.AddComponent<PolygonCollider2D>();
        // The corners go counter-clockwise in local units. Holds maps them through TransformPoint,
        // so the box moves and scales with the cat.
        box.points = new[] { new Vector2(-halfWidth, -halfHeight), new Vector2(halfWidth, -halfHeight), new Vector2(halfWidth, halfHeight), new Vector2(-halfWidth, halfHeight) };
        return box;
    }

    static AudioClip Clip(string name, float length = 1) => new AudioClip { name = name, length = length };

    static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var g = new GameObject { name = name };
        // A new GameObject already carries a Transform. Reusing an existing component makes
        // Make<Transform> return that Transform instead of adding a second one.
        var c = g.GetComponent<T>() ?? g.AddComponent<T>();
        // A null parent leaves the object at the scene root.
        c.transform.SetParent(parent);
        return c;
    }
}
