/*
 * Tells the wolf brush round when any collider enters or leaves this trigger, meaning the brush is
 * in or out of the mouth.
 */
using UnityEngine;

public class BrushReciever : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        WolfMinigameController.Instance.BrushMinigame.BrushMouthEnter();
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        WolfMinigameController.Instance.BrushMinigame.BrushMouthExit();
    }
}
