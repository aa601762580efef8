/*
 * Runs the wolf's timed teeth-brushing round. InitGame starts a 10-second countdown and shows the
 * brush and dirt 0.2 s later. While the brush is inside the mouth trigger, each drag adds the
 * world distance it moved to an accumulator that fades the dirt through MugreController. Reaching
 * one world unit wins; running out of time loses. Both outcomes schedule EndGame, which clears
 * IsMinigameActive. The caller must set IsMinigameActive true before InitGame, because Update and
 * BrushDragged do nothing while it is false.
 */
using UnityEngine;
using Spine.Unity;

public class BrushMinigame : MonoBehaviour
{
    bool _minigameActive;

    public SkeletonAnimation Skeleton;

    public RectTransform Brush;
    public TopBarController TopBar;

    public ParticleSystem ParticleShining;

    public MugreController MugreController;

    /// <summary>
    /// Total world-space distance the brush must travel inside the mouth. Progress is the
    /// accumulated distance divided by this value.
    /// </summary>
    public const float DistanceToClean = 1f;
    float _distanceAcumToClean;

    /// <summary>
    /// Length of the round in seconds. It is also the top bar's maximum.
    /// </summary>
    private const int TimeToClean = 10;
    float _timeAcum;

    public SpriteRenderer sprMugre;

    public RectTransform BrushInitPosition;

    private States _actualState;

    public AudioSource audioSource;
    public AudioSource audioSourceCepillo;

    public AudioClip sndAttack;
    public AudioClip sndWin;


    /// <summary>
    /// Set and cleared by BrushReciever's trigger callbacks through BrushMouthEnter and
    /// BrushMouthExit.
    /// </summary>
    bool _isBrushInMouth = false;

    /// <summary>
    /// Vector2.zero means there is no previous sample. The first drag after entering the mouth or
    /// lifting the pointer only records a position and adds no distance.
    /// </summary>
    Vector2 _lastBrushPosition = Vector2.zero;

    public bool IsMinigameActive
    {
        get
        {
            return _minigameActive;
        }
        // Clearing the flag resets the scrub distance and the top bar and hides the brush. The
        // countdown itself is reset only by InitGame.
        set
        {
            _minigameActive = value;

            if (!_minigameActive)
            {
                _distanceAcumToClean = 0;
                TopBar.ActualValue = TimeToClean;
                Brush.gameObject.SetActive(false);
            }
        }
    }

    void Awake()
    {
        Brush.gameObject.SetActive(false);
        sprMugre.gameObject.SetActive(false);
    }

   public void InitGame()
    {
        Skeleton.AnimationState.SetAnimation(0, AnimationsNames.WolfSmile, false);
     
        _timeAcum = TimeToClean;
        TopBar.Init(TimeToClean, TimeToClean, null);

        _actualState = States.Cleaning;

  
        // The brush and dirt appear after a short delay. ActivarMugre also puts the brush back at
        // its start point and makes every dirt sprite opaque again.
        Invoke("ActivarMugre", 0.2f);

    }

    private void ActivarMugre()
    {
        Brush.gameObject.SetActive(true);
        Brush.position = BrushInitPosition.position;

        MugreController.ResetSprites();
        sprMugre.gameObject.SetActive(true);
    }

    /// <summary>
    /// Follows the pointer. Only moves made while the brush is in the mouth and the state is
    /// Cleaning count toward cleaning.
    /// </summary>
    public void BrushDragged()
    {
        if (!IsMinigameActive || _actualState != States.Cleaning)
            return;


        // The brush's position is treated as screen coordinates, which is why it goes through
        // ScreenToWorldPoint below.
        Brush.position = GetTouchPosition();

      
        if (_isBrushInMouth)
        {
                if (_lastBrushPosition != Vector2.zero)
                {
                    Vector3 worldBrushPosition = Camera.main.ScreenToWorldPoint(new Vector3(Brush.position.x, Brush.position.y, Camera.main.nearClipPlane));
                    float dist = Mathf.Abs(Vector2.Distance(worldBrushPosition, _lastBrushPosition));
            
                    // For example, if the accumulator is at 0.6 and a move covers 0.05, the
                    // accumulator becomes 0.65, and UpdateSprites(0.65) fades the dirt sprite that
                    // owns that share.
                    _distanceAcumToClean += dist;
                    MugreController.UpdateSprites(_distanceAcumToClean / DistanceToClean);

                    Debug.Log("dist" + dist);
                    // Below this tiny step the brush counts as still, so the scrubbing sound plays
                    // only while it actually moves.
                    if (dist > 0.0002f)
                    {
                        if (!audioSourceCepillo.isPlaying)
                        {
                            audioSourceCepillo.Play();
                        }
                    }
                    else
                    {
                        audioSourceCepillo.Stop();
                    }

                    // Win switches the state away from Cleaning, so later drags and Update calls
                    // return early.
                    if (_distanceAcumToClean >= DistanceToClean)
                    {
                        Win();
                    }

                }
                else
                {
                    audioSourceCepillo.Stop();
                }
            
            // The sample is stored even on the first move, so the next drag measures from here.
            _lastBrushPosition = Camera.main.ScreenToWorldPoint(new Vector3(Brush.position.x, Brush.position.y, Camera.main.nearClipPlane));
        }
        else
        {
            audioSourceCepillo.Stop();
        }





    }

    /// <summary>
    /// Counts the round down and detects when the pointer is released. The distance check itself
    /// lives in BrushDragged.
    /// </summary>
    void Update()
    {
        if (!IsMinigameActive || _actualState != States.Cleaning)
            return;

        _timeAcum -= Time.deltaTime;

        // With 10 seconds this means 4 seconds or less. AnimateSiren is then called on every frame
        // until the round ends.
        if (_timeAcum <= TimeToClean * 0.4f)
        {
            TopBar.AnimateSiren();
        }

        // Lose moves the state to Attacking, so this block runs once. The top bar is still set to
        // 0 on the line below.
        if (_timeAcum <= 0)
        {
            _timeAcum = 0;
            Lose();

        }

        TopBar.ActualValue = _timeAcum;


        // Releasing the pointer clears the last sample. Without that, the next drag would count
        // the jump from the old spot as scrubbing.
        if (Application.isMobilePlatform)
        {
            if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Ended)
            {
                BrushDrop();
            }
        }
        else
        {
            if (!Input.GetMouseButton(0))
            {
                BrushDrop();
            }
        }


    }

    private void BrushDrop()
    {
        _lastBrushPosition = Vector2.zero;
        audioSourceCepillo.Stop();
    }

    public void SetIdle()
    {
        Skeleton.AnimationState.SetAnimation(0, AnimationsNames.WolfIdle, true);
    }

    public void BrushMouthEnter()
    {
        _isBrushInMouth = true;
        // Entering the mouth clears the sample, so the path travelled outside the mouth adds
        // nothing.
        _lastBrushPosition = Vector2.zero;
    }

    public void BrushMouthExit()
    {
        _isBrushInMouth = false;
    }

    /// <summary>
    /// On mobile this reads the first touch and needs at least one active touch.
    /// </summary>
    private Vector2 GetTouchPosition()
    {
        Vector2 mousePosition;
        if (Application.isMobilePlatform)
        {
            mousePosition = Input.touches[0].position;
        }
        else
        {
            mousePosition = Input.mousePosition;
        }
        return mousePosition;
    }

    /// <summary>
    /// The dirt sprite stays visible here, unlike in Lose. EndGame follows 3 s later.
    /// </summary>
    private void Win()
    {
        _actualState = States.Shining;

        Brush.gameObject.SetActive(false);

        Skeleton.AnimationState.SetAnimation(0, AnimationsNames.WolfSmile, false);

        ParticleShining.Play();

        Invoke("EndGame", 3f);

        audioSourceCepillo.Stop();
        audioSource.PlayOneShot(sndWin);

    }

    /// <summary>
    /// Hides the dirt and the brush and plays the attack animation. EndGame follows 2 s later.
    /// </summary>
    private void Lose()
    {
        _actualState = States.Attacking;

        sprMugre.gameObject.SetActive(false);
        Brush.gameObject.SetActive(false);

        Skeleton.AnimationState.SetAnimation(0, AnimationsNames.WolfAttack, false);

        audioSourceCepillo.Stop();
        audioSource.PlayOneShot(sndAttack);

        Invoke("EndGame", 2f);

    }

    /// <summary>
    /// Clearing the flag also hides the brush and resets the scrub distance and the top bar.
    /// </summary>
    private void EndGame()
    {
        IsMinigameActive = false;
        Skeleton.AnimationState.SetAnimation(0, AnimationsNames.WolfIdle, true);
    }

    private enum States
    {
        Cleaning,
        Attacking,
        Shining

    }


    
}
