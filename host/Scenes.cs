// Plays the part of Unity's scene and asset files: builds, in code, the objects of the "Menu" and "Game"
// scenes with the inspector values the scripts read, and the game's data. Sprites are blank named placeholders.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public static class Scenes
{
    /// <summary>
    /// Must run before any LoadScene of "Menu" or "Game", because the scene loader looks the name
    /// up among the registered builders. AddScene stores each builder by name, so a second call
    /// only replaces the two builders.
    /// </summary>
    public static void Register()
    {
        SceneManager.AddScene("Menu", BuildMenu);
        SceneManager.AddScene("Game", BuildGame);
    }

    static void BuildMenu()
    {
        // A null parent leaves the object in Engine.roots, where the GameObject constructor put
        // it, so it becomes a root of the scene and Program.Show walks it.
        GameObject menu = Make("Main menu", null);
        // ScoreToText gets its Text and the prefix "Highscore: ". The menu test expects this
        // prefix followed by the kept score, as in "Highscore: 420".
        ScoreToText highscore = Make<ScoreToText>("Highscore", menu.transform);
        highscore.scoreDisplay = highscore.gameObject.AddComponent<Text>();
        highscore.text = "Highscore: ";
        GameOverManager loader = menu.AddComponent<GameOverManager>();
        TutorialManager tutorial = menu.AddComponent<TutorialManager>();
        // Play, Tutorial and Quit are the only buttons in this scene, so the terminal numbers them
        // 1, 2 and 3 in that order. The QuitEndsTheProgramsLoop test types 3 to press Quit.
        AddButton("Play", menu.transform, () => loader.LoadScene("Game"));
        AddButton("Tutorial", menu.transform, tutorial.StartTutorial);
        AddButton("Quit", menu.transform, tutorial.Quit);
    }

    /// <summary>
    /// Runs while SceneManager.LoadPending has Engine.loading set. When it returns, every root made
    /// here is passed to Engine.Awaken in the order it was made, so the order of the roots below is
    /// also the order in which they are awoken and printed.
    /// </summary>
    static void BuildGame()
    {
        Make<ScoreManager>("Score", null);

        GameObject map = Make("Map", null);
        Text floorName = Make<Text>("Floor", map.transform);
        UILineRenderer links = Make<UILineRenderer>("Links", map.transform);
        Transform stops = Make("Stops", map.transform).transform;

        GameObject enemyObject = Make("Enemy", null);
        // The fight tests check this Image on the Enemy object itself: they expect it enabled once
        // a fight shows the enemy and disabled after the enemy dies.
        enemyObject.AddComponent<Image>();
        EnemyManager enemy = enemyObject.AddComponent<EnemyManager>();
        enemy.healthText = enemyObject.AddComponent<Text>();
        enemy.animator = enemyObject.AddComponent<Animator>();
        enemy.health = Make<Slider>("Health", enemyObject.transform);
        enemy.speed = Make<Slider>("Speed", enemyObject.transform);
        enemy.fxImage = Make<Image>("Fx", enemyObject.transform);
        // The four effect sprites are blank placeholders named after what they show. Only their
        // names ever reach the terminal.
        enemy.fx_heal = Art("heal");
        enemy.fx_hit = Art("hit");
        enemy.fx_attack = Art("attack");
        enemy.fx_specialAttack = Art("special attack");

        GridManager grid = Make<GridManager>("Grid", null);
        // The nine spaces make up the whole grid, and the tests fill it with nine cards to end a
        // run.
        for (int i = 1; i <= 9; i++)
        {
            GridSpace space = Make<GridSpace>("Space " + i, grid.transform);
            space.transform.position = new Vector3(i, 0, 0);
            // The icon and the GameDescription start disabled, so a free space prints no sprite
            // and takes no number in the terminal. The hover test expects the description of a
            // free space to stay disabled.
            space.icon = space.gameObject.AddComponent<Image>();
            space.icon.enabled = false;
            space.slider = space.gameObject.AddComponent<Slider>();
            space.gameDescription = space.gameObject.AddComponent<GameDescription>();
            space.gameDescription.enabled = false;
            grid.gridSpace.Add(space);
        }

        GameObject prefabs = Make("Prefabs", null);
        // Inactive, so Program.Show skips the card, stop and column templates under it, and none
        // of their buttons gets a number.
        prefabs.SetActive(false);
        GameObject cardPrefab = Make("Card", prefabs.transform);
        cardPrefab.AddComponent<Card>();
        cardPrefab.AddComponent<Image>();
        cardPrefab.AddComponent<Button>();
        // These child names are looked up by name: the tests read a card's "Name" and
        // "Description" texts through Transform.Find. "Timer/TimerText" is a two-level path of the
        // kind Find accepts.
        Make<Text>("Name", cardPrefab.transform);
        Make<Text>("Description", cardPrefab.transform);
        Make<Image>("Icon", cardPrefab.transform);
        Make<Text>("TimerText", Make("Timer", cardPrefab.transform).transform);
        GameObject nodePrefab = Make("Stop", prefabs.transform);
        // destinationMapEvent starts as an empty list rather than null. The map test reads this
        // list on every stop of the map.
        nodePrefab.AddComponent<MapNode>().destinationMapEvent = new List<MapNode>();
        nodePrefab.AddComponent<Image>();
        nodePrefab.AddComponent<Button>();

        GameObject player = Make("Player", null);
        ActionManager actions = player.AddComponent<ActionManager>();
        CardManager cards = player.AddComponent<CardManager>();
        // The hand is laid out under selectionView. The tests count and search its children as the
        // cards in hand.
        actions.selectionView = Make("Hand", player.transform).transform;
        actions.cardPrefab = cardPrefab;
        actions.attackMultText = Label("Attack", player.transform, "Attack x 0");
        actions.healthMultText = Label("Heal", player.transform, "Health x 0");
        actions.target = enemy;
        actions.gridManager = grid;
        // cardCount is a child of the Deck label. The deck holds the ten cards of Cards(), so
        // after three are dealt the fight test expects it to read "7".
        cards.deck = Label("Deck", player.transform, "Deck").transform;
        cards.cardCount = Make<Text>("Count", cards.deck);
        cards.fullCardCollection = Cards();

        TreasureManager treasure = Make<TreasureManager>("Treasure", null);
        Label("Title", treasure.transform, "Treasure! Take one card:");
        // The offered cards go under "Offers". The whole Treasure root starts inactive, and the
        // treasure test expects three children here after a treasure stop is chosen.
        treasure.actionCardsView = Make("Offers", treasure.transform).transform;
        treasure.gameObject.SetActive(false);

        GameOverManager gameOver = Make<GameOverManager>("Game over", null);
        gameOver.title = Make<Text>("Title", gameOver.transform);
        gameOver.scoreText = Make<Text>("Score", gameOver.transform);
        gameOver.scoreDetailText = Make<Text>("Details", gameOver.transform);
        // Retry and Menu reload a scene through GameOverManager.LoadScene. The root starts
        // inactive, and the tests read its activeSelf to see whether a run has ended.
        AddButton("Retry", gameOver.transform, () => gameOver.LoadScene("Game"));
        AddButton("Menu", gameOver.transform, () => gameOver.LoadScene("Menu"));
        gameOver.gameObject.SetActive(false);

        LevelManager level = Make<LevelManager>("Level", null);
        // informationDialog is the Map object. The fight test expects it active again once the
        // enemy dies.
        level.informationDialog = map;
        level.TreasureDialog = treasure;
        level.mapPointGrid = stops;
        // The column slot template is a Text named "Column" under the inactive Prefabs object,
        // next to the stop template.
        level.mapPointSlotPrefab = Label("Column", prefabs.transform, "Column").transform;
        level.mapPointPrefab = nodePrefab.transform;
        level.mapPointLinks = links;
        level.mapName = floorName;
        level.fightNodeIcon = Art("fight");
        level.treasureNodeIcon = Art("treasure");
        level.bossNodeIcon = Art("boss");
        level.gameOverManager = gameOver;
        level.levels = Floors();

        CombatManager combat = Make<CombatManager>("Combat", null);
        combat.enemyManager = enemy;
        combat.actionManager = actions;
        combat.gridManager = grid;
        combat.levelManager = level;
        // Claw, Bite and Poison are single instances shared by several enemies, so every enemy
        // that holds Poison holds the same ActionCard object. The tests' EnemyCard helper returns
        // that object from the ordinary enemies.
        ActionCard claw = NewCard("Claw", cardType.damage, 1, 25, "Takes a space");
        ActionCard bite = NewCard("Bite", cardType.damage, 1, 20, "Takes a space");
        ActionCard poison = NewCard("Poison", cardType.special, 2, 20, "$ spaces of poison", cardSpecialActions.antidote);
        combat.fullEnemyCollection = Enemies(
            NewEnemy("Bat", 8, 2, false, bite),
            NewEnemy("Rat", 10, 2.5f, true, claw),
            NewEnemy("Spider", 12, 2, false, bite, poison),
            NewEnemy("Slime", 14, 3, true, claw, poison));
        combat.fullBossCollection = Enemies(
            NewEnemy("Troll", 30, 2.5f, true, NewCard("Club", cardType.damage, 2, 25, "Takes a space"), poison),
            NewEnemy("Golem", 35, 3, false, NewCard("Crush", cardType.damage, 3, 30, "Takes a space")));
        // finalBoss belongs to neither collection. The last-floor test expects it as the enemy of
        // the boss on the last floor and on no other floor.
        combat.finalBoss = NewEnemy("Heart of the cave", 45, 2, true, NewCard("Grasp", cardType.damage, 3, 20, "Takes a space"), poison);

        TutorialManager tutorial = Make<TutorialManager>("Tutorial", null);
        tutorial.tutorialWindow = Make("Window", tutorial.transform);
        foreach (string step in TutorialSteps)
            tutorial.tutorialStepTexts.Add(Label("Step", tutorial.tutorialWindow.transform, step));
        // The button is a GameObject named "OK" under the window, which is how the tutorial test
        // clicks it through GameObject.Find.
        tutorial.validationButton = AddButton("OK", tutorial.tutorialWindow.transform, () => tutorial.ValidStep(-1));

        GameObject tooltip = Make("Description", null);
        // Nothing here assigns this root to a field, so any script that uses it has to reach it by
        // these names.
        Make<Text>("DescriptionText", tooltip.transform);
    }

    /// <summary>
    /// Each string becomes one Text under the tutorial window, in this order, so its index is the
    /// step number the tutorial test checks (0 to 6).
    /// </summary>
    static readonly string[] TutorialSteps =
    {
        "Welcome to the cave! Each floor is a map of stops, and a boss waits at its end.",
        "Stops are fights, treasures and bosses. Clearing one opens the stops it links to.",
        "Choose the first stop on the map.",
        "A fight! The enemy puts its attacks on your grid. If the grid is full, your run ends.",
        "This is your hand. Each card you play takes a grid space for its time, and a new hand comes.",
        "Poison! Only an antidote takes it off your grid.",
        "A boss guards the way down. Beat it to reach the next floor.",
    };

    /// <summary>
    /// The ten cards form the starting deck, and the treasure test expects eleven after one pick.
    /// NewCard takes the name, type, power, duration in seconds and description. In the
    /// description, $ stands for the power: Strike (power 3) reads "Deal 3 damage", and the Rage
    /// test expects the boosted 6 to appear in brackets after the 3.
    /// </summary>
    static CardCollection Cards()
    {
        CardCollection collection = ScriptableObject.CreateInstance<CardCollection>();
        collection.cards.AddRange(new[]
        {
            NewCard("Strike", cardType.attack, 3, 2, "Deal $ damage"),
            NewCard("Smash", cardType.attack, 6, 4, "Deal $ damage"),
            NewCard("Bandage", cardType.heal, 2, 2, "Free $ grid spaces"),
            NewCard("Rage", cardType.special, 2, 1.5f, "Next attack x$", cardSpecialActions.doubleAttack),
            NewCard("Antidote", cardType.heal, 2, 2, "Remove $ poison", cardSpecialActions.antidote),
            NewCard("Meditate", cardType.special, 2, 1.5f, "Next heal x$", cardSpecialActions.doubleHeal),
            NewCard("Jab", cardType.attack, 2, 1, "Deal $ damage"),
            NewCard("Rest", cardType.heal, 4, 3, "Free $ grid spaces"),
            NewCard("Daze", cardType.special, 2, 2, "Stun the enemy for $ s", cardSpecialActions.stun),
            NewCard("Parry", cardType.special, 0, 1, "Restart the enemy's attack", cardSpecialActions.cancelAttack),
        });
        return collection;
    }

    /// <summary>
    /// columnCount is the number of columns in a floor's map; the map test checks it and checks
    /// that the last column holds a single boss. With two floors, the second is the last one, and
    /// the final-boss test expects its boss to be finalBoss.
    /// </summary>
    static List<Level> Floors() => new List<Level>
    {
        new Level { name = "Floor 1 : The mouth of the cave", columnCount = 4, treasureProbability = 20, possibleNodeType = new List<NodeType> { NodeType.fight } },
        new Level { name = "Floor 2 : The deep dark", columnCount = 5, treasureProbability = 25, possibleNodeType = new List<NodeType> { NodeType.fight } },
    };

    /// <summary>
    /// Each call makes a new placeholder sprite named after the card, so two cards with the same
    /// name still get different Sprite objects.
    /// </summary>
    static ActionCard NewCard(string name, cardType type, int power, float duration, string description, cardSpecialActions special = cardSpecialActions.none) =>
        new ActionCard { name = name, icon = Art(name), type = type, power = power, cardExhaustDuration = duration, description = description, specialAction = special };

    /// <summary>
    /// The attacks are copied into a new list, and the sprite is a new placeholder named after the
    /// enemy.
    /// </summary>
    static Enemy NewEnemy(string name, int health, float speed, bool canHeal, params ActionCard[] attacks) =>
        new Enemy { name = name, sprite = Art(name), health = health, speed = speed, canHeal = canHeal, actionCard = attacks.ToList() };

    static EnemyCollection Enemies(params Enemy[] enemies)
    {
        EnemyCollection collection = ScriptableObject.CreateInstance<EnemyCollection>();
        collection.enemies.AddRange(enemies);
        return collection;
    }

    static Sprite Art(string name) => new Sprite { name = name };

    /// <summary>
    /// SetParent takes the object out of Engine.roots and puts it among the parent's children, so
    /// only objects made with a null parent stay roots.
    /// </summary>
    static GameObject Make(string name, Transform parent)
    {
        var gameObject = new GameObject(name);
        if (parent != null) gameObject.transform.SetParent(parent);
        return gameObject;
    }

    /// <summary>
    /// Returns the added component rather than the object; the object is reached through
    /// .gameObject.
    /// </summary>
    static T Make<T>(string name, Transform parent) where T : Component, new() => Make(name, parent).AddComponent<T>();

    static Text Label(string name, Transform parent, string text)
    {
        Text label = Make<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// The object takes the label as its name and gets a child Text named "Label" with the same
    /// words. Program.Label names a button by its texts, which produces terminal lines such as "[3]
    /// Quit".
    /// </summary>
    static Button AddButton(string label, Transform parent, UnityAction onClick)
    {
        Button button = Make<Button>(label, parent);
        Label("Label", button.transform, label);
        button.onClick.AddListener(onClick);
        return button;
    }
}
