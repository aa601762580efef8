/*
 * Keeps the local marker database in step with a remote JSON list and downloads each marker's
 * iset, fset3 and fset files into persistent storage. Start fetches the JSON. ProcessJson then
 * either seeds the database or merges it by version, code and update date, deleting files of
 * markers that are no longer listed. It queues markers whose files are new, changed or incomplete
 * on disk. DownloadMarkers then starts one coroutine per file, and each coroutine persists its own
 * downloaded flag. When the last file is done, the state becomes DONE and OnAllMarkersDownloaded
 * fires. The database is a JSON file rewritten after every change, and other scenes read it
 * through the static GetMarkersDB.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MarkersController : MonoBehaviour
{

    /// <summary>
    /// A second instance destroys its own game object in Awake, so only the first one lives across
    /// scenes.
    /// </summary>
    public static MarkersController instance;

    public InputField txtDebug;

    // WebService
    public string webService;
    public string webServiceTest;
    public string serverFolderFsets;
    public string serverFolderFsetsTest;
    public bool enableTestServer;


    protected static string jsonDownloadedFileName = "DownloadedMarkers.json";
    /// <summary>
    /// Set in Start and again by every GetMarkersDB call; PersistMarkersDB writes to whatever value
    /// it holds.
    /// </summary>
    protected static string jsonDownloadedFullPath;

    // Events
    public onAllMarkersDownloaded OnAllMarkersDownloaded;
    public onJsonDownloadError OnJsonDownloadError;
    public onMarkerFileDownloadError OnMarkerFileDownloadError;


    public enum DownloadingStates
    {
        PRE_LOADING,
        DOWNLOADING,
        NETWORK_ERROR,
        DONE
    };
    public enum NetworkState
    {
        NO_INTERNET,
        CARRIER,
        WIFI
    }

    public DownloadingStates CurrentDownloadingState;
    public NetworkState CurrentNetworkState;

    public float GetDownloadProgress
    {
        get
        {
            if (CurrentDownloadingState == DownloadingStates.DOWNLOADING)
            {
                // Counts finished files, whether they succeeded or failed: with 6 files queued and
                // 2 still in flight, |2 - 6| / 6 gives about 0.67.
                float progress = (float)Math.Abs(filesToDownload.Count - totalFilesToDownload) / totalFilesToDownload;
                Debug.Log("Porcentaje: " + progress);
                return progress;
            }
            else if (CurrentDownloadingState == DownloadingStates.DONE)
                return 1;

            return 0;
        }
    }

    // Internal Vars
    int totalFilesToDownload;
    ArrayList markersToDownload = new ArrayList();
    /// <summary>
    /// Holds the URLs of files not yet finished; emptying it triggers completion.
    /// </summary>
    ArrayList filesToDownload = new ArrayList();

    void Awake()
    {
        // Runs before the singleton check, so a duplicate object is kept alive only until
        // DestroyObject removes it.
        DontDestroyOnLoad(this);

        if (instance == null)
            instance = this;
        else
            DestroyObject(gameObject);

        // Test Server
        if (enableTestServer)
        {
            webService = webServiceTest;
            serverFolderFsets = serverFolderFsetsTest;
        }

        #region Internet Reachability
        // Reachability is read once at startup; no shown code updates it later.
        if (Application.internetReachability == NetworkReachability.NotReachable)
            CurrentNetworkState = NetworkState.NO_INTERNET;
        else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            CurrentNetworkState = NetworkState.CARRIER;
        else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            CurrentNetworkState = NetworkState.WIFI;
        #endregion
    }


    // Use this for initialization
    void Start()
    {
        // Path
        jsonDownloadedFullPath = Path.Combine(GetPath(), jsonDownloadedFileName);

        StartCoroutine(DownloadJson(webService));
    }

    #region json
    /// <summary>
    /// Get the APPLICATION PATH where the files are copied
    /// </summary>
    public static string GetPath()
    {
        string path = Application.persistentDataPath;
        Debug.Log(path);
        return path;
    }

    #endregion

    #region Debug

    public void ShowContent()
    {
        string rootPath = GetPath();
        string[] files = Directory.GetFiles(rootPath);
        AddDebugText("Path: " + rootPath);
        foreach (string file in files)
        {
            AddDebugText(file);
        }
    }
    #endregion

    protected IEnumerator DownloadJson(string url)
    {
        using (WWW www = new WWW(url))
        {
            CurrentDownloadingState = DownloadingStates.PRE_LOADING;
            yield return www; // this will download the file

            // A download counts as successful only if there is no error and the body is not empty.
            if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
            {
                string json = www.text;
                ProcessJson(json);
            }
            else
            {
                CurrentDownloadingState = DownloadingStates.NETWORK_ERROR;
                OnJsonDownloadError();
                Debug.LogError("Error al recuperar el json desde internet");
            }
        }
    }

    /// <summary>
    /// Takes one of three paths. With no local database, it seeds from the JSON. If the JSON has a
    /// newer version, it wipes all files and reseeds. Otherwise it merges markers one by one.
    /// </summary>
    protected void ProcessJson(string data)
    {
        markersToDownload.Clear();
        filesToDownload.Clear();

        AddDebugText("JsonDownloadedIn: " + jsonDownloadedFullPath);

        // If it's the first initialization, we have to download all the files refeered in the json
        if (!File.Exists(jsonDownloadedFullPath))
        {
            InitData(data);
        }
        else
        {
            // Get the Markers from data, 
            MarkersList jsonMarkersList = JsonUtility.FromJson<MarkersList>(data);

            // Get markers already downloaded from file
            MarkersList dbMarkersList = GetMarkersDB();

            // For example, local version 2 against JSON version 3 deletes the database and every
            // fset, fset3, iset and mp4 file before downloading everything again.
            if (dbMarkersList.version < jsonMarkersList.version)
            {
                File.Delete(jsonDownloadedFullPath);

                DeleteByExtension("*.fset");
                DeleteByExtension("*.fset3");
                DeleteByExtension("*.iset");
                DeleteByExtension("*.mp4");

                InitData(data);
                return;
            }

            // Analize what markers contains the Json
            // If one of them is not contained in json, we have to add it
            foreach (MarkerInfo marker in jsonMarkersList.arrMarkers)
            {
                MarkerInfo dbMarker = dbMarkersList.Find(marker.markerCode);

                if (dbMarker == null)
                {
                    // Then create another space, and add
                    Array.Resize(ref dbMarkersList.arrMarkers, dbMarkersList.arrMarkers.Length + 1);
                    dbMarkersList.arrMarkers[dbMarkersList.arrMarkers.Length - 1] = marker;

                    // Add to files to download
                    AddMarkerToDownload(marker);
                }
                else if (marker.DateUpdated > dbMarker.DateUpdated)
                {
                    // Update Files
                    dbMarkersList.UpdateInfo(dbMarker.markerCode, marker);

                    // Add to files to download
                    AddMarkerToDownload(marker);
                }
            }

            // Analize what Markers are not present in the json, and remove its files
            ArrayList updatedMarkersList = new ArrayList();
            // Keeps only markers still listed in the JSON; dropped markers lose their fset, fset3
            // and iset files, but their mp4 stays.
            foreach (MarkerInfo dbMarker in dbMarkersList.arrMarkers)
            {
                MarkerInfo jsonMarker = jsonMarkersList.Find(dbMarker.markerCode);

                if (jsonMarker != null)
                {
                    // Sigue estando en el json
                    updatedMarkersList.Add(dbMarker);
                }
                else
                {
                    DeleteFile(dbMarker, "fset");
                    DeleteFile(dbMarker, "fset3");
                    DeleteFile(dbMarker, "iset");
                }
            }

            // Update database
            dbMarkersList.arrMarkers = new MarkerInfo[updatedMarkersList.Count];
            for (int i = 0; i < updatedMarkersList.Count; i++)
            {
                dbMarkersList.arrMarkers[i] = (MarkerInfo)updatedMarkersList[i];
            }

            Debug.Log("DB: " + dbMarkersList.ToString());
            // Must be written before CheckInconsistentsFiles, which reloads the database from
            // disk.
            PersistMarkersDB(dbMarkersList);

            // Check for inconsistent files files
            CheckInconsistentsFiles();

            // Start download threads
            DownloadMarkers();
        }
    }

    /// <summary>
    /// Analize local files and see if they are consistent with the data in json
    /// Sometimes the file can't be fully download, because interruption of the process
    /// (by closing the app) or any kind of exception
    /// </summary>
    private void CheckInconsistentsFiles()
    {
        // Resets a downloaded flag when its file is missing or the flag was already false, and
        // queues that marker unless it is already queued. This recovers files left behind by an
        // interrupted download.
        MarkersList markers = GetMarkersDB();

        foreach (MarkerInfo marker in markers.arrMarkers)
        {
            bool changedMarker = false;

            // Fset
            if (!FileExists(marker, "fset") || !marker.fsetDownloaded)
            {
                if (!markersToDownload.Contains(marker))
                {
                    marker.fsetDownloaded = false;
                    changedMarker = true;
                }
            }

            // Fset3
            if (!FileExists(marker, "fset3") || !marker.fset3Downloaded)
            {
                if (!markersToDownload.Contains(marker))
                {
                    marker.fset3Downloaded = false;
                    changedMarker = true;
                }
            }

            // Iset
            if (!FileExists(marker, "iset") || !marker.isetDownloaded)
            {
                if (!markersToDownload.Contains(marker))
                {
                    marker.isetDownloaded = false;
                    changedMarker = true;
                }
            }

            // Agregamos a la lista de descarga
            if (changedMarker)
                AddMarkerToDownload(marker);
        }
        // Persists the reset flags so completed coroutines update an accurate record.
        PersistMarkersDB(markers);
    }

    private void DeleteByExtension(string extensionWithPattern)
    {
        // The pattern matches only files directly in the persistent data folder.
        string[] files = Directory.GetFiles(GetPath(), extensionWithPattern);
        foreach (string file in files)
        {
            File.Delete(file);
        }
    }

    /// <summary>
    /// We have to init the data related with the download of the json for the first time
    /// </summary>
    /// <param name="data"></param>
    void InitData(string data)
    {
        // Writes the raw JSON as the database before reading it back, since GetMarkersDB loads
        // only from disk.
        File.WriteAllText(jsonDownloadedFullPath, data);

        MarkersList dbMarkersList = GetMarkersDB();
        foreach (MarkerInfo marker in dbMarkersList.arrMarkers)
        {
            AddMarkerToDownload(marker);
        }

        DownloadMarkers();
    }

    #region Markers

    private string GetFileFullInternetPath(MarkerInfo marker, string extension)
    {
        // Creamos la ruta al archivo a descargar
        string filename = marker.markerCode + "." + extension;
        // The server folder and the file name are joined with Path.Combine to build the download
        // URL.
        string url = Path.Combine(serverFolderFsets, filename);

        return url;
    }

    protected string GetFileCompletePath(MarkerInfo marker, string extension)
    {
        // Cargamos el archivo iset descargado
        string filename = marker.markerCode + "." + extension;
        string path = Path.Combine(GetPath(), filename);
        return path;
    }

    private static bool IsInsideBaseFolder(string path)
    {
        try
        {
            // Both paths are resolved to absolute form. A trailing separator is added so a sibling
            // folder whose name starts with the same text does not pass. Any exception during
            // resolution counts as outside.
            string basePath = Path.GetFullPath(GetPath());
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                basePath += Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }

    private void DeleteFile(MarkerInfo marker, string extension)
    {
        string path = GetFileCompletePath(marker, extension);
        // Deletes only a file that both resolves inside the data folder and exists there.
        if (IsInsideBaseFolder(path) && FileExists(marker, extension))
        {
            File.Delete(path);
        }
    }
    private bool FileExists(MarkerInfo marker, string extension)
    {
        string path = GetFileCompletePath(marker, extension);
        return IsInsideBaseFolder(path) && File.Exists(path);
    }


    private void AddMarkerToDownload(MarkerInfo marker)
    {
        markersToDownload.Add(marker);
    }

    private IEnumerator DownloadMarkerFromInternet(MarkerInfo marker, string fileExtension)
    {
        string url = GetFileFullInternetPath(marker, fileExtension);

        // Guardamos el archivo en la lista de descargas
        filesToDownload.Add(url);
        // StartCoroutine runs each coroutine up to its first yield right away, so every URL is
        // added before any download finishes.
        totalFilesToDownload = filesToDownload.Count;

        AddDebugText("Downloading : " + url);

        using (WWW www = new WWW(url))
        {
            yield return www; // this will download the file

            if (!string.IsNullOrEmpty(www.error))
            {
                AddDebugText("Error downloading " + marker.markerCode + ": " + www.error);

                // A failed file is still removed from the list below, so completion fires even
                // when some files fail.
                OnMarkerFileDownloadError(url);
            }
            else if (!IsInsideBaseFolder(GetFileCompletePath(marker, fileExtension)))
            {
                AddDebugText("Invalid file name for " + marker.markerCode);

                OnMarkerFileDownloadError(url);
            }
            else
            {
                byte[] bytes = www.bytes;
                string path = GetFileCompletePath(marker, fileExtension);

                File.WriteAllBytes(path, bytes);

                // Update DB
                MarkersList dbMarkersList = GetMarkersDB();
                MarkerInfo markerInDB = dbMarkersList.Find(marker.markerCode);

                // Extension matching ignores case.
                if (fileExtension.ToUpper().Equals("ISET"))
                {
                    markerInDB.isetDownloaded = true;
                }
                else if (fileExtension.ToUpper().Equals("FSET3"))
                {
                    markerInDB.fset3Downloaded = true;
                }
                else if (fileExtension.ToUpper().Equals("FSET"))
                {
                    markerInDB.fsetDownloaded = true;
                }

                PersistMarkersDB(dbMarkersList);
            }

            filesToDownload.Remove(url);
            if (filesToDownload.Count == 0)
            {
                InvokeAllMarkersDownloaded();
            }
        }


    }

    private void DownloadMarkers()
    {
        // Set before the empty check, so an empty queue moves straight on to DONE.
        CurrentDownloadingState = DownloadingStates.DOWNLOADING;

        if (markersToDownload.Count == 0)
        {
            Debug.Log("Markers up to date");
            InvokeAllMarkersDownloaded();
        }
        else
        {
            foreach (MarkerInfo marker in markersToDownload)
            {
                // Three coroutines per marker run at the same time.
                StartCoroutine(DownloadMarkerFromInternet(marker, "iset"));
                StartCoroutine(DownloadMarkerFromInternet(marker, "fset3"));
                StartCoroutine(DownloadMarkerFromInternet(marker, "fset"));
            }
        }
    }

    private void InvokeAllMarkersDownloaded()
    {
        CurrentDownloadingState = DownloadingStates.DONE;
        if (OnAllMarkersDownloaded != null)
        {
            OnAllMarkersDownloaded();
        }
    }

    public static void PersistMarkersDB(MarkersList markersDB)
    {
        string json = JsonUtility.ToJson(markersDB);
        // Overwrites the whole database file.
        File.WriteAllText(jsonDownloadedFullPath, json);
    }

    public static MarkersList GetMarkersDB()
    {
        // Recomputes the path so callers in other scenes can read the database without this
        // object's Start having run; the file must already exist.
        jsonDownloadedFullPath = Path.Combine(GetPath(), jsonDownloadedFileName);
        string data = File.ReadAllText(jsonDownloadedFullPath);
        return JsonUtility.FromJson<MarkersList>(data);
    }
    #endregion

    // Events
    #region Events
    protected void AddDebugText(string str)
    {
        // The debug field is optional; without it, messages go only to the log.
        if (txtDebug != null)
            txtDebug.text += "\n" + str;

        Debug.Log(str);
    }

    public delegate void onAllMarkersDownloaded();
    public delegate void onJsonDownloadError();
    public delegate void onMarkerFileDownloadError(string file);
    #endregion
}
