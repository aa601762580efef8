/*
 * Handles the Franky UI buttons: the lever animates its press and triggers a shock, and the other
 * button changes the style.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrankyUIController : MonoBehaviour
{

    public Animator AnimatorPalanca;

    public void btnPalanca_click()
    {
        AnimatorPalanca.SetTrigger("Pressed");
        FrankyGameController.Instance.ActivateElectroShock();
    }

    public void btnButton_click()
    {
        FrankyGameController.Instance.ChangeStyle();
    }

}
