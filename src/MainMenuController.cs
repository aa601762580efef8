/*
 * Listens to the marker download singleton while the main menu is open. It starts the AR scene
 * once every marker file is ready, and shows a no-connection message if the marker list cannot be
 * fetched.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		MarkersController.instance.OnAllMarkersDownloaded +=  OnAllMarkersDownloaded;
		MarkersController.instance.OnJsonDownloadError += OnJsonDownloadError;
        MarkersController.instance.OnMarkerFileDownloadError += OnMarkerFileDownloadError;
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    private void OnAllMarkersDownloaded()
    {
        // Launch Scene...
        if (PnlLoading.Instance.isActiveAndEnabled)
        {
            SceneManager.LoadScene("GameRA");
        }
    }

    private void OnJsonDownloadError()
    {
        if (PnlLoading.Instance.isActiveAndEnabled)
        {
            PnlLoading.Instance.Hide();
        }
        PnlMessage.Instance.SetMessage(Messages.NO_ACTIVE_INTERNET_CONNECTION);
    }

    private void OnMarkerFileDownloadError(string file)
    {
        Debug.LogError("Cannot download file: " + file);
    }
}
