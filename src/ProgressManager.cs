using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The run's progress bar: empty at Initialize, one step fuller at each kill.
/// </summary>
public class ProgressManager : MonoBehaviour
{
    public Image ProgressBar;
    public float ProgressStep = 0.05f;

    public void Initialize()
    {
        ProgressBar.fillAmount = 0f;
    }

    public void IncreaseProgressValue()
    {
        ProgressBar.fillAmount += ProgressStep;
    }
}
