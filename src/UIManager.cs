using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
    public static UIManager s_instance;
    
    /// <summary>
    /// The value 5 assumes that _hearts has at least five entries.
    /// </summary>
    int _heartsVisible = 5;
    [SerializeField]
    private Image[] _hearts;

    [SerializeField]
    private GameObject _winScreen;

    void Start()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }
        else
        {
            Debug.LogWarning("UIManager already exists!");
        }

        _winScreen.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void RemoveHeart()
    {
        // The count drops before the index is used, so with 5 hearts index 4 is hidden. It stops at
        // zero, so RestoreHeart always finds a slot.
        if (_heartsVisible > 0)
        {
            _heartsVisible--;
            _hearts[_heartsVisible].enabled = false;
        }
    }

    public void RestoreHeart()
    {
        if (_heartsVisible < 5)
        {
            // Mirrors RemoveHeart by re-enabling the slot at the current count and then raising
            // the count.
            _hearts[_heartsVisible].enabled = true;
            _heartsVisible++;
        }
    }

    public void ResetHearts()
    {
        foreach (Image h in _hearts)
        {
            h.enabled = true;
        }
        _heartsVisible = 5;
    }

    public void ShowWinScreen()
    {
        GameManager.s_instance.PauseGame();
        _winScreen.SetActive(true);
    }
    
    public void ReturnToMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
