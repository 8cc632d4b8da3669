// Does Unity's part for the game: builds the scene and its prefabs with the fields the editor would
// set, loads it, runs frames and clicks buttons. The game's own logic is all in src/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Owns the objects the commands and descriptions work on. Build makes them with _Create before
/// Engine.Load, so every field the editor would set is already in place when the game's Awake and
/// Start methods read it.
/// </summary>
public class Scene
{
    /// <summary>
    /// _Create sets each name by reflection, so every panel name must match a UIManager field named
    /// name + "UI", and every button name must match a public GameManager field. GetField returns
    /// null on a mismatch, so SetValue then throws. Describe prints these same button lists for the
    /// open panel.
    /// </summary>
    private static readonly (string panel, string[] buttons)[] Panels =
    {
        ("MainMenu", new[] { "StartButton", "ToShopPlayerFromMainMenuButton", "ToShopEnemyFromMainMenuButton", "ToRealShopFromMainMenuButton", "ShowRateButton" }),
        ("GameMenu", new[] { "PauseButton" }),
        ("Pause", new[] { "PauseContinueButton", "PauseRestartButton", "PauseToMainMenuButton" }),
        ("GameOverContinue", new[] { "GameOverContinueContinueButton", "GameOverContinueRestartButton", "GameOverContinueToMainMenuButton" }),
        ("GameOverWithout", new[] { "GameOverWithoutRestartButton", "GameOverWithoutToMainMenuButton" }),
        ("ShopPlayer", new[] { "ToMainMenuFromShopPlayerButton" }),
        ("ShopEnemy", new[] { "ToMainMenuFromShopEnemyButton" }),
        ("Rate", new[] { "RateButton", "ToMainMenuFromRateButton" }),
        ("RealShop", new[] { "ToMainMenuFromRealShopButton" }),
    };
    /// <summary>
    /// One shop element (Enemy0, Enemy1, …) and one angry enemy prefab are made for each entry, so
    /// the array length sets both counts.
    /// </summary>
    public static readonly int[] EnemyPrices = { 0, 10, 20 };
    /// <summary>
    /// One shop element and one player skin child (Skin0, Skin1, …) are made for each entry.
    /// </summary>
    public static readonly int[] SkinPrices = { 0, 15, 30 };

    public GameManager GameManager;
    public UIManager UIManager;
    public Player Player;
    public Tunnel Tunnel;
    public Storage Storage;
    /// <summary>
    /// Keyed by panel name; Screen reports the first of these that is active.
    /// </summary>
    private readonly Dictionary<string, GameObject> _panels = new Dictionary<string, GameObject>();

    /// <summary>A new scene, loaded: every Awake and Start has run.</summary>
    public static Scene Build()
    {
        Engine.Reset();
        var scene = new Scene();
        scene._Create();
        Engine.Load();
        return scene;
    }

    /// <summary>
    /// All manager components share one GameObject, and the game code finds them with
    /// FindObjectOfType and GetComponent.
    /// </summary>
    private void _Create()
    {
        var managers = new GameObject("GameManager");
        Storage = managers.AddComponent<Storage>();
        managers.AddComponent<GameSpeedManager>();
        var experienceManager = managers.AddComponent<ExperienceManager>();
        managers.AddComponent<HealthManager>();
        var healthPanel = managers.AddComponent<HealthPanel>();
        var coinManager = managers.AddComponent<CoinManager>();
        var levelBar = managers.AddComponent<LevelBar>();
        var progressManager = managers.AddComponent<ProgressManager>();
        UIManager = managers.AddComponent<UIManager>();
        var audioManager = managers.AddComponent<AudioManager.AudioManager>();
        // Music and effects get separate AudioSources on their own children, so a PlayOneShot
        // effect does not replace the music clip.
        audioManager.MusicSource = _Child("Music", managers.transform).AddComponent<AudioSource>();
        audioManager.SFXSource = _Child("Effects", managers.transform).AddComponent<AudioSource>();
        GameManager = managers.AddComponent<GameManager>();

        Transform canvas = new GameObject("Canvas").transform;
        foreach (var (panelName, buttons) in Panels)
        {
            GameObject panel = _Child(panelName, canvas);
            // Every panel starts hidden, and the loaded game decides which one to show.
            panel.SetActive(false);
            _panels[panelName] = panel;
            typeof(UIManager).GetField(panelName + "UI").SetValue(UIManager, panel);
            foreach (var button in buttons)
            {
                // The button's object is named after its GameManager field, so Command can look a
                // button up by the name it was typed as.
                typeof(GameManager).GetField(button).SetValue(GameManager, _Child(button, panel.transform).AddComponent<Button>());
            }
        }
        GameManager.MainMenuScore = _Text("MainMenuScore", _panels["MainMenu"]);
        GameManager.GameOverScore = _Text("GameOverScore", _panels["GameOverContinue"]);
        GameManager.GameOverScoreWithout = _Text("GameOverScoreWithout", _panels["GameOverWithout"]);
        // The white screen hangs straight off the canvas rather than off a panel, so it is not in
        // _panels and Describe never lists it.
        GameManager._whiteScreenAnim = _Child("WhiteScreen", canvas).AddComponent<Animator>();

        GameObject hud = _panels["GameMenu"];
        // _Text gives each text object its own Animator, which HealthPanel and LevelBar pick up
        // below with GetComponent.
        experienceManager.TextField = _Text("Score", hud);
        coinManager.CoinCounter = _Text("Coins", hud);
        healthPanel._healthCount = _Text("Health", hud);
        healthPanel.Animator = healthPanel._healthCount.GetComponent<Animator>();
        levelBar.CoinNumberText = _Text("UpgradePoints", hud);
        levelBar.Animator = levelBar.CoinNumberText.GetComponent<Animator>();
        levelBar.UpgradePointUI = levelBar.CoinNumberText.gameObject.AddComponent<RectTransform>();
        // Describe prints this Image's fillAmount as a percentage: ProgressManager's step of 0.05
        // shows as 5%.
        progressManager.ProgressBar = _Child("Progress", hud.transform).AddComponent<Image>();

        // The shop managers sit on children of their shop panels. They instantiate elements under
        // their own transform, and SkinElement looks up its SkinManager among its ancestors, so
        // the elements land inside the panel where _ShopElements(panel) and Describe find them.
        var enemyManager = _Child("Enemies", _panels["ShopEnemy"].transform).AddComponent<EnemyManager>();
        enemyManager.CoinNumberText = _Text("Coins", _panels["ShopEnemy"]);
        // The callback fills in the price and price-text fields, whose names differ between enemy
        // and skin elements.
        enemyManager.SkinPrefabs = _ShopElements<EnemyElement>("Enemy", EnemyPrices, (element, price, priceText) =>
        {
            element.EnemyPrice = price;
            element.PriceText = priceText;
        });
        GameManager.EnemyManager = enemyManager;

        var skinManager = _Child("Skins", _panels["ShopPlayer"].transform).AddComponent<SkinManager>();
        skinManager.CoinNumberText = _Text("Coins", _panels["ShopPlayer"]);
        skinManager.SkinPrefabs = _ShopElements<SkinElement>("Skin", SkinPrices, (element, price, priceText) =>
        {
            element.SkinPrice = price;
            element.PriceText = priceText;
        });
        GameManager.SkinManager = skinManager;

        GameManager.RealShopManager = _panels["RealShop"].AddComponent<RealShopManager>();
        GameManager.RealShopManager.CoinNumberText = _Text("Coins", _panels["RealShop"]);

        var virtualCamera = new GameObject("CM vcam");
        // The reset camera below is created disabled, so this camera is the live one at load.
        virtualCamera.AddComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize = 9f;
        var cameraManager = virtualCamera.AddComponent<CameraManager>();
        cameraManager._ResetCamera = new GameObject("CM reset").AddComponent<CinemachineVirtualCamera>();
        cameraManager._ResetCamera.enabled = false;
        var mainCamera = new GameObject("Main Camera");
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<ControllingCameraAspect>();

        // Enemies, items and PlayerProjection find the player through this tag and
        // FindObjectOfType.
        var player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<CircleCollider2D>();
        Player = player.AddComponent<Player>();
        // Each price gets one skin child, Skin0 to Skin2 here. PlayerManager.Initialize leaves
        // only the worn one active, and Describe reports that one.
        player.AddComponent<PlayerManager>().Skins = SkinPrices.Select((price, i) => _Child("Skin" + i, player.transform)).ToArray();
        player.AddComponent<UpgradeManager>();
        GameObject wave = _Child("PowerWave", player.transform);
        // The power-wave collider starts disabled, and HealthLoseBomb on the same child is what
        // Player reaches through GetComponentInChildren.
        wave.AddComponent<CircleCollider2D>().enabled = false;
        wave.AddComponent<HealthLoseBomb>();
        // PlayerProjection lives on its own object. Tunnel.Awake finds it to decide how far ahead
        // to build.
        new GameObject("PlayerProjection").AddComponent<PlayerProjection>();

        var tunnel = new GameObject("Tunnel");
        Tunnel = tunnel.AddComponent<Tunnel>();
        var itemCreator = tunnel.AddComponent<ItemCreator>();
        // IntInterval includes both ends, so a coin interval of 2 to 4 yields 2, 3 or 4.
        itemCreator.CoinSpawnInterval = new IntInterval { FromValue = 2, ToValue = 4 };
        itemCreator.HealthSpawnInterval = new IntInterval { FromValue = 3, ToValue = 6 };
        itemCreator.SpeedSpawnInterval = new IntInterval { FromValue = 4, ToValue = 8 };
        itemCreator.UpgradePointSpawnInterval = new IntInterval { FromValue = 2, ToValue = 4 };
        var enemyCreator = tunnel.AddComponent<EnemyCreator>();
        // A single creation area lasting 60 s, with calm enemies every 5 to 10 s and angry ones
        // every 3 to 6 s.
        enemyCreator._creationAreas = new[]
        {
            new EnemyCreator.CreationArea
            {
                Duration = 60f,
                CalmEnemySpawnInterval = new FloatInterval { FromValue = 5f, ToValue = 10f },
                AngryEnemySpawnInterval = new FloatInterval { FromValue = 3f, ToValue = 6f },
                CalmEnemySpeedInterval = new FloatInterval { FromValue = 1f, ToValue = 2f },
                AngryEnemySpeedInterval = new FloatInterval { FromValue = 2f, ToValue = 3f },
            },
        };
        enemyCreator.AngryEnemyPrefabs = EnemyPrices.Select((price, i) =>
        {
            GameObject enemy = _Body("AngryEnemy" + i, "Enemy");
            enemy.AddComponent<Rigidbody2D>();
            return enemy.AddComponent<AngryEnemy>();
        }).ToArray();

        GameObject calmEnemy = _Body("CalmEnemy", "Enemy");
        calmEnemy.AddComponent<Rigidbody2D>();
        calmEnemy.AddComponent<CalmEnemy>();
        Resources.Register("Enemy/CalmEnemy", calmEnemy);
        // Each item type is registered under "Items/Item" plus the enum name, for example
        // "Items/ItemCoin".
        foreach (var type in new[] { Item.ItemType.Speed, Item.ItemType.Health, Item.ItemType.Coin })
        {
            GameObject item = _Body("Item" + type, "Item");
            item.AddComponent<Item>().Type = type;
            Resources.Register("Items/Item" + type, item);
        }
        GameObject upgradePoint = _Body("UpgradePoint", "UpgradePoint");
        upgradePoint.AddComponent<UpgradePoint>();
        Resources.Register("UpgradePoint", upgradePoint);

        GameObject spikeUnit = Engine.Prefab("UnitSpike");
        // The spike is tagged "Spike", so touching it makes Player call _Hit. It sits at local (2,
        // 2) inside its unit.
        GameObject spike = _Body("Spike", "Spike", spikeUnit.transform);
        spike.AddComponent<Spike>();
        spike.transform.localPosition = new Vector2(2f, 2f);
        GameObject doorUnit = Engine.Prefab("UnitDoor");
        Door door = _Child("Door", doorUnit.transform).AddComponent<Door>();
        door.transform.localPosition = new Vector2(0f, 2f);
        // The block prefab is tagged "DoorBlock", the tag Player checks before destroying an
        // active block.
        door.BlockBrefab = _Body("DoorBlock", "DoorBlock");
        door.BlockBrefab.AddComponent<DoorBlock>();
        // Tunnel picks a unit with Random.Range(0, 4), which gives indices 0 to 3. Plain units
        // therefore come up half the time, and spike and door units a quarter each.
        Tunnel.UnitPrefabs = new[] { Engine.Prefab("Unit"), Engine.Prefab("Unit"), spikeUnit, doorUnit };
    }

    private static GameObject _Child(string name, Transform parent)
    {
        var child = new GameObject(name);
        child.transform.parent = parent;
        return child;
    }

    private static TextMeshProUGUI _Text(string name, GameObject panel)
    {
        GameObject text = _Child(name, panel.transform);
        text.AddComponent<Animator>();
        return text.AddComponent<TextMeshProUGUI>();
    }

    /// <summary>A prefab, or a child of one, with an Animator, a trigger collider and a tag.</summary>
    private static GameObject _Body(string name, string tag, Transform parent = null)
    {
        // With no parent this makes a standalone prefab; otherwise it makes a child of the given
        // transform. Either way the object gets the tag, an Animator and a collider.
        GameObject body = parent == null ? Engine.Prefab(name) : _Child(name, parent);
        body.tag = tag;
        body.AddComponent<Animator>();
        body.AddComponent<CircleCollider2D>();
        return body;
    }

    /// <summary>Shop element prefabs, one a price, each with its Animator, Button and price text.</summary>
    private static List<T> _ShopElements<T>(string name, int[] prices, Action<T, int, TextMeshProUGUI> setFields) where T : Component
    {
        return prices.Select((price, i) =>
        {
            // The prefab is named from the base name and the index, for example "Skin2". Its price
            // text is a child named "Price".
            GameObject element = Engine.Prefab(name + i);
            element.AddComponent<Animator>();
            element.AddComponent<Button>();
            TextMeshProUGUI priceText = _Text("Price", element);
            T shopElement = element.AddComponent<T>();
            setFields(shopElement, price, priceText);
            return shopElement;
        }).ToList();
    }

    public string Screen
    {
        // Throws InvalidOperationException from First if no panel is active.
        get { return _panels.First(p => p.Value.activeSelf).Key; }
    }

    /// <summary>Runs one typed line: a button's field name, "enemy N" or "skin N", or "wait S".</summary>
    public string Command(string line)
    {
        // RemoveEmptyEntries lets extra spaces between words still parse, as in "wait   2".
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The invariant culture means "0.5" parses the same whatever the machine's locale.
        if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            Engine.Run(seconds);
            return "waited " + words[1] + " s";
        }
        if (words.Length == 2 && (words[0] == "enemy" || words[0] == "skin") && int.TryParse(words[1], out int place))
        {
            // Elements are looked up again on every command because a shop's Initialize destroys
            // and re-creates them. A place of -1, or one past the last element, reports the
            // command as not on screen.
            Button[] elements = _ShopElements(_panels[words[0] == "enemy" ? "ShopEnemy" : "ShopPlayer"]);
            return place >= 0 && place < elements.Length ? _Click(elements[place], line) : line + " is not on screen";
        }
        // The null-conditional turns an unknown field name into no match, and the type test
        // rejects non-button fields such as MainMenuScore.
        if (words.Length == 1 && typeof(GameManager).GetField(words[0])?.GetValue(GameManager) is Button button)
        {
            return _Click(button, words[0]);
        }
        return "unknown command: " + line;
    }

    private static string _Click(Button button, string name)
    {
        // A button under a hidden panel counts as off screen and is not clicked.
        if (!button.gameObject.activeInHierarchy)
        {
            return name + " is not on screen";
        }
        button.onClick.Invoke();
        return "clicked " + name;
    }

    private static Button[] _ShopElements(GameObject panel)
    {
        // Only shop elements carry both a Button and an Animator; the plain panel buttons made by
        // _Create have no Animator.
        return panel.GetComponentsInChildren<Button>().Where(b => b.GetComponent<Animator>() != null).ToArray();
    }

    /// <summary>The open screen with its texts, elements and buttons, then the player and what is about.</summary>
    public string Describe()
    {
        GameObject panel = _panels[Screen];
        // Texts inside a Button, the element price texts, are skipped here and printed on the
        // element's own line with its last Animator trigger.
        var shown = panel.GetComponentsInChildren<TextMeshProUGUI>().Where(t => t.GetComponentInParent<Button>() == null).Select(t => t.gameObject.name + " " + t.text)
            .Concat(panel.GetComponentsInChildren<Image>().Select(i => i.gameObject.name + " " + Math.Round(i.fillAmount * 100) + "%"))
            .Concat(_ShopElements(panel).Select(e => e.gameObject.name + " " + e.GetComponent<Animator>().LastTrigger + " " + e.GetComponentInChildren<TextMeshProUGUI>().text));
        string buttons = string.Join(", ", Panels.First(p => p.panel == Screen).buttons);
        // Enemies flagged IsDestroyed are left out of the count.
        int enemies = UnityEngine.Object.FindObjectsOfType<Enemy>().Count(e => !e.IsDestroyed);
        Door[] doors = UnityEngine.Object.FindObjectsOfType<Door>();
        // A door counts as open once all of its DoorBlocks are inactive; a door with no blocks
        // counts as open too, since All is true for an empty set.
        int openDoors = doors.Count(d => d.GetComponentsInChildren<DoorBlock>().All(b => !b.Active));
        return $"[{Screen}] {string.Join(" | ", shown)}\n  buttons: {buttons}\n  player in {Player.GetComponent<PlayerManager>().Skins.First(skin => skin.activeSelf).name} at {Player.transform.position.y:0.0}, enemies {enemies}, items {UnityEngine.Object.FindObjectsOfType<Item>().Length}, upgrade points {UnityEngine.Object.FindObjectsOfType<UpgradePoint>().Length}, doors open {openDoors} of {doors.Length}";
    }
}
