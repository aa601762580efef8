using UnityEngine;

/// <summary>
/// Mouth trigger. Any collider entering opens the mouth, and leaving closes it and counts a brain.
/// </summary>
public class BrainReciever : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        ZombieffGameController.Instance.EatingBrainsMinigameController.OpenMouth();
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        ZombieffGameController.Instance.EatingBrainsMinigameController.CloseMouth();
    }
}
