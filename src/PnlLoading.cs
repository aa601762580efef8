/*
 * Loading overlay that polls the marker download each frame. It shows progress as a whole
 * percentage, and on a network error it hides itself and posts a no-connection message.
 */
using UnityEngine;
using UnityEngine.UI;

public class PnlLoading : MonoBehaviour {

    public static PnlLoading Instance; 
    public GameObject UI;
    public Text TxtLoading;

	// Use this for initialization
	void Start () {
        Instance = this;
        Hide();
	}

    // Update is called once per frame
    void Update()
    {
        if (MarkersController.instance.CurrentDownloadingState == MarkersController.DownloadingStates.NETWORK_ERROR)
        {
            Hide();
            PnlMessage.Instance.SetMessage(Messages.NO_ACTIVE_INTERNET_CONNECTION);
        }
        else if (MarkersController.instance.CurrentDownloadingState != MarkersController.DownloadingStates.DONE)
        {
            // Example: progress 0.42 becomes 42, formatted with no decimals as "42 %".
            TxtLoading.text = string.Format("{0:0}", MarkersController.instance.GetDownloadProgress * 100.0f) + " %";   
        }
    }

    /// <summary>
    /// Show and Hide swap visibility between this panel and the UI object; Update runs only while
    /// the panel is active.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        UI.SetActive(false);
    }

    public void Hide()
    {
        UI.SetActive(true);
        gameObject.SetActive(false);
    }
}
