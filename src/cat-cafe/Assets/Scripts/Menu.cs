/*
 * Handles the main menu buttons: a purr when the cat is clicked, loading scene 1 to play, and
 * showing or hiding the credits while switching the music clip to match.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    public GameObject credits;
    public AudioSource s, music;
    public AudioClip purr, menuMusic,creditsMusic;

    public void CatClick()
    {
        s.PlayOneShot(purr);
    }

    public void Play()
    {
        Application.LoadLevel(1);
    }

    public void Credits()
    {
        credits.SetActive(true);
        music.clip = creditsMusic;
        music.Play();
    }
    public void HideCredits()
    {
        credits.SetActive(false);
        music.clip = menuMusic;
        music.Play();
    }
}
