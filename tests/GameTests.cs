/*
 * Drives the game end to end through the scenes that Scenes builds, with no terminal in between.
 * Load sets a scene to load and runs one zero-length frame so the load happens. Click invokes a
 * button's listeners and then runs one zero-length frame. Wait lets time pass in frames of 0.1 s,
 * the same step Program uses. Objects are reached through FindObjectOfType and GameObject.Find,
 * which only see active objects, or through fields of objects found that way. Static state
 * survives a scene load, so each test sets what it relies on, such as the kept score or
 * TutorialManager.tutorialMode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job, through the scenes that host/ builds: frames run by the stand-in, buttons
/// clicked as a player would.</summary>
public class GameTests
{
    /// <summary>
    /// Runs once before any test, so HOME is redirected and the scene builders are registered
    /// before the first Load.
    /// </summary>
    static GameTests()
    {
        // The highscore file goes to a home folder of the tests' own.
        string home = Path.Combine(Path.GetTempPath(), "game-tests");
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable("HOME", home);
        Scenes.Register();
    }

    /// <summary>
    /// Only active objects are searched, so the inactive Treasure and Game over roots are reached
    /// through fields such as level.gameOverManager instead.
    /// </summary>
    static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    static void Load(string scene)
    {
        // tutorialMode is static and survives scene loads, so it is cleared here in case an
        // earlier test left it set.
        TutorialManager.tutorialMode = false;
        SceneManager.LoadScene(scene);
        Engine.RunFrame(0);
    }

    static void Click(Button button)
    {
        // The zero-length frame lets the end-of-frame work queued by a click, such as a Destroy or
        // a LoadScene, take effect before the test looks.
        button.onClick.Invoke();
        Engine.RunFrame(0);
    }

    static void Click(string name) => Click(GameObject.Find(name).GetComponent<Button>());

    static void Wait(float seconds)
    {
        // For example, Wait(1.1f) runs 11 frames of 0.1 s, and Wait(0.5f) runs 5.
        for (int i = 0; i < Math.Round(seconds / 0.1f); i++) Engine.RunFrame(0.1f);
    }

    /// <summary>Makes the first stop a fight and chooses it.</summary>
    static void StartFight()
    {
        MapNode stop = Find<LevelManager>().levelMap[0].mapNodes[0];
        // The stop's type is set before the click because the built map can give the first stop
        // another type.
        stop.type = NodeType.fight;
        Click(stop.button);
    }

    /// <summary>A fight with a deck of the named cards, so the hand holds them all.</summary>
    static void Fight(params string[] deck)
    {
        Load("Game");
        CardManager cards = Find<CardManager>();
        // The deck is replaced after Load and before the fight. Each name must exist in the full
        // collection, or First throws. With three names or fewer, the whole deck fits in one hand
        // of three.
        cards.playerCardCollection.cards = deck.Select(name => cards.fullCardCollection.cards.First(card => card.name == name)).ToList();
        StartFight();
    }

    static List<Transform> Hand() => Find<ActionManager>().selectionView.Cast<Transform>().ToList();

    /// <summary>
    /// Single throws when two cards in hand share the name, so each test's deck uses distinct
    /// names.
    /// </summary>
    static Transform InHand(string name) => Hand().Single(card => card.Find("Name").GetComponent<Text>().text == name);

    static void PlayCard(string name) => Click(InHand(name).GetComponent<Button>());

    static IEnumerable<string> OnGrid() => Find<GridManager>().gridSpace.Where(space => space.occupied).Select(space => space.actionCard.name);

    /// <summary>
    /// This finds the shared instance that the bosses hold as well.
    /// </summary>
    static ActionCard EnemyCard(string name) =>
        Find<CombatManager>().fullEnemyCollection.enemies.SelectMany(enemy => enemy.actionCard).First(card => card.name == name);

    [Fact]
    public void MenuShowsTheKeptHighscore()
    {
        // The score is set before the menu loads, because the menu reads it while loading.
        PlayerPrefs.SetInt("score", 420);
        Load("Menu");
        Assert.Equal("Highscore: 420", GameObject.Find("Highscore").GetComponent<Text>().text);
    }

    [Fact]
    public void PlayBuildsTheFirstFloor()
    {
        Load("Menu");
        Click("Play");
        LevelManager level = Find<LevelManager>();
        Assert.Equal(level.levels[0].name, level.mapName.text);
        List<MapNode> stops = level.levelMap.SelectMany(column => column.mapNodes).ToList();
        // At the start, only the first stop can be chosen.
        Assert.Equal(new[] { stops[0] }, stops.Where(stop => stop.button.interactable));

        // Column sizes are random, so the map is built again to meet more of them.
        for (int build = 0; build < 30; build++, level.CreateLevel())
        {
            List<NodeColumn> map = level.levelMap;
            Assert.Equal(level.levels[0].columnCount, map.Count);
            Assert.Single(map[0].mapNodes);
            Assert.Equal(NodeType.boss, Assert.Single(map[map.Count - 1].mapNodes).type);
            for (int i = 0; i < map.Count - 1; i++)
            {
                Assert.All(map[i].mapNodes, stop => Assert.NotEmpty(stop.destinationMapEvent));
                List<MapNode> reached = map[i].mapNodes.SelectMany(stop => stop.destinationMapEvent).Distinct().ToList();
                // Every stop of the next column must be reached by at least one link; the
                // comparison ignores the order of the links.
                Assert.Equal(map[i + 1].mapNodes.OrderBy(map[i + 1].mapNodes.IndexOf), reached.OrderBy(map[i + 1].mapNodes.IndexOf));
            }
            // Each link takes two points with x > 0, so the count of such points is twice the
            // number of links (for example, 5 links give 10 points).
            Assert.Equal(2 * map.Sum(column => column.mapNodes.Sum(stop => stop.destinationMapEvent.Count)), level.mapPointLinks.Points.Count(point => point.x > 0));
        }
    }

    [Fact]
    public void ChoosingAStopLocksItsColumnAndResolvingOpensItsDestinations()
    {
        Load("Game");
        LevelManager level = Find<LevelManager>();
        Click(level.levelMap[0].mapNodes[0].button);
        // ResolveNode is called directly instead of winning a fight.
        level.ResolveNode();
        List<MapNode> column = level.levelMap[1].mapNodes;
        Assert.All(column, stop => Assert.True(stop.button.interactable));

        MapNode chosen = column.Last();
        Click(chosen.button);
        // Choosing one stop locks every stop of its column.
        Assert.DoesNotContain(column, stop => stop.button.interactable);
        level.ResolveNode();
        Assert.Equal(chosen.destinationMapEvent, level.levelMap[2].mapNodes.Where(stop => stop.button.interactable));
    }

    [Fact]
    public void AFightShowsTheEnemyAndDealsAHandOfThree()
    {
        Load("Game");
        StartFight();
        EnemyManager enemy = Find<EnemyManager>();
        Assert.True(enemy.GetComponent<Image>().enabled);
        Assert.Equal(enemy.enemy.health + "/" + enemy.enemy.health, enemy.healthText.text);
        Assert.Equal(3, Hand().Count);
        Assert.Equal("7", Find<CardManager>().cardCount.text);
    }

    [Fact]
    public void AnAttackTakesItsBoostedPowerOffTheEnemy()
    {
        Fight("Rage", "Strike");
        EnemyManager enemy = Find<EnemyManager>();
        PlayCard("Rage");
        // Rage doubles the next attack: Strike's power of 3 becomes 6, so the enemy loses 6
        // health, damageCount reaches 6 and the multiplier drops back to 0.
        Wait(1.1f);
        Assert.Equal("Deal 3(<color=#FFCF33FF>6</color>) damage", InHand("Strike").Find("Description").GetComponent<Text>().text);

        PlayCard("Strike");
        Assert.Equal(enemy.health.maxValue - 6, enemy.health.value);
        Assert.Equal(6, Find<ScoreManager>().damageCount);
        Assert.Equal(0, Find<ActionManager>().attackMultiplier);
        Assert.Contains("Strike", OnGrid());
        Wait(0.5f);
        Assert.Empty(Hand());
        Wait(0.6f);
        Assert.NotEmpty(Hand());
    }

    [Fact]
    public void AHealFreesBoostedSpacesAndAnAntidoteOnlyPoison()
    {
        Fight("Meditate", "Bandage");
        // Three Claws take spaces first. Meditate doubles Bandage's power of 2, and the test
        // expects only Bandage left on the grid, with Meditate back in the deck.
        for (int i = 0; i < 3; i++) Find<GridManager>().AddToGrid(EnemyCard("Claw"));
        PlayCard("Meditate");
        Wait(1.1f);
        PlayCard("Bandage");
        Assert.Equal(new[] { "Bandage" }, OnGrid());
        Assert.Equal(new[] { "Meditate" }, Find<CardManager>().playerCardCollection.cards.Select(card => card.name));

        // The second Fight reloads the scene within the same test. One Claw and three Poison go
        // in, and Antidote (power 2) is expected to leave the Claw, itself and one Poison.
        Fight("Antidote");
        GridManager grid = Find<GridManager>();
        grid.AddToGrid(EnemyCard("Claw"));
        for (int i = 0; i < 3; i++) grid.AddToGrid(EnemyCard("Poison"));
        PlayCard("Antidote");
        Assert.Equal(new[] { "Claw", "Antidote", "Poison" }, OnGrid());
        Assert.Empty(Find<CardManager>().playerCardCollection.cards);
    }

    [Fact]
    public void StunHoldsTheEnemysSpeedBarAndCancelAttackResetsIt()
    {
        Fight("Daze", "Parry");
        EnemyManager enemy = Find<EnemyManager>();
        // Waiting first lets the speed bar rise above 0. The bar must hold its value across 1.1 s
        // of stun, and Parry must set it to 0.
        Wait(1);
        PlayCard("Daze");
        float held = enemy.speed.value;
        Assert.True(held > 0);
        Wait(1.1f);
        Assert.Equal(held, enemy.speed.value);
        PlayCard("Parry");
        Assert.Equal(0, enemy.speed.value);
    }

    [Fact]
    public void TheEnemyAttacksEachSpeedSecondsAndAFullGridEndsTheRun()
    {
        Fight("Strike");
        EnemyManager enemy = Find<EnemyManager>();
        // Waiting speed − 0.3 s and then 0.5 s more brackets the moment of the first attack.
        Wait(enemy.enemy.speed - 0.3f);
        Assert.Empty(OnGrid());
        Wait(0.5f);
        Assert.NotEmpty(OnGrid());

        while (OnGrid().Count() < 9) Find<GridManager>().AddToGrid(EnemyCard("Claw"));
        PlayCard("Strike");
        GameOverManager gameOver = Find<LevelManager>().gameOverManager;
        Assert.True(gameOver.gameObject.activeSelf);
        Assert.Equal("So close, yet so dead...", gameOver.title.text);
        Assert.True(Find<CombatManager>().paused);
        Wait(1.1f);
        Assert.Empty(Hand());
    }

    [Fact]
    public void ACardOnTheGridExhaustsAndGoesBackToTheDeck()
    {
        Fight("Strike");
        PlayCard("Strike");
        // Strike lasts 2 s on the grid: it is expected there at 1.5 s and gone at 2.2 s.
        Wait(1.5f);
        Assert.Contains("Strike", OnGrid());
        Wait(0.7f);
        Assert.DoesNotContain("Strike", OnGrid());
        // The card may be back in the deck or already dealt into the new hand, so both are
        // searched.
        Assert.Contains(Find<CardManager>().playerCardCollection.cards.Concat(Find<ActionManager>().selectedActionCard), card => card.name == "Strike");
    }

    [Fact]
    public void TheEnemysDeathEndsTheFightAndOpensTheNextStops()
    {
        Fight("Strike");
        EnemyManager enemy = Find<EnemyManager>();
        // The enemy is left with 3 health, exactly Strike's power, so one play kills it.
        enemy.GetDamage((int)enemy.health.value - 3);
        PlayCard("Strike");
        LevelManager level = Find<LevelManager>();
        Assert.False(enemy.GetComponent<Image>().enabled);
        Assert.True(Find<CombatManager>().paused);
        Assert.True(level.informationDialog.activeSelf);
        Assert.All(level.levelMap[1].mapNodes, stop => Assert.True(stop.button.interactable));
    }

    [Fact]
    public void ATreasureOffersThreeCardsAndThePickJoinsTheDeck()
    {
        Load("Game");
        LevelManager level = Find<LevelManager>();
        MapNode stop = level.levelMap[0].mapNodes[0];
        stop.type = NodeType.treasure;
        Click(stop.button);
        List<Transform> offers = level.TreasureDialog.actionCardsView.Cast<Transform>().ToList();
        Assert.Equal(3, offers.Count);

        string name = offers[0].Find("Name").GetComponent<Text>().text;
        List<ActionCard> deck = Find<CardManager>().playerCardCollection.cards;
        int before = deck.Count(card => card.name == name);
        Click(offers[0].GetComponent<Button>());
        // The starting ten cards plus the picked one give 11.
        Assert.Equal(11, deck.Count);
        Assert.Equal(before + 1, deck.Count(card => card.name == name));
        Assert.False(level.TreasureDialog.gameObject.activeSelf);
        Assert.All(level.levelMap[1].mapNodes, next => Assert.True(next.button.interactable));
    }

    [Fact]
    public void TheLastFloorsBossIsTheFinalBossAndBeatingItWins()
    {
        // The kept score is set to 0, so the final score of this run is expected to be a new
        // highscore.
        PlayerPrefs.SetInt("score", 0);
        Load("Game");
        LevelManager level = Find<LevelManager>();
        CombatManager combat = Find<CombatManager>();
        GameOverManager gameOver = level.gameOverManager;
        // The loop is capped at 30 stops. Each step takes the first stop that can be chosen, opens
        // the first offer at a treasure, and otherwise kills the enemy and runs a frame.
        for (int stops = 0; stops < 30 && !gameOver.gameObject.activeSelf; stops++)
        {
            MapNode stop = level.levelMap.SelectMany(column => column.mapNodes).First(next => next.button.interactable);
            Click(stop.button);
            if (stop.type == NodeType.boss)
                Assert.Equal(level.currentlevel == level.levels.Count - 1, combat.enemyManager.enemy == combat.finalBoss);
            if (stop.type == NodeType.treasure)
                Click(level.TreasureDialog.actionCardsView.Cast<Transform>().First().GetComponent<Button>());
            else
            {
                combat.enemyManager.GetDamage(1000);
                Engine.RunFrame(0);
            }
        }

        int score = Find<ScoreManager>().GetScore();
        Assert.Equal(level.levels.Count, Find<ScoreManager>().bossCount);
        Assert.StartsWith("You reach the bottom of the cave", gameOver.title.text);
        Assert.EndsWith("Victorious:200", gameOver.scoreDetailText.text);
        Assert.Equal("New Highscore: " + score + " !", gameOver.scoreText.text);
        Click("Menu");
        Assert.Equal("Highscore: " + score, GameObject.Find("Highscore").GetComponent<Text>().text);
    }

    [Fact]
    public void TheGameOverDetailsMatchTheScoreAndALowerScoreKeepsTheHighscore()
    {
        PlayerPrefs.SetInt("score", 100000);
        Fight("Strike");
        PlayCard("Strike");
        for (int i = 0; i < 9; i++) Find<GridManager>().AddToGrid(EnemyCard("Claw"));
        GameOverManager gameOver = Find<LevelManager>().gameOverManager;
        // One enemy fought (1 × 50) plus 3 damage dealt gives 53, below the kept score of 100000,
        // which therefore stays.
        Assert.Equal(50 + 3, Find<ScoreManager>().GetScore());
        Assert.Equal("Enemies fought: 1 x 50\nTreasures found: 0 x 50\nBoss defeated: 0 x 100\nDamage dealt: 3\nVictorious:nope, you are pretty dead",
            gameOver.scoreDetailText.text);
        Assert.Equal("Score: 53\nHighscore: 100000", gameOver.scoreText.text);
        Assert.Equal(100000, PlayerPrefs.GetInt("score"));
    }

    [Fact]
    public void TheTutorialWalksThroughItsSteps()
    {
        Load("Menu");
        Click("Tutorial");
        TutorialManager tutorial = Find<TutorialManager>();
        LevelManager level = Find<LevelManager>();
        CombatManager combat = Find<CombatManager>();
        // Checks that the window is open and that step text number text is the only one active.
        void Shows(int text)
        {
            Assert.True(tutorial.tutorialWindow.activeSelf);
            Assert.Equal(new[] { tutorial.tutorialStepTexts[text] }, tutorial.tutorialStepTexts.Where(step => step.gameObject.activeSelf));
        }

        Shows(0);
        Assert.False(level.levelMap[0].mapNodes[0].button.interactable);
        Click("OK");
        Shows(1);
        Click("OK");
        Assert.False(tutorial.tutorialWindow.activeSelf);
        StartFight();
        Shows(3);
        Assert.True(combat.paused);
        Click("OK");
        Shows(4);
        Assert.True(combat.paused);
        Click("OK");
        Assert.False(combat.paused);
        Assert.Equal(3, Hand().Count);

        // Poison reaching the grid is expected to bring up step 5 and pause the fight.
        Find<GridManager>().AddToGrid(EnemyCard("Poison"));
        Shows(5);
        Assert.True(combat.paused);
        Click("OK");
        Assert.False(combat.paused);

        // The enemy is killed, and the next stop is forced to be a boss so that step 6 appears.
        combat.enemyManager.GetDamage(1000);
        Engine.RunFrame(0);
        MapNode boss = level.levelMap[1].mapNodes[0];
        boss.type = NodeType.boss;
        Click(boss.button);
        Shows(6);
        Assert.True(combat.paused);
        Click("OK");
        Assert.False(combat.paused);
        Assert.True(TutorialManager.tutorialMode);
        Find<GridManager>().AddToGrid(EnemyCard("Poison"));
        // Poison added after the last step is expected to clear tutorialMode.
        Assert.False(TutorialManager.tutorialMode);
    }

    [Fact]
    public void HoveringATakenGridSpaceShowsItsCardsName()
    {
        Fight("Strike");
        PlayCard("Strike");
        GridManager grid = Find<GridManager>();
        GameDescription taken = grid.gridSpace[0].gameDescription;
        // A free space's description stays disabled, so only the taken space can be hovered.
        Assert.False(grid.gridSpace[1].gameDescription.enabled);

        taken.OnPointerEnter(new PointerEventData());
        Assert.True(taken.descriptionObject.activeSelf);
        Assert.Equal("Strike", taken.descriptionText.text);
        taken.OnPointerExit(new PointerEventData());
        Assert.False(taken.descriptionObject.activeSelf);
    }

    [Fact]
    public void QuitEndsTheProgramsLoop()
    {
        // "3" presses Quit, the third menu button. Run stops before reading the next line, so
        // "wait 1" stays unread in the input.
        var input = new StringReader("3\nwait 1\n");
        var output = new StringWriter();
        Program.Run(input, output);
        Assert.Contains("[3] Quit", output.ToString());
        Assert.Equal("wait 1", input.ReadLine());
    }
}
