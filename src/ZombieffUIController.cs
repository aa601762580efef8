/*
 * Handles the plate button: it marks the brain-eating round active and then starts it.
 */
using UnityEngine;

public partial class ZombieffUIController : MonoBehaviour
{
    public void Plate_Click()
    {
        EatingBrainsMinigame plate = ZombieffGameController.Instance.EatingBrainsMinigame;
        plate.IsMinigameActive = true;
        plate.InitGame();
    }
}
