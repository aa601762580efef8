/*
 * Runs the wolf's timed flea round. InitGame shows the score panels with the high score stored
 * under "MaxScoreFleas", starts a 20-second countdown, triggers a scratch animation every 4 s, and
 * spawns fleas three at a time from the pooled Fleas array every 1 to 3.5 s. Kills reach
 * CountFleasKilled through the static Instance. The round has no win branch. At timeout, Lose
 * saves a better score, stops spawning, hides the fleas and plays the shave animation, and EndGame
 * follows 4 s later.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class FleasMinigame : MonoBehaviour
{

    bool _minigameActive;

    public TopBarController TopBar;

    public SkeletonAnimation Skeleton;

    public GameObject panelScore;
    public GameObject panelHighScore;

    public Text txtHighScore;
    public Text txtScore;

    public const int FleasToKill = 20;

    public FleaController[] Fleas;

    public Transform FleaContainer;

    /// <summary>
    /// Set in Awake. Each FleaController uses it to report kills.
    /// </summary>
    public static FleasMinigame Instance;

    int _countFleasKilled;
    float _FleasKilled;

    private const int TimeToClean = 20;
    float _timeAcum;

    States _actualState;

    /// <summary>
    /// Index of the next pool slot to reinitialise. It wraps to 0 at the end of the array.
    /// </summary>
    int _lastFleaCreated = 0;

    public int CountFleasKilled {
        get
        {
            return _countFleasKilled;
        }

        set
        {
            // Going through this setter keeps the on-screen score in step with the count.
            _countFleasKilled = value;
            txtScore.text = _countFleasKilled.ToString();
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

            // Clearing the flag rewinds the spawn index and refills the top bar.
            if (!_minigameActive)
            {
                _FleasKilled = 0;
                _lastFleaCreated = 0;
                TopBar.ActualValue = TimeToClean;
            }
        }
    }

    void Awake()
    {
        Instance = this;
        ActivatePanelScores(false);
    }

    private void ActivatePanelScores(bool activate)
    {
        panelHighScore.SetActive(activate);
        panelScore.SetActive(activate);

        if (activate)
        {
            CountFleasKilled = 0;
            txtHighScore.text = PlayerPrefs.GetInt("MaxScoreFleas", 0).ToString();
        }
    }

    void Start()
    {
        HideAllFleas();
    }

    void HideAllFleas()
    {
        foreach (var fleas in Fleas)
        {
            fleas.gameObject.SetActive(false);
        }

    }

    public void InitGame()
    {
        ActivatePanelScores(true);
        _timeAcum = TimeToClean;
        TopBar.Init(TimeToClean, TimeToClean, null);

        _actualState = States.Killing;



        // The first scratch plays after 1 s, then every 4 s until Lose cancels it.
        InvokeRepeating("Scratch", 1, 4f);
        CreateFleas();

    }

    private void CreateFleas()
    {
        // Removes any call already scheduled, so only one spawn chain runs even if this is
        // re-entered.
        CancelInvoke("CreateFleas");

        // For example, with a pool of 5, the batches use slots 0, 1, 2, then 3, 4, 0. A flea that
        // is still visible is simply restarted by InitFlea.
        for (int i = 0; i < 3; i++)
        {
            Fleas[_lastFleaCreated].InitFlea();
            _lastFleaCreated++;
            if (_lastFleaCreated == Fleas.Length)
            {
                _lastFleaCreated = 0;
            }
        }

        Invoke("CreateFleas", Random.Range(1f, 3.5f));

    }

    private void Scratch()
    {
        Skeleton.AnimationState.SetAnimation(0, AnimationsNames.WolfScratch, false);
        Invoke("SetIdle", 2);

    }

    private void SetIdle()
    {
        Skeleton.AnimationState.SetAnimation(0, AnimationsNames.WolfIdle, true);
    }

    void Update()
    {
        if (!IsMinigameActive || _actualState != States.Killing)
            return;

        _timeAcum -= Time.deltaTime;

        // With 20 seconds this means 8 seconds or less, and the siren is triggered on every frame
        // from then on.
        if (_timeAcum <= TimeToClean * 0.4f)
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

    private void Lose()
    {
        // The stored high score only ever rises. A new score that equals it is not written.
        if (PlayerPrefs.GetInt("MaxScoreFleas", 0) < CountFleasKilled)
        {
            PlayerPrefs.SetInt("MaxScoreFleas", CountFleasKilled);
        }

        // Stops both the repeating scratch and the spawn chain before the fleas are hidden.
        CancelInvoke();
        HideAllFleas();

        _actualState = States.Dying;
        Skeleton.AnimationState.SetAnimation(0, AnimationsNames.WolfShave, false);
        Invoke("EndGame", 4f);

    }

    /// <summary>
    /// Clears the active flag, which rewinds the spawn index and the bar, and hides the score
    /// panels.
    /// </summary>
    private void EndGame()
    {
        IsMinigameActive = false;
        Skeleton.AnimationState.SetAnimation(0, AnimationsNames.WolfIdle, true);
        ActivatePanelScores(false);
    }

    private enum States
    {
        Killing,
        Dying
    }

}
