/*
 * Moves the acid fill image and the bubbles image to follow the mask's fill fraction each frame,
 * so the acid rises as the mask fills.
 */
using UnityEngine;
using UnityEngine.UI;

public class AcidFillController : MonoBehaviour
{
    public Image imgMask;

    public RectTransform imgFill;
    public RectTransform imgBurbujas;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 pos = imgFill.position;
        pos.y = Screen.height * imgMask.fillAmount;

        // The fill image slides right as well as up. For example, with a fill of 0.5 and a width
        // of 1000, x = 1000 + 4500 × 0.5 = 3250.
        pos.x = (Screen.width+(Screen.width * 4.5f)* imgMask.fillAmount);
               
        imgFill.position = pos;
        imgBurbujas.position = new Vector3(imgBurbujas.position.x, pos.y, imgBurbujas.position.z);
    }
}
