using UnityEngine;
using Spine.Unity;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Arbitrates between the two minigames so only one runs at a time.
/// </summary>
public class ZombieffGameController : MonoBehaviour
{

    public static ZombieffGameController Instance;
    public MinigameAcidController AcidMinigameController;
    public MinigameEatingBrainsController EatingBrainsMinigameController;
    public SkeletonAnimation Skeleton;
    public GameObject GOPersiana;
    public TopBarController TopBarController;
    public AudioSource audioSource;


    // Use this for initialization
    void Awake()
    {
        // Static access point used by the UI controller; the last Awake wins.
        Instance = this;

        GOPersiana.SetActive(true);

    }


    // Use this for initialization
    void Start()
    {
        Skeleton.AnimationState.SetAnimation(0, AnimationsNames.ZombieIdle, true);
        TopBarController.AnimateSiren();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        }
    }

    public void BrainBeginDrag()
    {
        // Dragging is ignored during the acid minigame.
        if (!AcidMinigameController.IsMinigameActive)
        {

            if (!EatingBrainsMinigameController.IsMinigameActive)
            {
                // Starting a new brains round reverts any green skin and empties the bar first.
                AcidMinigameController.BackZombieToNormal();
                TopBarController.ResetBar();
                EatingBrainsMinigameController.IsMinigameActive = true;
            }
            EatingBrainsMinigameController.BrainDragged();
        }

    }

    public void WheelActivated()
    {
        // The wheel is refused while acid is running or while the brains win sequence is locked.
        if (!AcidMinigameController.IsMinigameActive && !EatingBrainsMinigameController.LockTransition)
        {
            // Setting this to false resets the brains state, count and dragged brain.
            EatingBrainsMinigameController.IsMinigameActive = false;
            TopBarController.FillBarComplete();
            TopBarController.AnimateSiren();
            AcidMinigameController.ActivateMinigame();

        }
    }
}
