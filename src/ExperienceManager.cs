/*
 * Tracks the current run's score on a label. Each enemy point also speeds up the game and advances
 * progress. The best score is read from Storage and written back only when beaten.
 */
using UnityEngine;
using TMPro;

public class ExperienceManager : MonoBehaviour
{
    public TextMeshProUGUI TextField;
    public int Score { get; private set; }
    public int BestScore { get; private set; }

    private Animator _animator;
    private ProgressManager _progressManager;
    private GameSpeedManager _gameSpeedManager;
    private Storage _storage;

    private void Awake()
    {
        _animator = TextField.GetComponent<Animator>();
        _progressManager = FindObjectOfType<ProgressManager>();
        // Storage comes from this same GameObject, not from a scene-wide search.
        _storage = GetComponent<Storage>();
        _gameSpeedManager = FindObjectOfType<GameSpeedManager>();
    }

    void Start()
    {
        BestScore = _storage.Score;
    }

    public void Initialize()
    {
        Score = 0;
        BestScore = _storage.Score;
        UpdateTextField();
    }

    /// <summary>
    /// Resumes from a given score instead of zero.
    /// </summary>
    public void Initialize(int score)
    {
        BestScore = _storage.Score;
        Score = score;
        UpdateTextField();
    }

    /// <summary>
    /// Each point raises game speed and progress, then refreshes the label.
    /// </summary>
    public void IncreaseExpPerEnemy()
    {
        Score++;
        _gameSpeedManager.IncreaseSpeedPerScore();
        _progressManager.IncreaseProgressValue();
        UpdateTextField();
    }

    /// <summary>
    /// The "Take" animation also plays when Initialize refreshes the label.
    /// </summary>
    public void UpdateTextField()
    {
        TextField.text = Score.ToString();
        _animator.SetTrigger("Take");
    }

    /// <summary>
    /// Writes to Storage only. BestScore itself keeps its old value until the next Initialize
    /// reloads it.
    /// </summary>
    public void SaveScore()
    {
        if (Score > BestScore)
        {
            Debug.Log("New Score!");
            _storage.Score = Score;
        }      
    }
}
