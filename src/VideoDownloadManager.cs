/*
 * Downloads marker videos with coroutines and saves them to each marker's local video path. It
 * reports errors and completion through delegates on a static instance, so listeners do not depend
 * on the object that requested the download. A list of markers in progress keeps the same marker
 * from being downloaded twice at once.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// This Class download the video in a corutine, and invoke events when finish the download
/// </summary>
public class VideoDownloadManager : MonoBehaviour {

    // This a singleton instance, its because a download starts in a object, and
    // when finish download, the object is destroyed, and the listener is removed
    // I do this to abstract the object from the event
    public static VideoDownloadManager Instance;

    public delegate void onVideoDownloadFinish(string code);
    public delegate void onVideoDownloadError(string code, string error);

    public onVideoDownloadFinish OnVideoDownloadFinish;
    public onVideoDownloadError OnVideoDownloadError;

    ArrayList arrVideosDownloading;

    VideoDownloadManager()
    {
        // The static instance is set when the object is constructed, and a later instance replaces
        // it.
        Instance = this;
        arrVideosDownloading = new ArrayList();
    }

    /// <summary>
    /// Download the video from internet and save in Documents
    /// </summary>
    public void DownloadVideo(MarkerInfo marker)
    {
        // A marker already in the list is ignored until its download ends and it is removed.
        if (!arrVideosDownloading.Contains(marker))
        {
            arrVideosDownloading.Add(marker);
            StartCoroutine(DownloadVideoFromInternet(marker));
        }
    }

    /// <summary>
    /// Returns the porcentage of the download if this is possible
    /// </summary>
    /// <param name="code"></param>
    public float GetDownloadProgress(string code)
    {
        // No soportado por unity ahora
        return -1;
    }

    #region Data
    IEnumerator DownloadVideoFromInternet(MarkerInfo marker)
    {
        string url = marker.videoUrl;

        Debug.Log("Downloading : " + url);

        using (WWW www = new WWW(url))
        {
            yield return www; // this will download the file

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("Error downloading " + marker.markerCode + ": " + www.error);

                //Invoke onVideoDownloadError
                if (OnVideoDownloadError != null)
                {
                    OnVideoDownloadError(marker.markerCode, www.error);
                }
            }
            else
            {
                byte[] bytes = www.bytes;
                // The bytes are written to the marker's own LocalVideoPath, not to a path built
                // here.
                string path =  marker.LocalVideoPath;

                File.WriteAllBytes(path, bytes);
            }

            // The marker is removed on both success and error, so the same marker can be requested
            // again.
            arrVideosDownloading.Remove(marker);

            //Invoke onVideoDownloadFinish
            if (OnVideoDownloadFinish != null)
            {
                OnVideoDownloadFinish(marker.markerCode);
            }
        }
    }
    #endregion
}
