/*
 * Runs a round: spawns a copy of each listed cat with its HUD and adds to the score every frame
 * from each cat's satisfaction. It also slowly lowers speed so cats drain faster, and passes mouse
 * clicks to the cat under the pointer. Cats register in cats themselves, and GameOver stops all of
 * this and shows the end screen.
 */
using System.Collections.Generic;

using UnityEngine;

public class GameManager : Singleton<GameManager>
{
    public Cat[] spawnCats;
    public GameObject hudBase;
    public GameObject catBase;
    public CatHUD catHudPrefab;
    public Cat catPrefab;

    public List<Cat> cats = new List<Cat>();

    public bool gameOver;

    public float score = 0;
    public int multiplier = 1;
    public float speed = 5;
    public float updateInterval = 5;

    private float nextUpdate = 0.0f;

    // Use this for initialization
    void Start()
    {
        nextUpdate += updateInterval;

        foreach (Cat c in spawnCats)
        {
            GiveBirthToCat(c);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Singleton<GameManager>.Instance.gameOver) return;

        CalculateScore();

        // speed falls by 1 every 600 seconds, e.g. from 5 to 4 after ten minutes.
        speed -= Time.deltaTime / 600;

        if (Time.time >= nextUpdate)
        {
            nextUpdate += updateInterval;
        }
        Singleton<UIController>.Instance.UpdateScore(score);

        if (Input.GetMouseButtonDown(0))
        {
            TouchCatAtPosition(Input.mousePosition);
        }
    }

    public void TouchCatAtPosition(Vector2 position)
    {
        // A zero-direction raycast returns the collider under the clicked world point; the Cat
        // component must sit on the same object as that collider.
        RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(position), Vector2.zero);
        Cat c;

        if (hit.collider == null) return;

        if (c = hit.collider.gameObject.GetComponent<Cat>())
        {
            c.TouchCat(hit.point);
        }
    }

    void CalculateScore()
    {
        foreach (Cat c in cats)
        {
            float add = 0.0f;

            // Per cat and per frame, score moves by add/10: 0.5 × multiplier at 100, 0.3 ×
            // multiplier from 75, 0.1 × multiplier from 50, and -0.1 from 25. At 0 it moves by
            // -0.3, and between 0 and 25 it does not change.
            if (c.satisfactionLevel == 100)
                add = 5 * multiplier;
            else if (c.satisfactionLevel >= 75)
                add = 3 * multiplier;
            else if (c.satisfactionLevel >= 50)
                add = 1 * multiplier;
            else if (c.satisfactionLevel >= 25)
                add = -1;
            else if (c.satisfactionLevel <= 0)
                add = -3;

            score += add / 10;

            // The score never drops below 0.
            score = Mathf.Clamp(score, 0, float.PositiveInfinity);
        }
    }

    public void GiveBirthToCat(Cat c)
    {
        Cat cat = Instantiate(c, catBase.transform, true);
        // The spawn position uses the same rectangle that CatAnimator keeps cats inside.
        cat.transform.position = new Vector3(Random.Range(-5.7f, 5.7f), Random.Range(-1.03f, -4.21f), 0.0f);

        CatHUD hud = Instantiate(catHudPrefab, hudBase.transform, false);
        // The HUD and the cat are linked both ways before either one's Start runs.
        hud.cat = cat;
        cat.hud = hud;
    }

    public void GameOver()
    {
        gameOver = true;
        Singleton<UIController>.Instance.GameOver();
    }
}
