/*
 * Runs the zombie's timed brain-eating round. InitGame resets the count and the acid mask, and
 * after 0.5 s the 20-second countdown starts. The mouth trigger opens the mouth, and closing it
 * while Playing counts one brain. The count drives the text and the mask fill, which
 * AcidFillController turns into a rising acid image. Sixty brains win: the zombie burps and the
 * acid is tweened off the top. A timeout loses: the mask is filled and moved above the screen.
 * EndGame hides the acid and clears IsMinigameActive.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class EatingBrainsMinigame : MonoBehaviour
{
    bool _minigameActive;

    private SkeletonAnimation Skeleton;

    public TopBarController TopBar;

    public AcidFillController AcidFillController;

    /// <summary>
    /// Brains needed to win. The mask fill is the count divided by this, so 15 brains give 0.25.
    /// </summary>
    public int BrainsToEat = 60;

    int _countBrainsEaten;

    public Text txtBrains;

    private States _actualState;

    /// <summary>
    /// Round length in seconds, used as both the start value and the maximum of the top bar.
    /// </summary>
    const int TimeToClean = 20;
    private float _timeAcum;

    /// <summary>
    /// Where the acid mask stands before a round moves it offscreen.
    /// </summary>
    private Vector3 _maskStartPosition;
    


    public bool IsMinigameActive
    {
        get
        {
            return _minigameActive;
        }
        set
        {
            _minigameActive = value;

            // This writes the backing field directly, so the brain text keeps its old number until
            // InitGame sets the count through the property.
            if (!_minigameActive)
            {
                _countBrainsEaten = 0;
                AcidFillController.imgMask.fillAmount = 0;
            }
        }
    }

    private bool _isOpen;
    public bool IsOpen
    {
        get
        {
            return _isOpen;
        }
        // Only opening plays an animation here. The callers that close the mouth play munch and
        // then idle themselves.
        set
        {
            _isOpen = value; 
            if (_isOpen)
            {
                Skeleton.AnimationState.SetAnimation(0, AnimationsNames.ZombieOpen, false);
            }
        }
    }

    public int CountBrainsEaten
    {
        get
        {
            return _countBrainsEaten;
        }

        set
        {
            _countBrainsEaten = value;
            txtBrains.text = _countBrainsEaten.ToString();

            // The float cast avoids integer division, which would give 0 for every count below 60.
            AcidFillController.imgMask.fillAmount = _countBrainsEaten / (float)BrainsToEat;

        }
    }

    // Use this for initialization
    void Start()
    {
        Skeleton = GetComponent<SkeletonAnimation>();
        // Captured in Start, before any round moves the mask, so that every InitGame can put it
        // back.
        _maskStartPosition = AcidFillController.imgMask.transform.position;
    }

    public void InitGame()
    {
        _timeAcum = TimeToClean;
        TopBar.Init(TimeToClean, TimeToClean, null);

        AcidFillController.imgMask.transform.position = _maskStartPosition;
        AcidFillController.gameObject.SetActive(true);
   
        // Going through the property also resets the text and the mask fill.
        CountBrainsEaten = 0;

        _actualState = States.Init;
        // While the state is Init, the timer does not run and closing the mouth does not count a
        // brain.
        Invoke("InitTime", 0.5f);


    }

    private void InitTime()
    {
        _actualState = States.Playing;
    }

    // Update is called once per frame
    void Update()
    {
        if (!IsMinigameActive || _actualState != States.Playing)
            return;


        // Releasing the mouse closes an open mouth with a munch but adds no brain, because only
        // CloseMouth increments the count.
        if (Input.GetMouseButtonUp(0))
        {
            if (IsOpen)
            {
                IsOpen = false;
                Skeleton.AnimationState.SetAnimation(0, AnimationsNames.ZombieMunch, false);
                Skeleton.AnimationState.AddAnimation(0, AnimationsNames.ZombieIdle, true, 0f);
            }
        }


        // The win check comes before the timer step, so reaching the target on the last frame
        // still wins.
        if (CountBrainsEaten >= BrainsToEat)
        {
            Win();
            return;
        }

        _timeAcum -= Time.deltaTime;

        // Integer division makes this 10 seconds. The siren is triggered on every frame from then
        // on.
        if (_timeAcum <= TimeToClean / 2)
        {
            TopBar.AnimateSiren();
        }

        if (_timeAcum <= 0)
        {
            _timeAcum = 0;
            Lose();
        }

        TopBar.ActualValue = _timeAcum;




    }



    private void Win()
    {
        _actualState = States.End;
        Skeleton.AnimationState.SetAnimation(0, AnimationsNames.ZombieBurp, false);
        // The acid tween starts at 0.6 s and lasts 0.6 s, so it finishes by 1.2 s, before EndGame
        // runs at 1.44 s.
        Invoke("AcidLiquidPush", 0.6f);
        Invoke("EndGame", 1.44f);
    }

    void Lose()
    {
        _actualState = States.End;
        AcidFillController.imgMask.fillAmount = 1;
        // The acid is centred horizontally and placed at 1.4 times the screen height, above the
        // top edge.
        AcidFillController.imgMask.transform.position = new Vector3(Screen.width / 2, Screen.height + (Screen.height * 0.4f), AcidFillController.imgMask.transform.position.z);

        Skeleton.AnimationState.SetAnimation(0, AnimationsNames.ZombieBurp, false);
        Invoke("EndGame", 0.6f);
    }

    private void AcidLiquidPush()
    {
        Vector3 pos = new Vector3((Screen.width * 0.9f), Screen.height + (Screen.height * 0.4f), AcidFillController.imgMask.transform.position.z);

        LeanTween.move(AcidFillController.imgMask.gameObject, pos, 0.6f).setEase(LeanTweenType.easeInOutSine);


    }

    private void EndGame()
    {
        AcidFillController.gameObject.SetActive(false);
        IsMinigameActive = false;
        Skeleton.AnimationState.SetAnimation(0, AnimationsNames.ZombieIdle, true);
        // The state is already End here, so this only closes a mouth that is still open and never
        // counts a brain.
        ZombieffGameController.Instance.EatingBrainsMinigame.CloseMouth();
    }

    public void OpenMouth()
    {
        IsOpen = true;
    }

    public void CloseMouth()
    {
        if (IsOpen)
        {
            IsOpen = false;
            Skeleton.AnimationState.SetAnimation(0, AnimationsNames.ZombieMunch, false);
            Skeleton.AnimationState.AddAnimation(0, AnimationsNames.ZombieIdle, true, 0f);



            // Brains count only during Playing. Closes during the start delay or after the end
            // play the munch animation without scoring.
            if (_actualState == States.Playing)
            {
                CountBrainsEaten++;
            }
        }
    }

    private enum States
    {
        Init,
        Playing,
        End
    }


}
