/*
 * A cat in the café keeps a satisfaction level from 0 to 100 and uses it to drive its hearts,
 * sounds and draw order. Touches raise or lower the level, and it drains over time. GameManager
 * sends clicks to TouchCat, which scores the touch point in CalculateSatisfaction and tells
 * CatAnimator and CatMeowController what to play. Update drains the level, and at 0 KillCat
 * removes the cat from GameManager's list, ending the game once only one cat is left.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cat : MonoBehaviour
{
    public enum State
    {
        LayDown,
        Sit,
        Stand,
        Walk,
    }

    public string catName;
    public State state;
    public Transform goodFeelingsPosition;
    public Transform awkwardFeelingsPosition;
    public Vector2 catSize;

    CatMeowController audioController;
    public SpriteRenderer spriteRenderer;
    public SpriteRenderer faceSpriteRenderer;
    public CatHUD hud;

    public SpriteRenderer heartRenderer;
    public GameObject grayheart;
    public GameObject breakHeart;

    public CatAnimator animator;
    public float satisfactionLevel = 0;
    public float updateInterval = 1.0f;

    public float nextUpdate = 0.0f;

    bool updateSatisfaction = true;
    float waitTime = 5;

    void Start()
    {
        audioController = GetComponent<CatMeowController>();
        // Registers with GameManager so the cat is scored and counted; KillCat removes it again.
        Singleton<GameManager>.Instance.cats.Add(this);
        nextUpdate += updateInterval;
    }

    public void TouchCat(Vector2 point)
    {
        if(!animator.quitting)
            CalculateSatisfaction(point);
        
        audioController.Meow(CatMeowController.MeowType.Angry);
    }

    public void CalculateSatisfaction(Vector2 point)
    {
        // Worked example: a touch 0.5 from the sweet spot adds 10/0.5/5 = 4, and one 2 units away
        // takes 10/2/2 = 2.5. A distance of exactly 0 gives infinity, which Update clamps to 100.
        float dist = Vector2.Distance(point, goodFeelingsPosition.position);

        if (dist < 1.0f)
        {
            satisfactionLevel += 10 / dist / 5;
            // A good touch pauses the drain; Update restarts it once waitTime has counted down
            // from 5 seconds.
            updateSatisfaction = false;
            waitTime = 5;

            animator.shouldMove = false;

            if (satisfactionLevel > 80)
            {
                animator.SetAnimation(CatAnimator.FaceState.Gasm, CatAnimator.BodyState.SitGasm);
                audioController.Meow(CatMeowController.MeowType.Gasm);
            }
            else
            {
                animator.SetAnimation(CatAnimator.FaceState.Happy, CatAnimator.BodyState.SitHappy);
                audioController.Meow(CatMeowController.MeowType.Happy);
            }
        }
        else
        {
            satisfactionLevel -= 10 / dist / 2;
            updateSatisfaction = true;
            animator.shouldMove = false;
            
            animator.SetAnimation(CatAnimator.FaceState.Angry, CatAnimator.BodyState.SitAngry);
            audioController.Meow(CatMeowController.MeowType.Angry);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // KillCat sets animator.quitting, so from then on this returns at once and KillCat runs
        // only once per cat.
        if(Singleton<GameManager>.Instance.gameOver || animator.quitting) return;

        if (satisfactionLevel <= 0)
            KillCat();

        heartRenderer.color = new Color(1, 1, 1, satisfactionLevel / 100);

        // Cats lower on screen have a more negative y and so a higher order, which draws them in
        // front; y = -2.5 gives 250, and the face sits one above the body.
        spriteRenderer.sortingOrder = Mathf.Abs(Mathf.RoundToInt(transform.position.y * 100));
        faceSpriteRenderer.sortingOrder = Mathf.Abs(Mathf.RoundToInt(transform.position.y * 100)) + 1;

        if (waitTime > 0 && !updateSatisfaction)
            waitTime -= Time.deltaTime;
        if(waitTime <= 0 && !updateSatisfaction)
        {
            updateSatisfaction = true;
            waitTime = 5;
        }

        if (updateSatisfaction)
        {
            // The drain per second is 1/speed, e.g. 0.2 with speed 5; GameManager lowers speed
            // over time, so the drain grows.
            satisfactionLevel -= Time.deltaTime / Singleton<GameManager>.Instance.speed;
        }

        satisfactionLevel = Mathf.Clamp(satisfactionLevel, 0, 100);

        // nextUpdate only advances here and is read nowhere else in this class.
        if (Time.time >= nextUpdate)
        {
            nextUpdate += updateInterval;
        }
    }

    void KillCat()
    {
        audioController.source.Stop();
        audioController.Meow(CatMeowController.MeowType.Rage, true);
        animator.RageQuit();

        grayheart.SetActive(false);
        breakHeart.SetActive(true);

        Singleton<GameManager>.Instance.cats.Remove(this);

        // Count is checked after removal, so the game ends when a single cat remains.
        if(Singleton<GameManager>.Instance.cats.Count == 1)
        {
            Singleton<GameManager>.Instance.GameOver();
        }

        // Destruction waits 10 seconds, and during that time CatAnimator keeps moving the quitting
        // cat to the left.
        Destroy(gameObject, 10);
    }
}
