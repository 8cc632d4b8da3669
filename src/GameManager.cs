/*
 * Drives the game's screen flow by wiring every menu button to a state change plus a click sound.
 * Each state method tells the tunnel, speed, camera, player, UI and ads objects which mode to
 * enter. A run begins in GameStart and ends through GameOver, which alternates between a game-over
 * screen that offers a rewarded-video continue and one that does not. Leaving a run by restart or
 * menu saves score and coins before the tunnel is cleared. Returning to the main menu counts
 * visits in Storage and opens the rate prompt once the count passes a threshold.
 */
using Firebase.Analytics;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Distance from the projected player centre to its lowest point, subtracted in Update to
    /// decide when tunnel units behind the player can be removed.
    /// </summary>
    public float PlayerRadius = 4f;

    /// <summary>
    /// GameOverScore sits on the game-over screen that offers a continue, GameOverScoreWithout on
    /// the one that does not; MainMenuScore shows the stored Storage score.
    /// </summary>
    public TextMeshProUGUI MainMenuScore;
    public TextMeshProUGUI GameOverScore;
    public TextMeshProUGUI GameOverScoreWithout;

    public Button StartButton;
    public Button PauseButton;

    public Button ToMainMenuFromShopPlayerButton;
    public Button ToMainMenuFromShopEnemyButton;

    public Button ToShopPlayerFromMainMenuButton;
    public Button ToShopEnemyFromMainMenuButton;
    public Button ToMainMenuFromRateButton;
    public Button ToMainMenuFromRealShopButton;

    public Button ToRealShopFromMainMenuButton;

    public Button PauseRestartButton;
    public Button PauseContinueButton;
    public Button PauseToMainMenuButton;

    public Button GameOverWithoutRestartButton;
    public Button GameOverWithoutToMainMenuButton;
    public Button GameOverContinueRestartButton;
    public Button GameOverContinueToMainMenuButton;
    public Button GameOverContinueContinueButton;
    public Button ShowRateButton;
    public Button RateButton;

    private Player _player;
    private PlayerProjection _playerProjection;
    private Tunnel _tunnelManager;
    private GameSpeedManager _gameSpeedManager;
    private CameraManager _cameraManager;
    private UpgradeManager _upgradeManager;
    private ExperienceManager _experienceManager;

    private ProgressManager _progressManager;

    private UIManager _UIManager;
    private HealthManager _healthManager;
    private PlayerManager _playerManager;
    private Storage _storage;

    public SkinManager SkinManager;
    public EnemyManager EnemyManager;
    public RealShopManager RealShopManager;

    /// <summary>
    /// Gets a Show trigger at the start of a restart or a return to the menu, and a Hide trigger
    /// 0.5 s later through _HideWhiteScreen.
    /// </summary>
    public Animator _whiteScreenAnim;

    /// <summary>
    /// Number of main-menu visits that must be exceeded before the rate prompt reopens: 20 while
    /// the game has not been rated, 100 after RateGame has been pressed.
    /// </summary>
    private int _showRateModalDelayUnrated = 20;
    private int _showRateModalDelayRated = 100;

    /// <summary>
    /// Gathers scene references before any Start runs; a Player must be in the scene, since its
    /// PlayerManager and UpgradeManager are read from the same object.
    /// </summary>
    private void Awake()
    {
        _storage = GetComponent<Storage>();

        _player = FindObjectOfType<Player>();
        _playerManager = _player.GetComponent<PlayerManager>();

        _playerProjection = FindObjectOfType<PlayerProjection>();
        _tunnelManager = FindObjectOfType<Tunnel>();
        _gameSpeedManager = GetComponent<GameSpeedManager>();
        _experienceManager = FindObjectOfType<ExperienceManager>();
        _progressManager = FindObjectOfType<ProgressManager>();

        // Each button gets its state action first and its click sound second.
        StartButton.onClick.AddListener(GameStart);
        StartButton.onClick.AddListener(_PlayStartGameClickSound);

        // Pause button
        PauseButton.onClick.AddListener(GamePause);
        PauseButton.onClick.AddListener(_PlayPauseClickSound);

        // Back to Main menu from Pause button
        PauseToMainMenuButton.onClick.AddListener(BackToMainMenuFromPause);
        PauseToMainMenuButton.onClick.AddListener(_PlayButtonClickSound);

        // Restart GameButton
        PauseRestartButton.onClick.AddListener(GameRestart);
        PauseRestartButton.onClick.AddListener(_PlayButtonClickSound);

        // Continue Button
        PauseContinueButton.onClick.AddListener(GameContinue);
        PauseContinueButton.onClick.AddListener(_PlayButtonClickSound);

        // Restart from GameOver menu
        GameOverContinueRestartButton.onClick.AddListener(GameRestart);
        GameOverContinueRestartButton.onClick.AddListener(_PlayButtonClickSound);

        // Both game-over screens reuse BackToMainMenuFromPause and GameRestart, so leaving a run
        // saves score and coins the same way whichever screen it is left from.
        GameOverContinueToMainMenuButton.onClick.AddListener(BackToMainMenuFromPause);
        GameOverContinueToMainMenuButton.onClick.AddListener(_PlayButtonClickSound);

        GameOverContinueContinueButton.onClick.AddListener(GameContinueAfterGameOver);
        GameOverContinueContinueButton.onClick.AddListener(_PlayButtonClickSound);

        GameOverWithoutRestartButton.onClick.AddListener(GameRestart);
        GameOverWithoutRestartButton.onClick.AddListener(_PlayButtonClickSound);

        GameOverWithoutToMainMenuButton.onClick.AddListener(BackToMainMenuFromPause);
        GameOverWithoutToMainMenuButton.onClick.AddListener(_PlayButtonClickSound);

        ToMainMenuFromShopPlayerButton.onClick.AddListener(MainMenu);
        ToMainMenuFromShopPlayerButton.onClick.AddListener(_PlayButtonClickSound);

        ToMainMenuFromShopEnemyButton.onClick.AddListener(MainMenu);
        ToMainMenuFromShopEnemyButton.onClick.AddListener(_PlayButtonClickSound);

        ToShopPlayerFromMainMenuButton.onClick.AddListener(ShopPlayer);
        ToShopPlayerFromMainMenuButton.onClick.AddListener(_PlayButtonClickSound);

        ToShopEnemyFromMainMenuButton.onClick.AddListener(ShopEnemy);
        ToShopEnemyFromMainMenuButton.onClick.AddListener(_PlayButtonClickSound);

        ShowRateButton.onClick.AddListener(ShowRateGame);
        ShowRateButton.onClick.AddListener(_PlayButtonClickSound);

        RateButton.onClick.AddListener(RateGame);
        RateButton.onClick.AddListener(_PlayButtonClickSound);

        ToMainMenuFromRateButton.onClick.AddListener(MainMenu);
        ToMainMenuFromRateButton.onClick.AddListener(_PlayButtonClickSound);

        ToMainMenuFromRealShopButton.onClick.AddListener(MainMenu);
        ToMainMenuFromRealShopButton.onClick.AddListener(_PlayButtonClickSound);

        ToRealShopFromMainMenuButton.onClick.AddListener(RealShop);
        ToRealShopFromMainMenuButton.onClick.AddListener(_PlayButtonClickSound);

        _UIManager = FindObjectOfType<UIManager>();
        _cameraManager = FindObjectOfType<CameraManager>();
        _upgradeManager = _player.GetComponent<UpgradeManager>();

        _healthManager = FindObjectOfType<HealthManager>();
    }

    /// <summary>
    /// Runs after every Awake, so all references are set; it ends in MainMenu, so the first screen
    /// is the main menu and the first visit already counts toward the rate prompt.
    /// </summary>
    private void Start()
    {
        _cameraManager.SetCameraMainMenu();
        _playerManager.Initialize();
        AudioManager.AudioManager.m_instance.PlayMusic("MainMenu");
        AdsController.Load();
        MainMenu();
    }

    /// <summary>
    /// Trims the tunnel behind the player. Example: projected y 10 with radius 4 gives a bottom of
    /// 6, so with the first tunnel point at y 5 one unit is destroyed this frame; at most one unit
    /// goes per frame.
    /// </summary>
    private void Update()
    {
        float playerBottomY = _playerProjection.PlayerProjectPositionInTunnel.y - PlayerRadius;
        if (playerBottomY > _tunnelManager.FirstTunnelPoint.y)
        {
            _tunnelManager.DestroyLastUnit();
        }

    }


    /// <summary>
    /// Prepares a fresh run: tunnel, progress and experience are reset before the speed goes to 1,
    /// and the player is launched along the tunnel's up direction.
    /// </summary>
    private void GameStart()
    {
        _tunnelManager.AwakeTunnel();
        _progressManager.Initialize();
        _experienceManager.Initialize();
        _gameSpeedManager.SetGameSpeed();
        _UIManager.ShowGameMenuUI();

        _player.BeginInGame(_tunnelManager.transform.up, Vector2.zero, Vector2.zero);
        _cameraManager.SetCameraGame();
        AdsController.Instance.ShowBanner();

        // The level-start event is logged only when the ads controller holds a Firebase instance;
        // the date is the current UTC time in the sortable "s" pattern, yyyy-MM-ddTHH:mm:ss.
        if(AdsController.FirebaseInstanse != null)
        {
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelStart,
            FirebaseAnalytics.ParameterStartDate, DateTime.UtcNow.ToString("s"));
        }
    }

    // Back to Main menu from Game menu
    private void MainMenu()
    {
        // Counts main-menu visits in Storage.RatedCount: when the count exceeds the delay it is
        // reset and the rate prompt opens, otherwise it grows by one. Example: unrated and
        // starting at 0, visits 1 to 21 raise it to 21, and visit 22 sees 21 > 20, shows the
        // prompt and resets it.
        Debug.Log(_storage.RatedCount);
        _UIManager.ShowMainMenuUI();
        int delay = 0;
        if (!_storage.IsRated)
        {
            delay = _showRateModalDelayUnrated;
        } else
        {
            delay = _showRateModalDelayRated;

        }
        if (_storage.RatedCount > delay)
        {
            _storage.RatedCount = 0;
            ShowRateGame();
        }
        else
        {
            _storage.RatedCount = _storage.RatedCount+1;
        }

        // Clearing the flag means the next run's first GameOver offers the continue screen again.
        _isGameOverContinue = false;
        MainMenuScore.text = _storage.Score.ToString();
        // Puts the world into the slower main-menu mode with the player idling along the tunnel's
        // up direction, and removes the banner shown during play.
        _tunnelManager.InMainMenu();
        _gameSpeedManager.SetMainMenuSpeed();
        _player.BeginInMainMenu(_tunnelManager.transform.up, Vector2.zero, Vector2.zero);
        AdsController.Instance.DestroyBanner();
    }

    /// <summary>
    /// Each shop opens its panel and then initializes its manager, so Initialize runs on every
    /// visit.
    /// </summary>
    private void ShopPlayer()
    {
        _UIManager.ShowShopPlayerUI();
        SkinManager.Initialize();
    }

    private void ShopEnemy()
    {
        _UIManager.ShowShopEnemyUI();
        EnemyManager.Initialize();
    }

    /// <summary>
    /// Pausing sets the time scale to 0 and flags the speed manager so FixedUpdate does not restore
    /// it; GameContinue undoes both.
    /// </summary>
    private void GamePause()
    {
        _UIManager.ShowPause();
        _gameSpeedManager.PauseGame();
    }

    /// <summary>
    /// Restarts from pause or from either game-over screen. Score and coins are saved before the
    /// tunnel is cleared, then GameStart builds a new run. GameContinue follows because a restart
    /// from pause would otherwise leave the speed manager's paused flag set; it also brings back
    /// the game UI.
    /// </summary>
    private void GameRestart()
    {
        _isGameOverContinue = false;

        _experienceManager.SaveScore();
        _upgradeManager.SaveCoins();

        _tunnelManager.ClearTunnel();
        GameStart();
        GameContinue();

        _whiteScreenAnim.SetTrigger("Show");
        Invoke("_HideWhiteScreen", 0.5f);

        AdsController.Instance.ShowInterstitial();
    }

    private void GameContinue()
    {
        _gameSpeedManager.ContinueGame();
        _UIManager.ShowGameMenuUI();
    }

    /// <summary>
    /// Used by the pause screen and both game-over screens. After saving and clearing the tunnel,
    /// the camera switches at once while MainMenu waits 0.5 s behind the white screen. ContinueGame
    /// lifts a pause so the time scale is not 0, since Invoke delays run on scaled time and would
    /// not fire otherwise.
    /// </summary>
    private void BackToMainMenuFromPause()
    {
        _PlayButtonClickSound();
        _experienceManager.SaveScore();
        _upgradeManager.SaveCoins();

        _tunnelManager.ClearTunnel();



        _cameraManager.SetCameraMainMenu();
        Invoke("MainMenu", 0.5f);
        _gameSpeedManager.ContinueGame();

        _whiteScreenAnim.SetTrigger("Show");
        Invoke("_HideWhiteScreen", 0.5f);
    }

    private void _HideWhiteScreen()
    {
        _whiteScreenAnim.SetTrigger("Hide");
    }

    /// <summary>
    /// Set when the continue-offering game-over screen has been shown in the current run.
    /// </summary>
    private bool _isGameOverContinue;

    /// <summary>
    /// Alternates between the two game-over screens. Example: the first death shows
    /// GameOverContinue and sets the flag; if the player continues and dies again, the flag is
    /// still set, so GameOverWithout is shown and the flag is cleared.
    /// </summary>
    public void GameOver()
    {
        if (!_isGameOverContinue)
        {
            GameOverContinue();
            _isGameOverContinue = true;
        }
        else
        {
            GameOverWithout();
            _isGameOverContinue = false;
        }
    }

    /// <summary>
    /// Both game-over screens save score and coins at once and show the run's score from the
    /// experience manager; they differ only in label and panel.
    /// </summary>
    public void GameOverWithout()
    {
        AudioManager.AudioManager.m_instance.PlaySFX("GameOver");
        _experienceManager.SaveScore();
        _upgradeManager.SaveCoins();
        GameOverScoreWithout.text = _experienceManager.Score.ToString();
        _UIManager.ShowGameOverWithout();
    }

    public void GameOverContinue()
    {
        AudioManager.AudioManager.m_instance.PlaySFX("GameOver");
        _experienceManager.SaveScore();
        _upgradeManager.SaveCoins();
        GameOverScore.text = _experienceManager.Score.ToString();
        _UIManager.ShowGameOverContinue();
    }


    /// <summary>
    /// Plays a rewarded video whose first callback resumes the run: it clears enemies, restores the
    /// game UI, re-initializes experience with the current score so it carries over, and lets the
    /// player go on.
    /// </summary>
    public void GameContinueAfterGameOver()
    {
        AdsController.Instance.ShowRewardedVideo(() =>
        {
            _tunnelManager.ClearEnemies();
            _UIManager.ShowGameMenuUI();
            _experienceManager.Initialize(_experienceManager.Score);
            _player.GameOverAfterContinue();
        },
        () =>
        {
            
        });
    }
    
    public void ShowRateGame()
    {
        Debug.Log("Show rate");
        _UIManager.ShowRate();
    }
    /// <summary>
    /// Marking the game as rated lengthens the interval before the next rate prompt from 20 to 100
    /// main-menu visits; the store page then opens.
    /// </summary>
    public void RateGame()
    {
        _storage.IsRated = true;
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.CaldaDex.LastNinja");

    }

    public void RealShop()
    {
        _UIManager.ShowRealShop();
        RealShopManager.Initialize();
    }

    //Sounds

    private void _PlayButtonClickSound()
    {
        // Click sounds are played by name through the shared AudioManager instance.
        AudioManager.AudioManager.m_instance.PlaySFX("ButtonClick");
    }
    private void _PlayPauseClickSound()
    {
        AudioManager.AudioManager.m_instance.PlaySFX("Pause");
    }
    
    private void _PlayStartGameClickSound()
    {
        AudioManager.AudioManager.m_instance.PlaySFX("StartGameClick");
    }
}
