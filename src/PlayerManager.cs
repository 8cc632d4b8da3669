using UnityEngine;

/// <summary>
/// Shows the worn skin: of the player's skin objects, only that one is active.
/// </summary>
public class PlayerManager : MonoBehaviour
{
    public GameObject[] Skins;

    private Storage _storage;

    private void Awake()
    {
        _storage = FindObjectOfType<Storage>();
    }

    public void Initialize()
    {
        for (int i = 0; i < Skins.Length; i++)
        {
            Skins[i].SetActive(i == _storage.CurrentSkin);
        }
    }
}
