/*
 * Plays a marker's video on its AR marker. PlayVideo deletes the local file when the marker's
 * recorded video date differs from its update date. If no file remains, it starts the player and
 * asks VideoDownloadManager to download one. If a file exists, it goes straight to the finish
 * handler. That handler, also subscribed to the manager's finish event, ignores other codes and
 * runs SetVideo. SetVideo records the video as current in the stored markers database, points the
 * player at the local file, and sizes it to the marker.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Video;
using System;
using System.IO;

public class MarkerController : MonoBehaviour
{
    public VideoPlayer video;
    public ARMarker arMarker;
    public MarkerInfo markerInfo;

    /// <summary>
    /// Makes the first PlayVideo without a file run StartInitVideo. Later calls only resume
    /// playback.
    /// </summary>
    bool _initialized;

    void Awake()
    {
        // The events carry a marker code, and each handler returns early for codes other than this
        // controller's marker.
        VideoDownloadManager.Instance.OnVideoDownloadError += VideoDownloadError;
        VideoDownloadManager.Instance.OnVideoDownloadFinish += VideoDownloadFinish;
    }

    void Start()
    {


    }

    IEnumerator StartInitVideo()
    {
        // The player stays hidden while it is scaled and started, and is shown one frame after
        // Play.
        video.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        video.gameObject.SetActive(false);

        Vector3 localScale = video.transform.localScale;
        // For example, a width of 100 gives an x and z scale of 100 / 10 × 0.2 = 2, so this scale
        // is square.
        localScale.x = arMarker.NFTWidth / 10 * 0.2f;
        localScale.z = localScale.x;
        video.transform.localScale = localScale;

        // Places the video at the centre of the marker.
        video.transform.localPosition = new Vector3(arMarker.NFTWidth / 2, arMarker.NFTHeight / 2, 0);

        video.Play();

        yield return new WaitForEndOfFrame();
        video.gameObject.SetActive(true);
    }

    void VideoDownloadFinish(string code)
    {
        // The same handler serves both the manager's event and the direct call from PlayVideo.
        if (!code.Equals(markerInfo.markerCode))
        {
            return;
        }

        StartCoroutine(SetVideo());
    }

    IEnumerator SetVideo()
    {
        video.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        video.gameObject.SetActive(false);

        MarkersList db = MarkersController.GetMarkersDB();

        MarkerInfo mkInfo = db.Find(markerInfo.markerCode);
        // Marking the stored entry as current keeps the next PlayVideo from deleting the file. The
        // in-memory copy is updated below for the same reason.
        mkInfo.dateVideoUpdated = mkInfo.dateUpdated;

        MarkersController.PersistMarkersDB(db);

        markerInfo.dateVideoUpdated = markerInfo.dateUpdated;

        video.url = markerInfo.LocalVideoPath;
        video.Prepare();
        video.Play();

        Vector3 localScale = video.transform.localScale;
        // This scale follows the marker's proportions. For example, 100 × 80 gives 10 on x and 8
        // on z.
        localScale.x = arMarker.NFTWidth / 10;
        localScale.z = arMarker.NFTHeight / 10;
        video.transform.localScale = localScale;

        video.transform.localPosition = new Vector3(arMarker.NFTWidth / 2, arMarker.NFTHeight / 2, 0);

        yield return new WaitForEndOfFrame(); 
        video.gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();
    }

    void VideoDownloadError(string code, string error)
    {
        if (!code.Equals(markerInfo.markerCode))
        {
            return;
        }
    }

    public void PlayVideo()
    {
        // The dates are compared as raw strings, and any difference counts as stale.
        if (markerInfo.dateVideoUpdated != markerInfo.dateUpdated &&
           File.Exists(markerInfo.LocalVideoPath))
        {
            File.Delete(markerInfo.LocalVideoPath);
        }


        if (!File.Exists(markerInfo.LocalVideoPath))
        {
            if (!_initialized)
            {
                _initialized = true;
                StartCoroutine(StartInitVideo());
            }
            else
            {
                video.Play();
            }
            VideoDownloadManager.Instance.DownloadVideo(markerInfo);
        }
        else
        {
            // An existing file skips the download and goes to the same path the finish event uses.
            VideoDownloadFinish(markerInfo.markerCode);
        }

    }

    void Update()
    {

    }
}
