/*
 * Owns Time.timeScale: _gameSpeed is the target scale, reapplied on every physics step unless
 * paused, and a damage effect drops the scale to 0.1 and then eases it back.
 */
using UnityEngine;

public class GameSpeedManager : MonoBehaviour
{
    // Game speed in the main menu
    public float MainMenuGameSpeed = 0.9f;

    private bool _isTakenDamage;
    public float TakeDamageDuration = 0.05f;
    private float _takeDamageSpeed;
    public float SpeedIncreasePerScorePoint = 0.001f;
    private float _gameSpeed;


    private void FixedUpdate()
    {
        if (_isTakenDamage)
        {
            // Each step moves the scale a fraction TakeDamageDuration toward the target and snaps
            // to it once within 0.05. Example with target 1 and 0.05: 0.1 becomes 0.145, then
            // about 0.188.
            Time.timeScale = Mathf.Lerp(Time.timeScale, _gameSpeed, TakeDamageDuration);
            if (Mathf.Abs(Time.timeScale - _gameSpeed) <= 0.05f)
            {
                _isTakenDamage = false;
                Time.timeScale = _gameSpeed;
            }
        }
        else
        {
            if (!isPaused) {
                Time.timeScale = _gameSpeed;
            }
        }
    }

    /// <summary>
    /// Set gameSpeed in Main Menu
    /// </summary>
    public void SetMainMenuSpeed()
    {
        Time.timeScale = MainMenuGameSpeed;
        _gameSpeed = MainMenuGameSpeed;
    }

    /// <summary>
    /// Set normal gameSpeed
    /// </summary>
    public void SetGameSpeed()
    {
        Time.timeScale = 1f;
        _gameSpeed = 1f;
    }

    private bool isPaused = false;
    public void PauseGame()
    {
        Time.timeScale = 0f;
        isPaused = true;
    }

    public void ContinueGame()
    {
        Time.timeScale = _gameSpeed;
        isPaused = false;
    }

    public void ActivateRage()
    {
        _isTakenDamage = true;
        Time.timeScale = 0.1f;
    }

    /// <summary>
    /// Raises the target by 0.001 per call by default, so 100 calls lift normal speed from 1 to
    /// 1.1; the change applies on the next physics step.
    /// </summary>
    public void IncreaseSpeedPerScore()
    {
        _gameSpeed += SpeedIncreasePerScorePoint;
    }
}
