/*
 * Drives the brain-feeding minigame as a small state machine. The player drags a brain image, the
 * mouth opens and closes, and releasing over an open mouth counts a brain in the top bar. Every
 * third brain plays an extra burp. The ninth brain locks transitions and plays the final burp and
 * smoke, and after those delays the game returns to Idle with the count cleared. Steps are chained
 * with Invoke by method name, and Update polls input so that a release becomes a BrainDrop call.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;

public class MinigameEatingBrainsController : MonoBehaviour
{
    public enum States
    {
        Idle,
        MouthOpen,
        Munching,
        Burp
    }
    public const int TotalBrainsToWin = 9;
    public RectTransform brainToDrag;
    public SkeletonAnimation Skeleton;
    public TopBarController TopBarController;
    public ParticleSystem ParticleBlurp;

    public AudioSource audioSource;
    public AudioClip sndMunch, sndBurp, sndOpen;
    public bool LockTransition;

    private bool _minigameActive;
    public States ActualState;

    /// <summary>
    /// The count lives in TopBarController.ActualValue rather than in a field here, so the bar and
    /// this class read the same number.
    /// </summary>
    public float ActualBrains
    {
        get
        {
            return TopBarController.ActualValue;
        }
        set
        {
            TopBarController.ActualValue = value;
        }
    }

    public bool IsMinigameActive
    {
        get
        {
            return _minigameActive;
        }
        set
        {
            _minigameActive = value;
            // Only deactivation resets anything: the state goes back to Idle, the count to 0, and
            // the dragged brain is hidden. Setting the flag to true just raises it.
            if (!_minigameActive)
            {
                ActualState = States.Idle;
                ActualBrains = 0;
                brainToDrag.gameObject.SetActive(false);
            }

        }
    }


    // Use this for initialization
    void Awake()
    {
        // Sets up the bar from 0 to TotalBrainsToWin, with the empty onBarComplete as its
        // callback.
        TopBarController.Init(0, TotalBrainsToWin, onBarComplete);
        brainToDrag.gameObject.SetActive(false);

    }

    // Update is called once per frame
    void Update()
    {

        if (IsMinigameActive)
        {
            if (Application.isMobilePlatform)
            {
                //If there is a single touch on the device...
                if (Input.touchCount == 1)
                {
                    //...and this is its release...
                    if (Input.touches[0].phase == TouchPhase.Ended)
                    {
                        BrainDrop();
                    }
                }

            }
            else
            {
                // On desktop this fires on every frame the left button is up, not only on release.
                // BrainDrop counts a brain only when the mouth is open; otherwise it just hides
                // the brain.
                if (Input.GetMouseButton(0) == false)
                {
                    BrainDrop();
                }
            }
        }

    }

    public void BrainDragged()
    {
        // Dragging is ignored during the final burp, so no brain appears until SetIdle ends it.
        if (IsMinigameActive && ActualState != States.Burp)
        {
            brainToDrag.gameObject.SetActive(true);

            if (Application.isMobilePlatform)
            {
                brainToDrag.position = Input.touches[0].position;
            }
            else
            {
                brainToDrag.position = Input.mousePosition;

            }
        }
    }

    public void OpenMouth()
    {
        // Burp is the only state this method leaves alone; Munching can be replaced by MouthOpen
        // here.
        if (ActualState != States.Burp)
        {
            ActualState = States.MouthOpen;
            audioSource.PlayOneShot(sndOpen);
            Skeleton.AnimationState.SetAnimation(0, AnimationsNames.ZombieOpen, false);
        }
    }

    public void CloseMouth()
    {
        if (ActualState == States.MouthOpen)
        {
            ActualState = States.Idle;
            Skeleton.AnimationState.SetAnimation(0, AnimationsNames.ZombieIdle, true);
        }
    }

    public void BrainDrop()
    {
        if (ActualState == States.MouthOpen)
        {
            ActualState = States.Munching;
            ActualBrains++;

            // Example: the count goes from 2 to 3, and 3 % 3 == 0, so the zombie munches, runs
            // SetIntermediateBurp at 0.7 s, then goes Idle 1 s later. At 9 the final branch runs
            // instead; the equality test comes first because 9 % 3 is also 0.
            if (ActualBrains != TotalBrainsToWin)
            {
                if (ActualBrains % 3 == 0)
                {
                    audioSource.PlayOneShot(sndMunch);
                    Skeleton.AnimationState.SetAnimation(0, AnimationsNames.ZombieMunch, false);

                    Invoke("SetIntermediateBurp", 0.7f);

                }
                else
                {
                    audioSource.PlayOneShot(sndMunch);
                    Skeleton.AnimationState.SetAnimation(0, AnimationsNames.ZombieMunch, false);

                    Invoke("SetIdle", 1.0f);
                }
            }
            else
            {
                // The game controller's WheelActivated checks this flag, so the wheel is blocked
                // from the ninth drop onward, even during the second of munching before the state
                // becomes Burp.
                LockTransition = true;
                audioSource.PlayOneShot(sndMunch);
                Skeleton.AnimationState.SetAnimation(0, AnimationsNames.ZombieMunch, false);
                Invoke("StartBlurp", 1.0f);
            }
        }
        brainToDrag.gameObject.SetActive(false);
    }

    private void SetIntermediateBurp()
    {
        Skeleton.AnimationState.SetAnimation(0, AnimationsNames.ZombieBurp, false);
        audioSource.PlayOneShot(sndBurp);
        Invoke("SetIdle", 1.0f);
    }

    public void SetIdle()
    {
        // Only the final burp reaches this point in the Burp state. Intermediate burps leave the
        // state at Munching, so the count survives them.
        if (ActualState == States.Burp)
        {
            ActualBrains = 0;
            LockTransition = false;
        }

        ActualState = States.Idle;
        Skeleton.AnimationState.SetAnimation(0, AnimationsNames.ZombieIdle, true);
    }

    void onBarComplete()
    {
    }

    private void StartBlurp()
    {
        Skeleton.AnimationState.SetAnimation(0, AnimationsNames.ZombieBurp, false);
        ActualState = States.Burp;
        audioSource.PlayOneShot(sndBurp);
        Invoke("StartSmoke", 0.3f);
    }

    private void StartSmoke()
    {
        ParticleBlurp.Play();
        Invoke("SetIdle", 5.0f);
    }

}
