/*
 * Draws the score and end screen for GameManager; Restart reloads scene 1 and Menu loads scene 0.
 */
using UnityEngine;

using UnityEngine.UI;

public class UIController : Singleton<UIController>
{
    public Text scoreObject;
    public GameObject gameOverObject;

    public void UpdateScore(float score)
    {
        // N0 shows the score rounded to a whole number with group separators.
        scoreObject.text = score.ToString("N0");
    }

    public void GameOver()
    {
        gameOverObject.SetActive(true);
    }

    public void Restart()
    {
        Application.LoadLevel(1);
    }

    public void Menu()
    {
        Application.LoadLevel(0);
    }
}
