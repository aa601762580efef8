using UnityEngine;

/// <summary>
/// Mouth trigger. Any collider entering opens the mouth, and leaving closes it and counts a brain.
/// It feeds the plate game while that runs, and the brain drag game otherwise.
/// </summary>
public class BrainReciever : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (ZombieffGameController.Instance.EatingBrainsMinigame.IsMinigameActive)
            ZombieffGameController.Instance.EatingBrainsMinigame.OpenMouth();
        else
            ZombieffGameController.Instance.EatingBrainsMinigameController.OpenMouth();
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (ZombieffGameController.Instance.EatingBrainsMinigame.IsMinigameActive)
            ZombieffGameController.Instance.EatingBrainsMinigame.CloseMouth();
        else
            ZombieffGameController.Instance.EatingBrainsMinigameController.CloseMouth();
    }
}
