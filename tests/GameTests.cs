using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the example's scene on a fresh saved-prefs file and plays it through buttons
/// and frames, as the start does.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// Console.SetOut changes the writer for the whole process, so the writer kept here is put back
    /// in Dispose. Otherwise later tests would print into this test's buffer.
    /// </summary>
    private readonly TextWriter _console = Console.Out;
    private readonly StringWriter _output = new StringWriter();
    private Scene _scene;

    public GameTests()
    {
        // Each test gets a new prefs file, so saved coins, score and skins never carry over
        // between tests. The setter also drops the values already loaded.
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        AdsController.RewardedVideoFails = false;
        // The random generator is static. A fixed seed makes spawns and point drops repeat from
        // run to run.
        UnityEngine.Random.InitState(3);
        // Output is captured before the scene is built, so lines printed during launch, such as
        // the menu music, can be asserted on.
        Console.SetOut(_output);
        _scene = Scene.Build();
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        // File.Delete does not throw when a test never saved and the file was not created.
        File.Delete(PlayerPrefs.FilePath);
    }

    private void Do(params string[] lines)
    {
        foreach (var line in lines)
        {
            // A reply containing "not on screen" fails the test. So every step must press a button
            // that the current screen shows.
            Assert.DoesNotContain("not on screen", _scene.Command(line));
        }
    }

    private string Text(string name)
    {
        // Single throws when no label or more than one label has this name.
        return Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().Single(t => t.gameObject.name == name).text;
    }

    private float PlayerY => _scene.Player.transform.position.y;

    /// <summary>Places a registered prefab on the player's line, this far ahead of it.</summary>
    private GameObject Place(string path, float ahead)
    {
        return Object.Instantiate(Resources.Load<GameObject>(path), new Vector2(0f, PlayerY + ahead), Quaternion.identity);
    }

    private AngryEnemy PlaceEnemy(float ahead)
    {
        AngryEnemy enemy = Object.Instantiate(Object.FindObjectOfType<EnemyCreator>().AngryEnemyPrefabs[0], new Vector2(0f, PlayerY + ahead), Quaternion.identity);
        enemy.Initialize(2f);
        return enemy;
    }

    private void StartWithoutEnemies()
    {
        // A 1000-second spawn interval keeps the spawner quiet for longer than any test runs, so
        // only enemies placed by the test appear. It must be set before the run starts.
        Object.FindObjectOfType<EnemyCreator>()._creationAreas[0].AngryEnemySpawnInterval = new FloatInterval { FromValue = 1000f, ToValue = 1000f };
        Do("StartButton");
    }

    private void Die()
    {
        // The player covers about 4 units in 0.5 s (see StartButtonStartsARun), so an enemy 1 unit
        // ahead is reached well within 0.3 s. With no spare health, that hit ends the run.
        PlaceEnemy(1f);
        Do("wait 0.3");
    }

    private void Restart()
    {
        // The new scene reads the same prefs file, which acts as a relaunch that keeps saved
        // values.
        _scene = Scene.Build();
    }

    [Fact]
    public void LaunchShowsMainMenuWithBestScore()
    {
        // The best score is set before the rebuild because the menu label is filled in when the
        // scene is built.
        _scene.Storage.Score = 12;
        Restart();

        Assert.Equal("MainMenu", _scene.Screen);
        Assert.Equal("12", Text("MainMenuScore"));
        Assert.Contains("Music: MainMenu", _output.ToString());
        Do("wait 1");
        Assert.True(PlayerY > 5f, "the player runs behind the menu");
    }

    [Fact]
    public void StartButtonStartsARun()
    {
        Do("wait 1", "StartButton");

        Assert.Equal("GameMenu", _scene.Screen);
        Assert.Equal("1", Text("Health"));
        Assert.Contains("analytics: level_start start_date=", _output.ToString());
        Assert.Contains("Effects: StartGameClick", _output.ToString());
        // The run starts from the origin even though the player was already running behind the
        // menu.
        Assert.Equal(0f, PlayerY);
        Do("wait 0.5");
        Assert.InRange(PlayerY, 3.5f, 4.5f);
    }

    [Fact]
    public void RunBuildsTunnelAheadDropsItBehindAndSpawns()
    {
        Do("StartButton", "wait 1.5");

        var units = Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.name.StartsWith("Unit")).ToList();
        // The tunnel must already reach BuildDistance ahead of the player, give or take one unit
        // length.
        Assert.True(units.Max(u => u.position.y) >= PlayerY + _scene.Tunnel.BuildDistance - _scene.Tunnel.UnitLength);
        Assert.True(_scene.Tunnel.FirstTunnelPoint.y > 0f);
        // Units behind are dropped, but never closer to the player than its radius plus one unit.
        Assert.True(_scene.Tunnel.FirstTunnelPoint.y >= PlayerY - _scene.GameManager.PlayerRadius - _scene.Tunnel.UnitLength);
        Assert.NotEmpty(Object.FindObjectsOfType<AngryEnemy>());
        Assert.NotEmpty(Object.FindObjectsOfType<Item>());
    }

    [Fact]
    public void EachItemKindIsTaken()
    {
        StartWithoutEnemies();
        GameObject speed = Place("Items/ItemSpeed", 0f);
        Place("Items/ItemCoin", 0f);
        Place("Items/ItemHealth", 0f);
        GameObject point = Place("UpgradePoint", 0f);
        Do("wait 0.1");

        Assert.Equal("1", Text("Coins"));
        Assert.Equal("2", Text("Health"));
        Assert.Equal("1", Text("UpgradePoints"));
        Assert.DoesNotContain(speed.GetComponent<Item>(), Object.FindObjectsOfType<Item>());
        Assert.DoesNotContain(point.GetComponent<UpgradePoint>(), Object.FindObjectsOfType<UpgradePoint>());
    }

    [Fact]
    public void HitWithHealthLeftFiresWaveThatScoresAndDrops()
    {
        StartWithoutEnemies();
        Place("Items/ItemHealth", 0f);
        Do("wait 0.1");
        foreach (var point in Object.FindObjectsOfType<UpgradePoint>())
        {
            Object.Destroy(point.gameObject);
        }
        AngryEnemy[] enemies = { PlaceEnemy(1f), PlaceEnemy(3f), PlaceEnemy(4f) };
        // This unit's spike stands one unit ahead, in the path of the wave.
        GameObject spike = Object.Instantiate(_scene.Tunnel.UnitPrefabs[2], new Vector2(0f, PlayerY + 1f), Quaternion.identity);
        Do("wait 2.1");
        Assert.Equal("GameMenu", _scene.Screen);
        Assert.Equal("1", Text("Health"));
        Assert.Contains("Effects: PowerWave", _output.ToString());
        Assert.All(enemies, e => Assert.True(e.IsDestroyed));
        Assert.Equal("3", Text("Score"));
        Assert.Contains("Progress 15%", _scene.Describe());
        Assert.Empty(spike.GetComponentsInChildren<Spike>());
        // Each enemy drops 0 or 1 point, and what it drops flies to the player.
        Assert.InRange(int.Parse(Text("UpgradePoints")), 1, 3);
        Do("PauseButton", "PauseRestartButton");
        // A restart from the pause menu clears both the score and the progress.
        Assert.Equal("0", Text("Score"));
        Assert.Contains("Progress 0%", _scene.Describe());
    }

    [Fact]
    public void GameOverShowsContinueThenFinalAndKeepsOnlyAHigherBestScore()
    {
        _scene.Storage.Score = 1;
        StartWithoutEnemies();
        Die();
        Assert.Equal("GameOverContinue", _scene.Screen);
        Assert.Equal(1, _scene.Storage.Score);
        Assert.Contains("Effects: GameOver", _output.ToString());

        Do("GameOverContinueContinueButton", "wait 1");
        Place("Items/ItemHealth", 0f);
        Do("wait 0.1");
        PlaceEnemy(1f);
        PlaceEnemy(2f);
        Do("wait 3");
        Die();
        Assert.Equal("GameOverWithout", _scene.Screen);
        // The extra wave of the continue took the first killer, the hit's wave the other two.
        Assert.Equal("3", Text("GameOverScoreWithout"));
        Do("GameOverWithoutRestartButton");
        Assert.Equal("GameMenu", _scene.Screen);
        Die();
        Assert.Equal("GameOverContinue", _scene.Screen);

        Restart();
        Assert.Equal("3", Text("MainMenuScore"));
    }

    [Fact]
    public void GameOverAlternationRestartsWithEachRun()
    {
        StartWithoutEnemies();
        // The unit's spike stands on the player's line.
        Object.Instantiate(_scene.Tunnel.UnitPrefabs[2], new Vector2(-2f, PlayerY), Quaternion.identity);
        Do("wait 0.5");
        Assert.Equal("GameOverContinue", _scene.Screen);
        Do("GameOverContinueRestartButton", "wait 0.5");
        Die();
        Assert.Equal("GameOverContinue", _scene.Screen);
        Do("GameOverContinueToMainMenuButton", "wait 1", "StartButton");
        Die();
        Do("GameOverContinueContinueButton", "wait 1");
        Die();
        Do("GameOverWithoutToMainMenuButton", "wait 1", "StartButton");
        Die();
        Assert.Equal("GameOverContinue", _scene.Screen);
    }

    [Fact]
    public void ContinueAfterTheAdKeepsTheScoreAndAFailedAdKeepsTheScreen()
    {
        StartWithoutEnemies();
        Place("Items/ItemHealth", 0f);
        Do("wait 0.1");
        PlaceEnemy(1f);
        Do("wait 1");
        Die();

        AdsController.RewardedVideoFails = true;
        Do("GameOverContinueContinueButton");
        Assert.Equal("GameOverContinue", _scene.Screen);
        Assert.Contains("ad: rewarded video failed", _output.ToString());

        AdsController.RewardedVideoFails = false;
        float diedAt = PlayerY;
        Do("GameOverContinueContinueButton", "wait 2");
        Assert.Equal("GameMenu", _scene.Screen);
        // The kill before the death, and the killer, taken by the extra wave.
        Assert.Equal("2", Text("Score"));
        Assert.Equal("1", Text("Health"));
        Assert.True(PlayerY > diedAt + 4f);
    }

    [Fact]
    public void PauseResumeRestartAndBackToMainMenu()
    {
        Do("StartButton", "wait 0.5", "PauseButton");
        Assert.Equal("Pause", _scene.Screen);
        float pausedAt = PlayerY;
        Do("wait 1");
        Assert.Equal(pausedAt, PlayerY);

        Do("PauseContinueButton", "wait 0.5");
        Assert.Equal("GameMenu", _scene.Screen);
        Assert.True(PlayerY > pausedAt + 3f);

        Do("PauseButton", "PauseRestartButton", "wait 0.1");
        Assert.Equal("GameMenu", _scene.Screen);
        Assert.InRange(PlayerY, 0f, 1f);
        Assert.Contains("ad: interstitial shown", _output.ToString());

        Do("PauseButton", "PauseToMainMenuButton", "wait 1");
        Assert.Equal("MainMenu", _scene.Screen);
        Assert.Empty(Object.FindObjectsOfType<AngryEnemy>());
    }

    [Fact]
    public void EnemyShopSellsTheNextTypeWhichThenSpawns()
    {
        _scene.Storage.CoinNumber = 15;
        Do("ToShopEnemyFromMainMenuButton", "enemy 1");
        Assert.Equal("5", Text("Coins"));
        Assert.Contains("Effects: BuySkin", _output.ToString());
        Do("enemy 2");
        Assert.Contains("Effects: DenySkin", _output.ToString());
        Assert.Equal(5, _scene.Storage.CoinNumber);
        Assert.Equal(1, _scene.Storage.ActiveEnemyNumber);

        Do("ToMainMenuFromShopEnemyButton", "StartButton");
        // Which enemy type spawns is random, so the test restarts up to ten times until the bought
        // type appears.
        for (int i = 0; i < 10 && !Object.FindObjectsOfType<AngryEnemy>().Any(e => e.gameObject.name == "AngryEnemy1"); i++)
        {
            Do("PauseButton", "PauseRestartButton", "wait 0.1");
        }
        Assert.Contains(Object.FindObjectsOfType<AngryEnemy>(), e => e.gameObject.name == "AngryEnemy1");
        Assert.DoesNotContain(Object.FindObjectsOfType<AngryEnemy>(), e => e.gameObject.name == "AngryEnemy2");
    }

    [Fact]
    public void PlayerShopBuysRefusesAndWearsASkin()
    {
        _scene.Storage.CoinNumber = 20;
        Do("ToShopPlayerFromMainMenuButton", "skin 1", "skin 2");
        Assert.Equal("5", Text("Coins"));
        Assert.Contains("Effects: DenySkin", _output.ToString());
        Assert.Contains("Skin1 InActive 15", _scene.Describe());

        Do("skin 1");
        Assert.Contains("Skin0 InActive 0 | Skin1 Active 15 | Skin2 ForTrade 30", _scene.Describe());
        Do("ToMainMenuFromShopPlayerButton");
        Assert.Equal("MainMenu", _scene.Screen);

        Restart();
        Assert.Equal(new[] { "Skin1" }, _scene.Player.GetComponentsInChildren<Transform>().Select(t => t.gameObject.name).Where(n => n.StartsWith("Skin")));
    }

    [Fact]
    public void RealShopShowsTheCoins()
    {
        _scene.Storage.CoinNumber = 7;
        Do("ToRealShopFromMainMenuButton");
        Assert.Equal("RealShop", _scene.Screen);
        Assert.Equal("7", Text("Coins"));
    }

    [Fact]
    public void RatePromptComesOnThe22ndVisitAndAfter100OnceRated()
    {
        Do("ShowRateButton");
        Assert.Equal("Rate", _scene.Screen);
        Do("ToMainMenuFromRateButton");
        // Launch was visit 1 and the return from the prompt was visit 2. This loop brings the
        // count to 21, and the next return is visit 22.
        for (int visit = 3; visit <= 21; visit++)
        {
            Do("ToRealShopFromMainMenuButton", "ToMainMenuFromRealShopButton");
        }
        Assert.Equal("MainMenu", _scene.Screen);
        Do("ToRealShopFromMainMenuButton", "ToMainMenuFromRealShopButton");
        Assert.Equal("Rate", _scene.Screen);

        Do("RateButton");
        Assert.True(_scene.Storage.IsRated);
        Assert.Contains("open URL: https://play.google.com/store/apps/details?id=", _output.ToString());
        // Set only after rating, so the prompt comes back on the very next visit.
        _scene.Storage.RatedCount = 100;
        Do("ToMainMenuFromRateButton");
        Assert.Equal("MainMenu", _scene.Screen);
        Do("ToRealShopFromMainMenuButton", "ToMainMenuFromRealShopButton");
        Assert.Equal("Rate", _scene.Screen);
    }

    [Fact]
    public void BreakingABlockOpensTheDoor()
    {
        StartWithoutEnemies();
        Do("wait 0.1");
        Door door = Object.FindObjectsOfType<Door>().OrderBy(d => d.transform.position.y).First();
        Assert.All(door.GetComponentsInChildren<DoorBlock>(), b => Assert.Equal(door.transform.position.y, b.transform.position.y));
        Assert.All(door.GetComponentsInChildren<DoorBlock>(), b => Assert.True(b.Active));

        // The wait is the distance to the door divided by the run speed, plus 0.2 s of margin. For
        // example, a door 4 units ahead at speed 8 gives 0.7. The invariant culture keeps the
        // decimal point readable by the command parser whatever the machine's locale.
        Do("wait " + ((door.transform.position.y - PlayerY) / _scene.Player.Speed + 0.2f).ToString(System.Globalization.CultureInfo.InvariantCulture));
        Assert.All(door.GetComponentsInChildren<DoorBlock>(), b => Assert.False(b.Active));
        Assert.Single(door.GetComponentsInChildren<Animator>(), a => a.LastTrigger == "Destroy");
    }

    [Fact]
    public void DoorIsDividedIntoEvenlySpreadBlocks()
    {
        Door door = new GameObject("Door").AddComponent<Door>();
        door.BlockBrefab = _scene.Tunnel.UnitPrefabs[3].transform.GetComponentInChildren<Door>().BlockBrefab;
        door.transform.position = new Vector2(1f, 10f);
        door.Initialize(5.5f);

        float[] xs = door.GetComponentsInChildren<DoorBlock>().Select(b => b.transform.localPosition.x).ToArray();
        // A 5.5-wide door gets five blocks 1.1 apart, the first at -2.25.
        Assert.Equal(new[] { -2.25f, -1.15f, -0.05f, 1.05f, 2.15f }, xs.Select(x => (float)Math.Round(x, 2)));

        Door narrow = new GameObject("Narrow").AddComponent<Door>();
        narrow.BlockBrefab = door.BlockBrefab;
        // A 0.5-wide door has no room for a single block.
        narrow.Initialize(0.5f);
        Assert.Empty(narrow.GetComponentsInChildren<DoorBlock>());
    }

    [Fact]
    public void SpeedEasesBackToTheRunSpeedAfterTheWave()
    {
        StartWithoutEnemies();
        Place("Items/ItemHealth", 0f);
        Do("wait 0.1");
        PlaceEnemy(1f);
        Do("wait 0.1");
        // Right after the hit, the wave slows time to between 0.1 and 0.145.
        Assert.InRange(Time.timeScale, 0.1f, 0.145f);
        Do("wait 1");
        Assert.InRange(Time.timeScale, 0.15f, 0.95f);
        // A third-second hitch jumps past the end of the spread, and the wave still ends.
        Engine.Frame(1f / 3f);
        Do("wait 3");
        Assert.False(_scene.Player.GetComponentInChildren<HealthLoseBomb>().GetComponent<CircleCollider2D>().enabled);
        Assert.Equal(1.001f, Time.timeScale, 4);
    }

    [Fact]
    public void CoinsAreSavedOnceAndScoreOnlyWhenHigher()
    {
        _scene.Storage.CoinNumber = 4;
        _scene.Storage.Score = 9;
        StartWithoutEnemies();
        Place("UpgradePoint", 0f);
        Place("UpgradePoint", 0.5f);
        Do("wait 0.2");
        Die();
        Do("GameOverContinueRestartButton", "PauseButton", "PauseToMainMenuButton");

        // The two points collected add 2 to the saved 4. They are counted once, even though the
        // run ends twice: at game over and then on leaving to the menu.
        Assert.Equal(6, _scene.Storage.CoinNumber);
        // The run scored less than 9, so the best score stays.
        Assert.Equal(9, _scene.Storage.Score);
    }
}
