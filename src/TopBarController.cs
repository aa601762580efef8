/*
 * Top bar shared by the minigames: a fill image showing ActualValue / maxValue, a siren animator
 * and an exit button. Init stores the values and the callback without redrawing. Setting
 * ActualValue redraws the fill and runs onBarComplete whenever the fraction reaches 1 or more.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TopBarController : MonoBehaviour
{

    public Animator animatorSiren;

    public Image imgFill;
    private float _fillAmount;
    public float FillAmount
    {
        get { return _fillAmount; }
        private set
        {
            _fillAmount = value;
            imgFill.fillAmount = _fillAmount;
        }

    }

    private float _maxValue;
    private float _actualValue;

    public Action onBarComplete;

    public float ActualValue {
        get { return _actualValue; }
        set {
            _actualValue = value;
            // For example, after Init(10, 10), setting 4 shows 0.4, and setting 10 fires
            // onBarComplete if one was given.
            FillAmount = _actualValue / _maxValue;
            if (FillAmount >= 1)
            {
                if (onBarComplete != null)
                {
                    onBarComplete();
                }
            }
        }
    }

    private void Awake()
    {
        // Shows a full bar at start. _maxValue is still 0 here, so _actualValue becomes 0.
        FillBarComplete();
    }


    /// <summary>
    /// The fill image is not redrawn until ActualValue is next set.
    /// </summary>
    public void Init(float actualValue, float maxValue,Action onBarComplete)
    {
        _actualValue = actualValue;
        _maxValue = maxValue;
        this.onBarComplete = onBarComplete;
    }


    public void FillBarComplete()
    {
        _actualValue = _maxValue;
        FillAmount = 1;
    }

    public void ResetBar()
    {
        ActualValue = 0f;
    }

    public void AnimateSiren()
    {
        animatorSiren.SetTrigger("Rotate");
    }

    public void btnExit_Click()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
