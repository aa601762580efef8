/*
 * Runs the acid minigame on the zombie. ActivateMinigame resets the skin, starts the water
 * animation and sounds, and shows the water images, then Update copies WaterLevel into the water
 * fill each frame while the game is active. ActivateUltraZombieTransform switches to the green
 * skin and schedules BackZombieToNormal, which plays smoke and restores the normal skin. Within
 * this class only SetSkinNormal, at the end of that chain, clears IsMinigameActive. Timed steps
 * use Invoke with the method name as a string, so those strings must match the method names.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class MinigameAcidController : MonoBehaviour
{

    /// <summary>
    /// Fill fraction in the 0..1 range used by Image.fillAmount; it is reset to 0 on activation,
    /// and nothing in this class raises it.
    /// </summary>
    public float WaterLevel;

    public Image ImgWater;
    public Image ImgWaterBubbles;
    public ParticleSystem ParticleTransform;
    public Animator AnimatorController;
    public SkeletonAnimation Skeleton;
    public bool IsMinigameActive;

    public AudioSource audioSource;
    public AudioClip sndWater, sndWheel, sndZombie, sndSmoke;

    // Use this for initialization
    void Start()
    {
        ImgWater.gameObject.SetActive(false);
        ImgWaterBubbles.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

        if (IsMinigameActive)
        {
            ImgWater.fillAmount = WaterLevel;
        }
    }

    public void ActivateMinigame()
    {
        if (!IsMinigameActive)
        {
            audioSource.PlayOneShot(sndWheel);
            // Clears pending Invoke calls first. PlaySondWater is scheduled after
            // BackZombieToNormal because that method also calls CancelInvoke and would drop it.
            CancelInvoke();
            BackZombieToNormal();
            Invoke("PlaySondWater", 0.2f);
            IsMinigameActive = true;
            WaterLevel = 0.0f;
            AnimatorController.SetTrigger("ActivateWater");
            ImgWater.fillAmount = 0;
            ImgWater.gameObject.SetActive(true);
            ImgWaterBubbles.fillAmount = 0;
            ImgWaterBubbles.gameObject.SetActive(true);
        }
    }




    private void PlaySondWater()
    {
        audioSource.PlayOneShot(sndWater);
    }

    public void ActivateUltraZombieTransform()
    {
        ParticleTransform.Play();
        Skeleton.skeleton.SetSkin("ZB-Green");
        audioSource.PlayOneShot(sndZombie);
        audioSource.PlayOneShot(sndSmoke);
        Invoke("BackZombieToNormal", 5.0f);
    }

    public void EndUltraZombieTransform()
    {
    }

    public void BackZombieToNormal()
    {
        CancelInvoke();
        if (Skeleton.skeleton.skin.name.Equals("ZB-Green"))
        {
            ParticleTransform.Play();
            audioSource.PlayOneShot(sndSmoke);
            Invoke("SetSkinNormal", 0.4f);
        }
    }

    private void SetSkinNormal()
    {
        IsMinigameActive = false;
        Skeleton.skeleton.SetSkin("ZB");
    }

}
