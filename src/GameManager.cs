using UnityEngine;

/// <summary>
/// Scene-wide singleton holding the player's camera and body, and whether the game is paused.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager s_instance;

    [SerializeField] private Camera _camera;
    public Rigidbody characterRigidbody;

    private bool _paused;

    public Camera Camera
    {
        get { return _camera; }
    }

    public bool Paused
    {
        get { return _paused; }
    }

    void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }
        else
        {
            Debug.LogWarning("GameManager already exists!");
        }
    }

    public void PauseGame()
    {
        _paused = true;
    }
}
