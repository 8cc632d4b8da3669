using UnityEngine;

/// <summary>
/// One panel per screen. Each Show method shows its own panel and hides the others.
/// </summary>
public class UIManager : MonoBehaviour
{
    public GameObject MainMenuUI;
    public GameObject GameMenuUI;
    public GameObject PauseUI;
    public GameObject GameOverContinueUI;
    public GameObject GameOverWithoutUI;
    public GameObject ShopPlayerUI;
    public GameObject ShopEnemyUI;
    public GameObject RateUI;
    public GameObject RealShopUI;

    public void ShowMainMenuUI()
    {
        _Show(MainMenuUI);
    }

    public void ShowGameMenuUI()
    {
        _Show(GameMenuUI);
    }

    public void ShowPause()
    {
        _Show(PauseUI);
    }

    public void ShowGameOverContinue()
    {
        _Show(GameOverContinueUI);
    }

    public void ShowGameOverWithout()
    {
        _Show(GameOverWithoutUI);
    }

    public void ShowShopPlayerUI()
    {
        _Show(ShopPlayerUI);
    }

    public void ShowShopEnemyUI()
    {
        _Show(ShopEnemyUI);
    }

    public void ShowRate()
    {
        _Show(RateUI);
    }

    public void ShowRealShop()
    {
        _Show(RealShopUI);
    }

    private void _Show(GameObject shownPanel)
    {
        GameObject[] panels = { MainMenuUI, GameMenuUI, PauseUI, GameOverContinueUI, GameOverWithoutUI, ShopPlayerUI, ShopEnemyUI, RateUI, RealShopUI };
        foreach (var panel in panels)
        {
            panel.SetActive(panel == shownPanel);
        }
    }
}
