/*
 * Coordinates the zombie scene through the static Instance set in Awake. It holds the top bar and
 * the brain-eating round, shows Persiana, triggers the siren, and returns to MainMenu on Escape.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public partial class ZombieffGameController : MonoBehaviour
{
    public static ZombieffGameController Instance;

    public TopBarController TopBarController;
    public EatingBrainsMinigame EatingBrainsMinigame;

    public GameObject Persiana;

    // Use this for initialization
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
}
