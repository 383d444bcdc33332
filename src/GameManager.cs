using UnityEngine;

/// <summary>
/// Ends the game once, saying whether it was won or lost, and quits.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    private bool _ended = false;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void EndGame(bool won)
    {
        if (_ended)
        {
            return;
        }

        _ended = true;
        Debug.Log(won ? "Game over: you won." : "Game over: you lost.");
        Application.Quit();
    }
}
