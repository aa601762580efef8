/*
 * Arbitrates between the two minigames on the shared zombie. A brain drag starts the eating game
 * only while the acid game is off. The wheel starts the acid game only when the acid game isn't
 * running and the eating game isn't locked in its final burp.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;

public partial class ZombieffGameController : MonoBehaviour
{
    public MinigameAcidController AcidMinigameController;
    public MinigameEatingBrainsController EatingBrainsMinigameController;
    public SkeletonAnimation Skeleton;
    public AudioSource audioSource;


    // Use this for initialization
    void Start()
    {
        Skeleton.AnimationState.SetAnimation(0, AnimationsNames.ZombieIdle, true);
        TopBarController.AnimateSiren();
    }

    public void BrainBeginDrag()
    {
        if (!AcidMinigameController.IsMinigameActive)
        {

            if (!EatingBrainsMinigameController.IsMinigameActive)
            {
                // Restores the normal skin and resets the bar before the eating game becomes
                // active.
                AcidMinigameController.BackZombieToNormal();
                TopBarController.ResetBar();
                EatingBrainsMinigameController.IsMinigameActive = true;
            }
            EatingBrainsMinigameController.BrainDragged();
        }

    }

    public void WheelActivated()
    {
        if (!AcidMinigameController.IsMinigameActive && !EatingBrainsMinigameController.LockTransition)
        {
            // Runs the setter's reset: state back to Idle, count to 0, and the dragged brain
            // hidden.
            EatingBrainsMinigameController.IsMinigameActive = false;
            TopBarController.FillBarComplete();
            TopBarController.AnimateSiren();
            AcidMinigameController.ActivateMinigame();

        }
    }
}
