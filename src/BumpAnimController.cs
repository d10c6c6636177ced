/*
 * Plays a one-shot bump sprite animation on demand and keeps the object hidden otherwise; when a
 * playback finishes it hides again and, while the armor tutorial flag is unset, asks the game
 * controller to start that tutorial.
 */
using UnityEngine;

public class BumpAnimController : MonoBehaviour
{

    private GameController gameController;
    private tk2dSpriteAnimator spriteAnimator;

    private void Awake()
    {
        gameController = GameObject.Find(GameParams.GAME_CONTROLLER_NAME).GetComponent<GameController>();
        spriteAnimator = GetComponent<tk2dSpriteAnimator>();
        spriteAnimator.AnimationCompleted = AnimComplete;
    }

    private void Start()
    {
        // Start runs after Awake, so the completion callback is already wired when the object is
        // hidden here.
        this.gameObject.SetActive(false);
    }

    public void Play()
    {
        // The object is activated before playing, since the animator belongs to this same object.
        this.gameObject.SetActive(true);
        spriteAnimator.Play();
    }

    private void AnimComplete(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clipId)
    {
        this.gameObject.SetActive(false);
        if (!PlayerFlowManager.ARMOR_TUTORIAL_DONE)
        {
            gameController.TriggerArmorTutorial();
        }
    }



}
