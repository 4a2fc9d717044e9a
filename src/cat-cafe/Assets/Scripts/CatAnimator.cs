/*
 * Moves a cat around a fixed floor rectangle and plays its face and body animations. Every
 * updateInterval seconds, Update picks a random target and switches to running. The cat walks
 * toward the target with MoveTowards and stops on arrival, while Cat can halt it through
 * shouldMove and sit it down through SetAnimation. RageQuit sets quitting, after which Update only
 * slides the cat left each frame, even after game over.
 */
using UnityEngine;

using UnityEngine.UI;

public class CatAnimator : MonoBehaviour
{
    public enum BodyState
    {
        Run,
        SitAngry,
        SitHappy,
        SitGasm,
    }

    public enum FaceState
    {
        Normal,
        Angry,
        Happy,
        Gasm,
    }

    /// <summary>
    /// targetPos starts at the origin, but nextUpdate starts at 0, so the timer in the first Update
    /// replaces it with a random target.
    /// </summary>
    Vector3 targetPos;
    public PolygonCollider2D runCollider;
    public PolygonCollider2D sitCollider;

    public Animator faceAnimator;
    public Animator bodyAnimator;

    public Vector3 moveDirection = Vector3.zero;
    public float speed = 0.6f;

    public float updateInterval = 1.0f;

    public float nextUpdate = 0.0f;

    public bool shouldMove = true;
    public bool quitting = false;

    private void Update()
    {
        if (quitting)
        {
            transform.Translate(Vector3.left * Time.deltaTime * speed * 3);
        }

        if (Singleton<GameManager>.Instance.gameOver || quitting) return;

        if (shouldMove)
            transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * speed);

        Vector3 clampedPosition = transform.position;

        // These bounds match the spawn area in GameManager and the range NewTarget picks from.
        clampedPosition.x = Mathf.Clamp(clampedPosition.x, -5.7f, 5.7f);
        clampedPosition.y = Mathf.Clamp(clampedPosition.y, -4.21f, -1.03f);

        // On arrival the cat stands still until the timer picks the next target.
        if (transform.position == targetPos)
        {
            shouldMove = false;
            transform.position = clampedPosition;
        }

        // If movement left the area, the cat is snapped back and given a new target, and the timer
        // is pushed one interval later.
        if (clampedPosition != transform.position && shouldMove)
        {
            transform.position = clampedPosition;
            nextUpdate += updateInterval;
            NewTarget();
        }

        // Firing also ends any sitting pose set by Cat, since it restores shouldMove and the Run
        // animation.
        if (Time.time >= nextUpdate)
        {
            shouldMove = true;
            nextUpdate += updateInterval;
            NewTarget();
            SetAnimation(FaceState.Normal, BodyState.Run);
        }
    }

    private void NewTarget()
    {
        targetPos = new Vector3(Random.Range(-5.7f, 5.7f), Random.Range(-1.03f, -4.21f), 0.0f);
        // Flips the sprite horizontally when the target lies to the right; otherwise it uses
        // normal scale.
        if (transform.position.x < targetPos.x)
            transform.localScale = new Vector3(-1, 1, 1);
        else
            transform.localScale = Vector3.one;
    }

    // Use this for initialization
    void Start()
    {
        SetAnimation(FaceState.Normal, BodyState.Run);
    }

    public void SetAnimation(FaceState faceState, BodyState bodyState)
    {
        // The face state is only used while running; each sitting body state plays its own
        // matching face clip instead.
        if(bodyState == BodyState.Run)
        {
            switch (faceState)
            {
                case FaceState.Normal:
                    faceAnimator.Play("Normal");
                    break;
                case FaceState.Angry:
                    faceAnimator.Play("Angry");
                    break;
                case FaceState.Happy:
                    faceAnimator.Play("Happy");
                    break;
                case FaceState.Gasm:
                    faceAnimator.Play("Gasm");
                    break;
            }
        }

        switch (bodyState)
        {
            case BodyState.Run:
                bodyAnimator.Play("Run");
                // Running and sitting use different colliders, so the clickable shape that
                // GameManager's raycast hits follows the current pose.
                runCollider.enabled = true;
                sitCollider.enabled = false;
                break;
            case BodyState.SitAngry:
                bodyAnimator.Play("SitAngry");
                faceAnimator.Play("SitAngry");
                runCollider.enabled = false;
                sitCollider.enabled = true;
                break;
            case BodyState.SitHappy:
                bodyAnimator.Play("SitHappy");
                faceAnimator.Play("SitHappy");
                runCollider.enabled = false;
                sitCollider.enabled = true;
                break;
            case BodyState.SitGasm:
                bodyAnimator.Play("SitGasm");
                faceAnimator.Play("SitGasm");
                runCollider.enabled = false;
                sitCollider.enabled = true;
                break;
        }
    }

    public void RageQuit()
    {
        // Normal scale faces left, the direction of the walk-off in Update.
        transform.localScale = Vector3.one;
        quitting = true;
        SetAnimation(FaceState.Angry, BodyState.Run);
    }
}
