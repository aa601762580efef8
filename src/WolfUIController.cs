/*
 * Routes wolf UI events: the jar starts fleas, the button starts brushing, and brush drags go to
 * the brush round.
 */
using UnityEngine;

public class WolfUIController : MonoBehaviour
{

    public void Jar_Click()
    {
        WolfMinigameController.Instance.ActivateFleas();
    }

    public void Button_Click()
    {
        WolfMinigameController.Instance.ActivateBrush();
    }

    public void Brush_Dragged()
    {
        WolfMinigameController.Instance.BrushMinigame.BrushDragged();
    }

}
