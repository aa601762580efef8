/*
 * Drives the Franky scene. The lever calls ActivateElectroShock, which steps FrankyElectroInstance
 * through 0 to 3, each step with its own skin, tint and shock animation. The fourth step plays
 * ashes, and the next press restores the base skin. The button calls ChangeStyle, which cycles the
 * style number from 1 to 10 and applies skin "ZA-S" + n to one of two skeletons, alternating with
 * the scanner bar's up and down animation. Each style change blocks the next one for 1.55 s. A
 * shock resets the style to 1 and the scanner, and a style change resets the shock count. Escape
 * loads MainMenu.
 */
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FrankyGameController : MonoBehaviour
{

    public static FrankyGameController Instance;

    private const int FrankyStyles = 10;

    /// <summary>
    /// Index 0 receives the shocks and the styles applied while the bar goes down. Index 1 receives
    /// the styles applied while the bar goes up.
    /// </summary>
    public SkeletonAnimation[] Skeleton;

    /// <summary>
    /// -1 means no shock has been applied. Values 0 to 3 index FrankyElectro.
    /// </summary>
    public int FrankyElectroInstance = -1;
    public int FrankyStyleInstance = 1;

    public Animator BorneDerecho;
    public Animator BorneIzquierdo;

    public GameObject Persiana;

    public TopBarController TopBar;

    /// <summary>
    /// Skins and tints are used only for shocks 0 to 2. Shock 3 keeps the previous skin and plays
    /// ashes.
    /// </summary>
    private string[] ElectoSkins = { "ZA-A", "ZA-B", "ZA-C" };

    public RawImage imgSpine;
    private Color[] ElectroColors;

    public Animator animatorScanner;

    public AudioSource audioSource;
    public AudioClip sndElectro;
    public AudioClip sndAshes;
    public AudioClip sndScanner;

    private bool _barGoingUp = true;
    private bool _changeStyleBlocked;

    void Awake()
    {
        Instance = this;

        ElectroColors = new Color[3];
        ColorUtility.TryParseHtmlString("#DFD9D9FF", out ElectroColors[0]);
        ColorUtility.TryParseHtmlString("#BFBEBEFF", out ElectroColors[1]);
        ColorUtility.TryParseHtmlString("#837D7DFF", out ElectroColors[2]);
    }

    // Use this for initialization
    void Start()
    {
        Persiana.SetActive(true);

        TopBar.AnimateSiren();

        SetIdle();
        // Reset after SetIdle, so the first idle is the plain one, not the "ZA-C-Idle" variant.
        FrankyElectroInstance = -1;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("MainMenu");
        }
    }

    public void ActivateElectroShock()
    {
        // Cancels any pending SetIdle, PlayAshes or unblock call, then unblocks directly, so a
        // shock always frees the style button.
        CancelInvoke();

        UnblockChangeStyle();
        _barGoingUp = true;    

        animatorScanner.SetTrigger("Init");
        FrankyStyleInstance = 1;
        // For example, a press at instance 3 returns to -1 and restores the base "ZA" skin and a
        // white tint without playing a shock.
        if (FrankyElectroInstance == AnimationsNames.FrankyElectro.Length - 1)
        {
            FrankyElectroInstance = -1;
            Skeleton[0].Skeleton.SetSkin("ZA");
            Skeleton[0].AnimationState.SetAnimation(0, AnimationsNames.FrankyIdle, true);
            imgSpine.color = Color.white;
        }
        else
        {
            FrankyElectroInstance++;

            // Instances 0 to 2 change skin and tint and return to idle after 0.5 s. Instance 3
            // only schedules the ashes sound 0.2 s later.
            if (FrankyElectroInstance < AnimationsNames.FrankyElectro.Length - 1)
            {
                Skeleton[0].Skeleton.SetSkin(ElectoSkins[FrankyElectroInstance]);
                imgSpine.color = ElectroColors[FrankyElectroInstance];
                Invoke("SetIdle", 0.5f);
            }
            else
            {
                Invoke("PlayAshes", 0.2f);
            }

            audioSource.PlayOneShot(sndElectro);

            // The state is cleared first so the shock animation replaces whatever was playing.
            Skeleton[0].ClearState();
            Skeleton[0].AnimationState.SetAnimation(0, AnimationsNames.FrankyElectro[FrankyElectroInstance], false);
            BorneDerecho.SetTrigger("Activate");
            BorneIzquierdo.SetTrigger("Activate");


        }
    }

    private void PlayAshes()
    {
        audioSource.PlayOneShot(sndAshes);
    }

    private void SetIdle()
    {
        // After the third shock (index 2), the idle uses the "ZA-C-Idle" variant to match the
        // "ZA-C" skin.
        if (FrankyElectroInstance==2)
        {
            Skeleton[0].AnimationState.SetAnimation(0, "ZA-C-Idle", true);
        }
        else
        {
            Skeleton[0].AnimationState.SetAnimation(0, AnimationsNames.FrankyIdle, true);
        }

  
    }

    public void ChangeStyle()
    {
        if (_changeStyleBlocked)
        {
            return;
        }

        audioSource.PlayOneShot(sndScanner);

        // Blocks further presses until UnblockChangeStyle runs, or until a shock unblocks it.
        _changeStyleBlocked = true;

        CancelInvoke();
        // Restyling abandons the shock sequence, so the next lever press starts again from the
        // first shock.
        FrankyElectroInstance = -1;
        imgSpine.color = Color.white;

        // For example, after style 10 the next style is 1.
        if (FrankyStyleInstance == FrankyStyles)
        {
            FrankyStyleInstance = 1;
        }
        else
        {
            FrankyStyleInstance++;
        }

        String animation = AnimationsNames.FrankyIdle;
        // Styles 1, 3 and 8 use the long-face idle animation.
        if (FrankyStyleInstance==1 || FrankyStyleInstance==3 || FrankyStyleInstance==8)
        {
            animation = AnimationsNames.FrankyIdleLongFace;
        }




        // Consecutive changes alternate between the two skeletons. Because a shock resets
        // _barGoingUp to true, the first change after a shock always uses index 1.
        SkeletonAnimation skeletonAnim = _barGoingUp ? Skeleton[1] : Skeleton[0];

        skeletonAnim.Skeleton.SetSkin("ZA-S" + FrankyStyleInstance);
        skeletonAnim.ClearState();
        skeletonAnim.AnimationState.SetAnimation(0, animation, true);

        if (_barGoingUp)
        {
            animatorScanner.SetTrigger("AnimateUp");
        }
        else
        {
            animatorScanner.SetTrigger("AnimateDown");
        }
        _barGoingUp = !_barGoingUp;

        Invoke("UnblockChangeStyle", 1.55f);
    }

    private void UnblockChangeStyle()
    {
        _changeStyleBlocked = false;
    }
}
