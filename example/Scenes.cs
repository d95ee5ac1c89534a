// The five scenes, built in code from the project's classes as the scene files would build them:
// 0 main menu, 1 help, 2 levels list, 3 level 1, 4 level 2. The x of each thing in a level is in
// README.md.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Masks are one bit per layer: the hero layer gives 1 &lt;&lt; 7 = 128 and the enemy layer 1
    /// &lt;&lt; 3 = 8.
    /// </summary>
    private const int HeroLayer = 7, EnemyLayer = 3;

    public static void Register()
    {
        // The indices are the scene numbers. 3 and 4 both build LevelScene and differ only in the
        // number shown in the HUD. LevelsScene selects levels by these same numbers.
        Engine.Register(0, MainMenuScene);
        Engine.Register(1, HelpScene);
        Engine.Register(2, LevelsScene);
        Engine.Register(3, () => LevelScene(1));
        Engine.Register(4, () => LevelScene(2));
    }

    /// <summary>
    /// With ui the object gets a RectTransform. The casts to RectTransform further down rely on
    /// this, and Text and ButtonTo always pass ui.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true, bool ui = false)
    {
        var gameObject = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        // The parent is set before the local position, so x and y are relative to the parent
        // whatever the parent setter does with the old position.
        gameObject.transform.parent = parent?.transform;
        gameObject.transform.localPosition = new Vector3(x, y, 0);
        gameObject.SetActive(active);
        return gameObject;
    }

    private static TextMeshProUGUI Text(string name, GameObject parent, string text, bool active = true)
    {
        var label = Make(name, parent, active: active, ui: true).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    private static Button ButtonTo(string name, GameObject parent, Action onClick, bool active = true)
    {
        var button = Make(name, parent, active: active, ui: true).AddComponent<Button>();
        button.onClick = onClick;
        return button;
    }

    private static AudioSource Sound(string name, GameObject parent) => Make(name, parent).AddComponent<AudioSource>();

    private static T Box<T>(GameObject gameObject, float width, float height, float x = 0, float y = 0, bool trigger = false) where T : BoxCollider2D, new()
    {
        var box = gameObject.AddComponent<T>();
        box.size = new Vector2(width, height);
        box.offset = new Vector2(x, y);
        box.isTrigger = trigger;
        return box;
    }

    private static CircleCollider2D Circle(GameObject gameObject, float radius, bool trigger)
    {
        var circle = gameObject.AddComponent<CircleCollider2D>();
        circle.radius = radius;
        circle.isTrigger = trigger;
        return circle;
    }

    private static void MainMenuScene()
    {
        Make("Menu Theme").AddComponent<MusicController>().gameObject.AddComponent<AudioSource>();
        var canvas = Make("Main Menu", ui: true);
        canvas.AddComponent<Canvas>();
        var menu = canvas.AddComponent<MainMenu>();
        var nickname = Make("Nickname", canvas, ui: true).AddComponent<TMP_InputField>();
        var error = Text("Error", canvas, "", active: false).gameObject;
        ButtonTo("Accept", canvas, menu.AcceptNickname);
        var play = ButtonTo("Play", canvas, menu.PlayCurrentLevel);
        var levels = ButtonTo("Levels", canvas, menu.OpenLevelsList);
        ButtonTo("Help", canvas, menu.OpenHelpMenu);
        ButtonTo("Exit", canvas, menu.ExitGame);
        menu.Set("play", play).Set("levelSelector", levels).Set("input", nickname).Set("error", error);

        var rating = Make("Rating Board", canvas, ui: true).AddComponent<Rating>();
        ButtonTo("Rating", canvas, rating.openRatingMenuUI);
        // Background and panel start inactive, and the four column texts sit inside the panel, so
        // they show only once it is active.
        rating.ratingMenuBackground = Make("Rating Background", canvas, active: false, ui: true);
        var panel = rating.ratingMenuUI = Make("Rating Panel", canvas, active: false, ui: true);
        rating.nickname = Text("Nickname Column", panel, "Nickname");
        rating.character = Text("Character Column", panel, "Character");
        rating.level = Text("Level Column", panel, "Level");
        rating.time = Text("Time Column", panel, "Time");
        ButtonTo("Close Rating", panel, rating.closeRatingMenuUI);
    }

    private static void HelpScene()
    {
        var help = Make("Help Menu", ui: true).AddComponent<HelpMenu>();
        help.helpMenuBackground = Make("Help Background", help.gameObject, ui: true);
        var panel = help.helpMenuUI = Make("Help Panel", help.gameObject, ui: true);
        // Each tab gets a button and a page, and only the Start page is active at first.
        GameObject Page(string tab, Action open, string text, bool shown = false)
        {
            ButtonTo(tab, panel, open);
            return Text(tab + " Page", panel, text, shown).gameObject;
        }
        help.startMenu = Page("Start", help.openStartMenu, "Type a nickname, press Accept, then Play.", shown: true);
        help.controls = Page("Controls", help.openControls, "A/D run, W jump, F attack, Q E R T potions, B shop, L next level, Escape pause.");
        help.characters = Page("Characters", help.openCharacters, "The samurai swings a sword, the archer shoots arrows; they share five lives.");
        help.enemies = Page("Enemies", help.openEnemies, "Ghosts, flying demons and golems chase you in their zones; archers shoot from afar.");
        help.shop = Page("Shop", help.openShop, "A potion costs 5 coins, the other character 15.");
        help.pause = Page("Pause", help.openPause, "Escape pauses; Menu saves and goes back to the main menu.");
        var close = ButtonTo("Close", panel, help.closeHelpMenuUI);
        // The Close button object also carries the text component that HelpMenu keeps as exit.
        help.exit = close.gameObject.AddComponent<TextMeshProUGUI>();
        help.exit.text = "Close";
    }

    private static void LevelsScene()
    {
        var selector = Make("Levels List", ui: true).AddComponent<LevelSelector>();
        // Select takes the scene numbers from Register: 3 is level 1 and 4 is level 2.
        selector.levels = new[]
        {
            ButtonTo("Level 1", selector.gameObject, () => selector.Select(3)),
            ButtonTo("Level 2", selector.gameObject, () => selector.Select(4)),
        };
    }

    // A hero: tag, layer 7, body, animator, sprite and sounds.
    private static GameObject Hero(string name, float width, float offsetX, float offsetY, float height)
    {
        // The ground top is at y 0 (-0.5 + 1/2). The samurai's box bottom is y + 1.09 - 2.19/2 = y
        // - 0.005, so it starts 0.095 up, falls and rests at y 0.005.
        var hero = Make(name, y: 0.1f);
        hero.tag = name;
        hero.layer = HeroLayer;
        hero.AddComponent<Rigidbody2D>().gravityScale = 3;
        Box<BoxCollider2D>(hero, width, height, offsetX, offsetY);
        hero.AddComponent<Animator>();
        Make("Sprite", hero).AddComponent<SpriteRenderer>();
        return hero;
    }

    // A pooled arrow: flies while active, explodes on a hit and then deactivates itself.
    private static GameObject Arrow<T>(string name, float speed, string maskField, int layer) where T : MonoBehaviour, new()
    {
        var arrow = Make(name, active: false);
        arrow.AddComponent<Rigidbody2D>().gravityScale = 0;
        Box<BoxCollider2D>(arrow, 0.8f, 0.2f);
        arrow.AddComponent<Animator>().OnTrigger("explode", 0.3f, "OnAttack").OnTrigger("explode", 0.5f, "Deactivate");
        Make("Arrow Sprite", arrow).AddComponent<SpriteRenderer>();
        Make("Explosion", arrow).AddComponent<SpriteRenderer>().enabled = false;
        // maskField names the field on T that gets the target layer's bit: "enemy" for the hero's
        // arrows, "hero" for the enemy archer's.
        arrow.AddComponent<T>().Set("speed", speed).Set(maskField, (LayerMask)(1 << layer));
        return arrow;
    }

    // An enemy on layer 3 whose attack clip, if it has one, calls OnAttack.
    private static GameObject Enemy(string name, float x, float y, int attackState, float hitDelay)
    {
        var enemy = Make(name, x: x, y: y);
        enemy.layer = EnemyLayer;
        // With no gravity an enemy keeps the y it is given: 2.5 for the flying demon, 2.9 for the
        // golem.
        enemy.AddComponent<Rigidbody2D>().gravityScale = 0;
        var animator = enemy.AddComponent<Animator>();
        // attackState 0 adds no attack hook, and the enemy archer passes 0.
        if (attackState > 0) animator.OnState("state", attackState, hitDelay, "OnAttack");
        Make("Sprite", enemy).AddComponent<SpriteRenderer>();
        return enemy;
    }

    private static T Zone<T>(string name, float x, float width) where T : MonoBehaviour, new()
    {
        // The trigger box is 6 high centred at y 2, so it spans y -1 to 5 and x - width/2 to x +
        // width/2. The ghost zone covers 30 to 46, the flying demon's 52 to 68, the golem's 74 to
        // 94.
        var zone = Make(name, x: x, y: 2);
        Box<BoxCollider2D>(zone, width, 6, trigger: true);
        return zone.AddComponent<T>();
    }

    private static void LevelScene(int number)
    {
        // The ground spans x -10 to 130 with its top at y 0, and everything in the level stands
        // inside that range.
        Box<TilemapCollider2D>(Make("Ground", x: 60, y: -0.5f), 140, 1);

        var samurai = Hero("Samurai", 0.86f, 0.12f, 1.09f, 2.19f);
        // In attack state 3 the sword sound comes at 0.2, before the hit at 0.3.
        samurai.GetComponent<Animator>().OnState("state", 3, 0.2f, "OnAttackSound").OnState("state", 3, 0.3f, "OnAttack");
        var attackPoint = Make("Attack Point", samurai, 0.3f, 1);
        Circle(attackPoint, 0.5f, trigger: true);
        var hero = samurai.AddComponent<Hero>();
        hero.attackPos = attackPoint.transform;
        hero.attackRange = 1;
        hero.enemy = 1 << EnemyLayer;
        // Health 5 matches the five hearts built for the HUD below.
        hero.Set("jumpSound", Sound("Jump Sound", samurai)).Set("hittedSound", Sound("Hit Sound", samurai))
            .Set("missAttackSound", Sound("Miss Sound", samurai)).Set("attackSound", Sound("Sword Sound", samurai)).Set("health", 5);

        var archer = Hero("Archer", 1.46f, 0.05f, 1.02f, 1.9f);
        // The archer's shot and its sound both come at 0.3 into state 3.
        archer.GetComponent<Animator>().OnState("state", 3, 0.3f, "OnAttack").OnState("state", 3, 0.3f, "OnAttackSound");
        var archerHero = archer.AddComponent<ArcherHero>();
        archerHero.enemy = 1 << EnemyLayer;
        // Each shooter gets its own three arrows, all built inactive.
        archerHero.Set("firePoint", Make("Fire Point", archer, 1.2f, 1).transform)
            .Set("arrows", Enumerable.Range(0, 3).Select(_ => Arrow<ProjectileHero>("Arrow", 10, "enemy", EnemyLayer)).ToArray())
            .Set("jumpSound", Sound("Jump Sound", archer)).Set("hittedSound", Sound("Hit Sound", archer))
            .Set("attackSound", Sound("Bow Sound", archer)).Set("health", 5);

        var hud = Make("HUD", ui: true);
        hud.AddComponent<Canvas>();
        var manager = hud.AddComponent<PlayerManager>();
        // There are five hearts, Heart 1 to Heart 5, one per life.
        manager.Set("hearts", Enumerable.Range(1, 5).Select(i => Make($"Heart {i}", hud, ui: true).AddComponent<Image>()).ToArray())
            .Set("aliveHeart", new Sprite("alive heart")).Set("deadHeart", new Sprite("dead heart"));
        manager.coinsCount = Text("Coins", hud, "0");
        manager.speedPotionCountText = Text("Speed Potions", hud, "");
        manager.jumpPotionCountText = Text("Jump Potions", hud, "");
        manager.attackPotionCountText = Text("Attack Potions", hud, "");
        manager.hpPotionCountText = Text("HP Potions", hud, "");
        Text("Level", hud, $"Level {number}");
        var time = Text("Timer", hud, "00:00");
        time.gameObject.AddComponent<Timer>().Set("time", time);

        Make("Camera", y: 3).AddComponent<CameraController>();
        Make("Game Process Manager").AddComponent<GameProcessManager>();

        var pause = Make("Pause", ui: true).AddComponent<PauseMenu>();
        pause.pauseMenuBackground = Make("Pause Background", pause.gameObject, active: false, ui: true);
        pause.pauseMenuUI = Make("Pause Menu", pause.gameObject, active: false, ui: true);
        ButtonTo("Resume", pause.pauseMenuUI, pause.Resume);
        ButtonTo("Menu", pause.pauseMenuUI, pause.Menu);

        var death = Make("Death", ui: true).AddComponent<DeathMenu>();
        death.deathMenuBackground = Make("Death Background", death.gameObject, active: false, ui: true);
        death.deathText = Text("Death Text", death.gameObject, "You died", active: false).gameObject;
        death.deathMenuUI = Make("Death Menu", death.gameObject, active: false, ui: true);
        ButtonTo("Menu", death.deathMenuUI, death.Menu);

        // Fifteen coins, one per whole x from 3 to 17, at y 1.
        for (int x = 3; x < 18; x++)
        {
            var coin = Make("Coin", x: x, y: 1);
            Circle(coin, 0.3f, trigger: true);
            coin.AddComponent<Coin>();
        }

        // The shop's trigger box spans x 20 to 24 and y -0.5 to 2.5.
        var shopObject = Make("Shop", x: 22, y: 1);
        Box<BoxCollider2D>(shopObject, 4, 3, trigger: true);
        var shop = shopObject.AddComponent<Shop>().Set("purchaseSound", Sound("Purchase Sound", shopObject));
        shop.shopHint = (RectTransform)Text("Shop Hint", shopObject, "Press B to open the shop", active: false).transform;
        shop.shopHintInside = (RectTransform)Text("Shop Close Hint", shopObject, "Press B to close the shop", active: false).transform;
        var window = Make("Shop Window", shopObject, active: false, ui: true);
        shop.shopCanvas = window.AddComponent<Canvas>();
        ButtonTo("Speed Potion", window, shop.buySpeedPoison);
        ButtonTo("Jump Potion", window, shop.buyJumpPoison);
        ButtonTo("Attack Potion", window, shop.buyAttackPoison);
        ButtonTo("HP Potion", window, shop.buyHPPoison);
        // Both buy buttons call the same buyCharacter, and the shop keeps their transforms apart.
        shop.archerTransform = (RectTransform)ButtonTo("Buy Archer", window, shop.buyCharacter).transform;
        shop.samuraiTransform = (RectTransform)ButtonTo("Buy Samurai", window, shop.buyCharacter).transform;
        shop.purchaseInfo = Text("Purchase Info", window, "");

        var ghostBody = Enemy("Ghost", 42, 1, attackState: 2, hitDelay: 0.5f);
        Box<BoxCollider2D>(ghostBody, 1.55f, 1.89f, 0, -0.6f);
        // Besides the solid box there is a trigger circle of radius 2; the golem's is 4.5.
        Circle(ghostBody, 2, trigger: true);
        var ghost = ghostBody.AddComponent<GhostDemon>();
        // Attack points are offset to the left of the body: -0.6 for the ghost, -2.5 for the
        // golem, and 0 for the flying demon.
        ghost.attackPos = Make("Attack Point", ghostBody, -0.6f).transform;
        Box<PolygonCollider2D>(ghost.attackPos.gameObject, 1, 1, trigger: true);
        ghost.speed = 2;
        ghost.hero = 1 << HeroLayer;
        // Each zone is given the one demon it controls.
        Zone<GhostDemonChaseControl>("Ghost Zone", 38, 16).demonsArray = new[] { ghost };

        var flyingBody = Enemy("Flying Demon", 60, 2.5f, attackState: 1, hitDelay: 0.3f);
        // Unlike the others, the flying demon's solid shape is a circle and its trigger a 2.6 box.
        Circle(flyingBody, 0.5f, trigger: false);
        Box<BoxCollider2D>(flyingBody, 2.6f, 2.6f, trigger: true);
        var flying = flyingBody.AddComponent<FlyingDemon>();
        flying.attackPos = Make("Attack Point", flyingBody).transform;
        Circle(flying.attackPos.gameObject, 0.3f, trigger: true);
        flying.speed = 3;
        flying.attackRange = 1;
        flying.hero = 1 << HeroLayer;
        Zone<FlyingDemonChaseControl>("Flying Demon Zone", 60, 16).demonsArray = new[] { flying };

        var golemBody = Enemy("Golem", 84, 2.9f, attackState: 2, hitDelay: 0.6f);
        Box<BoxCollider2D>(golemBody, 3, 3.123f, 0.08f, -1.35f);
        Circle(golemBody, 4.5f, trigger: true);
        var golem = golemBody.AddComponent<GolemDemon>();
        golem.attackPos = Make("Attack Point", golemBody, -2.5f).transform;
        Box<PolygonCollider2D>(golem.attackPos.gameObject, 1, 1, trigger: true);
        golem.speed = 1.5f;
        golem.hero = 1 << HeroLayer;
        Zone<GolemDemonChaseController>("Golem Zone", 84, 20).demonsArray = new[] { golem };

        var tower = Make("Archer Tower", x: 106);
        var enemyArcher = Enemy("Enemy Archer", 0, 0, attackState: 0, hitDelay: 0);
        enemyArcher.transform.parent = tower.transform;
        Box<BoxCollider2D>(enemyArcher, 1, 2, 0, 1);
        // archerHolder is the tower object, not the archer itself.
        enemyArcher.AddComponent<Archer>().Set("firePoint", Make("Fire Point", enemyArcher, 1, 1.2f).transform)
            .Set("arrows", Enumerable.Range(0, 3).Select(_ => Arrow<Projectile>("Enemy Arrow", 8, "hero", HeroLayer)).ToArray())
            .Set("archerHolder", tower);

        // The end box spans x 119 to 121, so 119.5 is inside it.
        var end = Make("Level End", x: 120, y: 1);
        Box<BoxCollider2D>(end, 2, 3, trigger: true);
        end.AddComponent<LevelComplete>().levelHint = Text("Level Hint", end, "Press L to go to the next level", active: false).gameObject;
    }
}
