/*
 * Builds the AR scene from the locally stored marker database. For each marker whose files are
 * downloaded, it adds an NFT ARMarker component to the AR controller and instantiates a content
 * prefab under the scene root. The prefab's MarkerController then links the tracked object, the
 * video player and the marker data. Awake shows only the loading panel while this runs. Start then
 * launches AR in a coroutine and swaps to the game UI and instructions. Content objects are named
 * "Marker_" plus the marker code, which is the name MarkerEvents looks up when a marker is found.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;


public class GameController : MonoBehaviour {

    // Prefab
    public GameObject pnlInstrucciones;
    public GameObject pnlLoading;
    public GameObject pnlUIGame;
    public ARController ArController;
    public GameObject SceneRoot;
    public GameObject MarkerPrefab;

    public VideoDownloadManager videoDownloadManager;
    public MarkerEvents markerEvents;

    void Awake()
    {
        pnlInstrucciones.SetActive(false);
        pnlUIGame.SetActive(false);
        pnlLoading.SetActive(true);

        // Add AR markers to list
        MarkersList markers = MarkersController.GetMarkersDB();
        Debug.Log(markers.ToString());

        // Add AR markers instances
        foreach (MarkerInfo marker in markers.arrMarkers)
        {
            // Markers with incomplete downloads get no ARMarker and no content object, so they
            // cannot be tracked in this scene.
            if (marker.MarkerDownloaded)
            {
                // Create New AR Marker and add to list
                ARMarker arMarker = ((ARMarker)ArController.gameObject.AddComponent(typeof(ARMarker)));
                arMarker.MarkerType = MarkerType.NFT;
                arMarker.Tag = marker.markerCode;
                arMarker.NFTDataName = marker.markerCode;
            
                // Create New MarkerContent
                GameObject markerContent = Instantiate(MarkerPrefab, SceneRoot.transform);
                markerContent.name = "Marker_" + marker.markerCode;
                // MarkerTag must equal the ARMarker Tag set above, so the tracked object follows
                // that marker; its found and lost events go to the MarkerEvents object.
                ARTrackedObject arTrackedObject = markerContent.GetComponent<ARTrackedObject>();
                arTrackedObject.eventReceiver = markerEvents.gameObject;
                arTrackedObject.MarkerTag = marker.markerCode;

                VideoPlayer videoPlayer = markerContent.GetComponentInChildren<VideoPlayer>();
                MarkerController markerController = markerContent.GetComponent<MarkerController>();
                markerController.arMarker = arMarker;
                markerController.video = videoPlayer;
                markerController.markerInfo = marker;
            }
        }
    }

    void Start()
    {
        StartCoroutine(StartAr());
    }

    IEnumerator StartAr()
    {
        ArController.SetContentForScreenOrientation(false);
        ArController.StartAR();

        // The panels change only after AR has started and the frame has finished.
        yield return new WaitForEndOfFrame();
        pnlUIGame.SetActive(true);
        pnlLoading.SetActive(false);
        pnlInstrucciones.SetActive(true);
    }
}
