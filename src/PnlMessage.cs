/*
 * Single message popup kept across scene loads. The first instance becomes Instance and later
 * copies destroy themselves. SetMessage fills in the text and shows the popup, and the close
 * button hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class PnlMessage : MonoBehaviour {

    public Text txtMessage;

    public static PnlMessage Instance;

    void Awake()
    {
        DontDestroyOnLoad(this);

        if (Instance == null)
            Instance = this;
        else
        {
            DestroyObject(gameObject);
        }
    } 

    // Use this for initialization
    void Start () {
        gameObject.SetActive(false);
	}

    public void SetMessage(string txt)
    {
        txtMessage.text = txt;

        gameObject.SetActive(true);
    }

	public void btnClose_click()
    {
        gameObject.SetActive(false);
    }
}
