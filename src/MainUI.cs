/*
 * Handles the play button by checking the download singleton's state: it shows an error, waits
 * behind the loading panel, or loads the AR scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class MainUI : MonoBehaviour {

    #region Event_Callbacks
    public void btnPlay_click()
    {
        if (MarkersController.instance.CurrentDownloadingState == MarkersController.DownloadingStates.NETWORK_ERROR
            || MarkersController.instance.CurrentNetworkState == MarkersController.NetworkState.NO_INTERNET)
        {
            PnlMessage.Instance.SetMessage(Messages.NO_ACTIVE_INTERNET_CONNECTION);
        }
        else if (MarkersController.instance.CurrentDownloadingState != MarkersController.DownloadingStates.DONE)
        {
            // Downloads are still running, so only the loading panel is shown; MainMenuController
            // loads the scene when OnAllMarkersDownloaded fires.
            PnlLoading.Instance.Show();
        }
        else
        {
            PnlLoading.Instance.Show();
            SceneManager.LoadScene("GameRA");
        }
    }
    #endregion
}
