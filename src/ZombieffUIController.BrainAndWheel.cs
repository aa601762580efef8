/*
 * Forwards UI events for the brain and the wheel to ZombieffGameController.Instance. Brain_Dragged
 * goes straight to the eating controller, whose BrainDragged does its own active and Burp check.
 */
using UnityEngine;

public partial class ZombieffUIController : MonoBehaviour
{
    public Animator AnimatorWheel;

    public void Brain_BeginDrag()
    {
        ZombieffGameController.Instance.BrainBeginDrag();
    }

    public void btnWheel_click()
    {
        AnimatorWheel.SetTrigger("Activate");
        ZombieffGameController.Instance.WheelActivated();
    }

    public void Brain_Dragged()
    {
        ZombieffGameController.Instance.EatingBrainsMinigameController.BrainDragged();
    }
}
