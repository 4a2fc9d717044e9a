/*
 * Exercises the café through the example's level builder and the stub engine. The constructor
 * calls Load, which kills every object not marked as kept and rebuilds the menu, so each test
 * starts at level 0. Click turns a world point into screen pixels and runs one step, just as the
 * console's click does. Open presses a button, then steps until three cats are registered and none
 * is due an animator update for at least 0.9 s. Assertions then read the game's fields directly.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Example;

// Engine state is static: the tests stay in this one class, which xunit runs one test at a time.
public class CafeTests
{
    public CafeTests() => Load();

    static void Click(Vector3 world)
    {
        Input.Click(Camera.main.WorldToScreenPoint(world));
        Wait();
    }

    // Opens a café, runs it to just after the cats' turn (its clock starts at 0, not at the load).
    static Cat[] Open(Action button)
    {
        button();
        // 5000 steps is 100 simulated seconds. Stopping only when every cat's next animator update
        // is at least 0.9 s away gives the assertions that follow a margin before any scheduled
        // update.
        for (var i = 0; i < 5000 && (manager.cats.Count < 3 || manager.cats.Any(c => c.animator.nextUpdate - Time.time < 0.9f)); i++)
            Wait();
        return manager.cats.ToArray();
    }

    static Cat[] Cafe() => Open(menu.Play);

    static void OnFloor(Cat c)
    {
        Assert.InRange(c.transform.position.x, -5.7f, 5.7f);
        Assert.InRange(c.transform.position.y, -4.21f, -1.03f);
    }

    [Fact]
    public void MenuButtonsPurrShowAndHideCreditsAndPlayOpensTheCafe()
    {
        menu.CatClick();
        Assert.Same(menu.purr, menu.s.last);
        menu.Credits();
        Assert.True(menu.credits.activeSelf && menu.music.isPlaying);
        Assert.Same(menu.creditsMusic, menu.music.last);
        menu.HideCredits();
        Assert.False(menu.credits.activeSelf);
        Assert.Same(menu.menuMusic, menu.music.last);
        menu.Play();
        Assert.False(menu);
        Assert.True(manager);
    }

    [Fact]
    public void EachCatIsBornOnTheFloorWithItsHudAndRegisters()
    {
        var cats = Cafe();
        Assert.Equal(manager.spawnCats.Select(c => c.catName), cats.Select(c => c.catName));
        foreach (var c in cats)
        {
            Assert.Same(manager.catBase.transform, c.transform.parent);
            Assert.Same(manager.hudBase.transform, c.hud.transform.parent);
            Assert.Same(c, c.hud.cat);
            OnFloor(c);
        }
    }

    [Fact]
    public void CatsWanderOnTheFloorFacingTheWayTheyGoAndSortByDepth()
    {
        var cats = Cafe();
        var start = cats.Select(c => c.transform.position).ToArray();
        for (var i = 0; i < 150; i++)
        {
            var before = cats.Select(c => (c.transform.position.x, c.transform.localScale.x)).ToArray();
            Wait();
            foreach (var (c, (x, facing)) in cats.Zip(before))
            {
                OnFloor(c);
                // A cat that moved right must have localScale.x of -1, and one that moved left +1.
                // A cat that did not move is not checked.
                if (c.transform.position.x != x)
                    Assert.Equal(c.transform.position.x > x ? -1 : 1, facing);
                // The sorting order must be about -100 times y, within 2. For example, a cat at y
                // = -3 should sort near 300, so lower cats draw in front.
                Assert.InRange(c.spriteRenderer.sortingOrder + c.transform.position.y * 100, -2, 2);
            }
        }
        // After 150 steps (3 s), every cat must have left its start and be in the Run state.
        Assert.All(cats.Zip(start), p => Assert.True(p.First.transform.position != p.Second && p.First.animator.bodyAnimator.state == "Run"));
    }

    [Fact]
    public void AClickNearTheSpotPleasesElsewhereOnTheCatAngersAndOnTheFloorDoesNothing()
    {
        var cats = Cafe();
        for (var i = 0; i < 3; i++)
            cats[i].transform.position = new Vector3(4 * i - 4, -3, 0);
        cats[1].satisfactionLevel = 75;
        // A click 0.2 units off the spot still counts as near it: level 50 rises to about 60, and
        // 75 rises to about 85.
        Click(cats[0].goodFeelingsPosition.position + new Vector3(0.2f, 0, 0));
        Click(cats[1].goodFeelingsPosition.position + new Vector3(0.2f, 0, 0));
        Click(cats[2].awkwardFeelingsPosition.position);
        Assert.InRange(cats[0].satisfactionLevel, 59, 60.5f);
        Assert.Equal(85, cats[1].satisfactionLevel, 0.5f);
        Assert.True(cats[2].satisfactionLevel < 46);
        Assert.Equal(new[] { "SitHappy", "SitGasm", "SitAngry" }, cats.Select(c => c.animator.bodyAnimator.state));
        Assert.Equal(new[] { "Happy meow", "Gasm meow", "Angry meow" }, cats.Select(c => c.GetComponent<CatMeowController>().source.last.name));
        var levels = cats.Select(c => c.satisfactionLevel).ToArray();
        // The point (2, -1.5) lies between the boxes of the cats at x = 0 and x = 4, and above
        // both (their tops are at most y = -2.2). No level may change.
        Click(new Vector3(2, -1.5f, 0));
        Assert.Equal(levels, cats.Select(c => c.satisfactionLevel), (a, b) => Math.Abs(a - b) < 0.01f);
    }

    [Fact]
    public void SatisfactionHoldsFiveSecondsAfterAPetThenDecaysWithinBoundsAndTheHeartShowsIt()
    {
        var cat = Cafe()[0];
        var speed = manager.speed;
        Click(cat.goodFeelingsPosition.position);
        // The level is held at 100 for 4.8 s after the pet. By 6 s it has fallen only to about
        // 99.8.
        Wait(4.8f);
        Assert.Equal(100, cat.satisfactionLevel);
        Wait(1.2f);
        Assert.Equal(99.8f, cat.satisfactionLevel, 0.05f);
        Assert.Equal(cat.satisfactionLevel / 100, cat.heartRenderer.color.a, 0.001f);
        Assert.True(manager.speed < speed);
    }

    [Fact]
    public void ScoreAddsByBandEachFrameNeverGoesBelowZeroAndShowsAsText()
    {
        var cats = Cafe();
        // The three cases straddle the band edges, comparing levels 100, 75 and 50 against 99.9,
        // 25 and 24.9, and against 49.9, 10 and 0. Each runs one step from a score of 10.
        foreach (var (levels, added) in new[] { (new[] { 100, 75, 50f }, 0.9f), (new[] { 99.9f, 25, 24.9f }, 0.2f), (new[] { 49.9f, 10, 0f }, -0.4f) })
        {
            manager.score = 10;
            for (var i = 0; i < 3; i++)
                cats[i].satisfactionLevel = levels[i];
            Wait();
            Assert.Equal(10 + added, manager.score, 0.001f);
        }
        // A score this small must stop at 0 after a step that would take it lower.
        manager.score = 0.05f;
        Wait();
        Assert.Equal(0, manager.score);
        manager.score = 1234.4f;
        Wait();
        // 1234.4 must show as "1,234": rounded to a whole number with a thousands separator.
        Assert.Equal("1,234", ui.scoreObject.text);
    }

    [Fact]
    public void ACatAtZeroRageQuitsAndWhenOneIsLeftTheGameOverStopsPlay()
    {
        var cats = Cafe();
        cats[0].satisfactionLevel = 0;
        Wait();
        var x = cats[0].transform.position.x;
        Assert.DoesNotContain(cats[0], manager.cats);
        Assert.True(cats[0].breakHeart.activeSelf && !cats[0].grayheart.activeSelf && !ui.gameOverObject.activeSelf);
        Assert.Equal("Rage meow", cats[0].GetComponent<CatMeowController>().source.last.name);
        cats[1].satisfactionLevel = 0;
        cats[2].satisfactionLevel = 90;
        Wait();
        Assert.True(ui.gameOverObject.activeSelf);
        var score = manager.score;
        // Nine seconds on, the quitter is still alive and has moved more than 15 units left. The
        // score and the last cat's level stay frozen after the game over. Within one more second,
        // the quitter is destroyed.
        Wait(9);
        Assert.True(cats[0] && cats[0].transform.position.x < x - 15);
        Assert.Equal(score, manager.score);
        Assert.Equal(90, cats[2].satisfactionLevel);
        Wait(1);
        Assert.False(cats[0]);
    }

    [Fact]
    public void EachHudShowsItsCatsNameAndSatisfaction()
    {
        var cats = Cafe();
        Click(cats[0].goodFeelingsPosition.position + new Vector3(0.2f, 0, 0));
        Assert.All(cats, c => Assert.True(c.hud.nameObject.text == c.catName && c.hud.valueObject.fillAmount == c.satisfactionLevel / 100));
    }

    [Fact]
    public void SingletonFindsTheSceneObjectMakesOneWhenNoneLogsWhenSeveralAndIsNullOnceQuitting()
    {
        var cats = Cafe();
        var log = new StringWriter();
        // Console output is captured so that the singleton's log messages can be checked.
        Console.SetOut(log);
        Assert.Same(manager, Singleton<GameManager>.Instance);
        // Three cats are live, so Instance returns one of them and logs that it found more than
        // one.
        Assert.Contains(Singleton<Cat>.Instance, cats);
        var made = Singleton<Quitting>.Instance;
        Assert.Equal("Quitting(singleton)", made.gameObject.name);
        // This is called directly because the stub engine never sends OnApplicationQuit.
        made.OnApplicationQuit();
        Assert.Null(Singleton<Quitting>.Instance);
        Assert.Contains("more than one singleton of type 'Cat'", log.ToString());
        Assert.Contains("Application is quitting", log.ToString());
    }

    [Fact]
    public void AfterAGameOverRestartAndMenuThenPlayOpenAFreshCafe()
    {
        var cats = Cafe();
        cats[0].satisfactionLevel = cats[1].satisfactionLevel = 0;
        Wait();
        Assert.True(ui.gameOverObject.activeSelf);
        Fresh(ui.Restart);
        ui.Menu();
        Fresh(menu.Play);
    }

    static void Fresh(Action button)
    {
        // Checks that the button opened a new café: three cats, a different manager that the
        // singleton also finds, and a score that rises after one step with a cat at 100.
        var old = manager;
        var cats = Open(button);
        Assert.Equal(3, cats.Length);
        Assert.NotSame(old, manager);
        Assert.Same(manager, Singleton<GameManager>.Instance);
        cats[0].satisfactionLevel = 100;
        Wait();
        Assert.True(manager.score > 0);
    }
}

// A singleton of the tests' own, so that its quitting leaves the game's singletons alone.
public class Quitting : Singleton<Quitting>
{
}
