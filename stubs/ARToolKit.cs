// Stand-in for ARToolKit for Unity: no camera and no tracking. The host says which printed cards
// the camera sees; a tracked object tells its event receiver when its marker is found or lost.
using System.Linq;
using UnityEngine;

public enum MarkerType
{
    NFT
}

public class ARController : MonoBehaviour
{
    public bool Running { get; private set; }

    public void StartAR()
    {
        Running = true;
        Debug.Log("AR started");
    }

    public void SetContentForScreenOrientation(bool cameraIsFrontFacing)
    {
    }
}

public class ARMarker : MonoBehaviour
{
    public MarkerType MarkerType;
    public string Tag;
    public string NFTDataName;
    public float NFTWidth;
    public float NFTHeight;

    /// <summary>
    /// Whether the camera sees the card; set by the host.
    /// </summary>
    public bool Visible;
}

public class ARTrackedObject : MonoBehaviour
{
    public GameObject eventReceiver;
    public string MarkerTag;

    bool _visible;

    void Update()
    {
        ARMarker marker = FindObjectsOfType<ARMarker>().FirstOrDefault(m => m.Tag == MarkerTag);
        bool visible = marker != null && marker.Visible && FindObjectsOfType<ARController>().Any(c => c.Running);
        if (visible != _visible && eventReceiver != null)
        {
            _visible = visible;
            eventReceiver.SendMessage(visible ? "OnMarkerFound" : "OnMarkerLost", marker);
        }
    }
}
