using UnityEngine;

public class ZombieffUIController : MonoBehaviour
{
    /// <summary>
    /// Every click restarts the game, even one already running.
    /// </summary>
    public void Plate_Click()
    {
        ZombieffGameController.Instance.EatingBrainsMinigameController.InitGame();
    }
}
