/*
 * Receives tracking events from every marker's tracked object. A found marker either opens one of
 * three minigame scenes by tag, or hides the scanner and starts that marker's video and audio. A
 * lost marker brings the scanner back and stops the audio.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MarkerEvents : MonoBehaviour {

	public GameObject Scanner;
    AudioSource audioSource;

    // Use this for initialization
    void Start () {		
        audioSource = GetComponentInChildren<AudioSource>();		
	}
	
	// Update is called once per frame
	void Update () {
	}

    void OnMarkerFound(ARMarker marker)
    {
        Debug.Log("Marker found: " + marker.Tag.ToUpper());

        // Tags are compared upper-cased, so matching ignores case; the two Raybolt tags lead to
        // the same scene.
        if (marker.Tag.ToUpper().Equals("ZZZ_ZOMBIEF_RA")) {
            SceneManager.LoadScene("MinigameZombief");
            return;
        }
        if (marker.Tag.ToUpper().Equals("ZZZ_WOLFGANG_RA")) {
            SceneManager.LoadScene("MinigameWolf");
            return;
        }
        if (marker.Tag.ToUpper().Equals("ZZZ_RAYBOLT_RA") || marker.Tag.ToUpper().Equals("ZZZ_RAYBOLT_RA1")) {
            SceneManager.LoadScene("MinigameRaybolt");
            return;
        }

        Scanner.SetActive(false);

        // Obtenemos el marker
        GameObject markerGO = GameObject.Find("Marker_" + marker.Tag);
        MarkerController markerController = markerGO.GetComponent<MarkerController>();

        markerController.PlayVideo();

        audioSource.Play();
    }

    void OnMarkerLost(ARMarker marker)
    {
        Scanner.SetActive(true);
        audioSource.Stop();
    }

    void OnMarkerTracked(ARMarker marker)
    {
       
    }
}
