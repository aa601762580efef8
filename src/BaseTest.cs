/*
 * Base for the marker download test scenes: Awake sets the service and file-set server locations,
 * Start binds the debug field and the downloaded JSON path, and each subclass supplies RunTest.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public abstract class BaseTest : MarkersController
{
    void Awake()
    {
        webService = "http://localhost/ZIRA/markers.json";
        serverFolderFsets = "http://localhost/ZIRA/fsets/";
    }

    // Use this for initialization
    protected void Start()
    {
        txtDebug = GameObject.Find("txtDebug").GetComponent<InputField>();
        // Subclasses read this path when they delete the downloaded JSON between runs.
        jsonDownloadedFullPath = Path.Combine(GetPath(), jsonDownloadedFileName);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public abstract void RunTest();

}
