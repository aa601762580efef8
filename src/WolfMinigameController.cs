/*
 * Coordinates the wolf scene through the static Instance. Awake shows Persiana and triggers the
 * siren. ActivateFleas and ActivateBrush start a round only when neither round is active, setting
 * the flags before InitGame. Escape loads MainMenu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WolfMinigameController : MonoBehaviour
{
    public static WolfMinigameController Instance;

    public TopBarController TopBarController;

    public GameObject Persiana;
    public FleasMinigame FleasMinigame;
    public BrushMinigame BrushMinigame;

    void Awake()

    {
        Instance = this;

        Persiana.SetActive(true);

        TopBarController.AnimateSiren();

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("MainMenu");
        }
    }

    public void ActivateFleas()
    {
        // Each round clears its own flag in EndGame, and that is what allows the next round to
        // start.
        if (FleasMinigame.IsMinigameActive || BrushMinigame.IsMinigameActive)
            return;

        FleasMinigame.IsMinigameActive = true;
        // Setting the brush flag false also runs its reset, which hides the brush.
        BrushMinigame.IsMinigameActive = false;

        FleasMinigame.InitGame();
    }

    public void ActivateBrush()
    {
        if (BrushMinigame.IsMinigameActive || FleasMinigame.IsMinigameActive)
            return;

        FleasMinigame.IsMinigameActive = false;
        BrushMinigame.IsMinigameActive = true;

        BrushMinigame.InitGame();
    }
}
