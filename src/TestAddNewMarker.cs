/*
 * Test scene checking that a marker added on the server gets downloaded. It clears the local
 * files, downloads a one-marker JSON, and checks the database and that marker's three files. It
 * then downloads a two-marker JSON and checks both markers' files. Each stage starts the next from
 * the OnAllMarkersDownloaded callback, and the results go to the debug field before the files are
 * cleaned up again.
 */
using System.IO;

public class TestAddNewMarker : BaseTest
{
    private string MarkerOnefset;
    private string MarkerOnefset3;
    private string MarkerOneiset;

    private string MarkerTwofset;
    private string MarkerTwofset3;
    private string MarkerTwoiset;


    // Use this for initialization
    void Start()
    {
        base.Start();
    }

    public override void RunTest()
    {
        // The paths are set before CleanFiles runs because CleanFiles reads these fields.
        MarkerOnefset = Path.Combine(GetPath(), "MARKER_ONE_JAN_2016.fset");
        MarkerOnefset3 = Path.Combine(GetPath(), "MARKER_ONE_JAN_2016.fset3");
        MarkerOneiset = Path.Combine(GetPath(), "MARKER_ONE_JAN_2016.iset");

        MarkerTwofset = Path.Combine(GetPath(), "MARKER_TWO_JAN_2016.fset");
        MarkerTwofset3 = Path.Combine(GetPath(), "MARKER_TWO_JAN_2016.fset3");
        MarkerTwoiset = Path.Combine(GetPath(), "MARKER_TWO_JAN_2016.iset");

        CleanFiles();

        string webService = "http://localhost/zira/OneMarkerJan2016.json";

        // Plain assignment replaces any handler already attached, so only this stage's check runs
        // for this download.
        OnAllMarkersDownloaded = checkEventOneMarker;

        StartCoroutine(DownloadJson(webService));
    }

    void checkEventOneMarker()
    {
        // Only the first stage clears the debug text; the second stage appends to it, so both
        // stages' results end up in one report.
        txtDebug.text = string.Empty;
        // Each check passes a failure message when its condition fails and string.Empty when it
        // passes.
        AddDebugText(GetMarkersDB().arrMarkers.Length != 1 ? "Tiene que existir un marcador en la base de datos" : string.Empty);
        AddDebugText(!File.Exists(MarkerOnefset) ? "No existe el archivo fset para el unico marcador existente" : string.Empty);
        AddDebugText(!File.Exists(MarkerOnefset3) ? "No existe el archivo fset3 para el unico marcador existente" : string.Empty);
        AddDebugText(!File.Exists(MarkerOneiset) ? "No existe el archivo iset para el unico marcador existente" : string.Empty);

        string webService = "http://localhost/zira/TwoMarkersJan2016.json";
        OnAllMarkersDownloaded = checkEventTwoMarker;
        StartCoroutine(DownloadJson(webService));
    }

    void checkEventTwoMarker()
    {
        AddDebugText(GetMarkersDB().arrMarkers.Length != 2 ? "Tienen que existir dos marcadores en la base de datos" : string.Empty);
        AddDebugText(!File.Exists(MarkerOnefset) ? "No existe el archivo fset para el marcador existente" : string.Empty);
        AddDebugText(!File.Exists(MarkerOnefset3) ? "No existe el archivo fset3 para el marcador existente" : string.Empty);
        AddDebugText(!File.Exists(MarkerOneiset) ? "No existe el archivo iset para el marcador existente" : string.Empty);
        AddDebugText(!File.Exists(MarkerTwofset) ? "No existe el archivo fset para el marcador existente" : string.Empty);
        AddDebugText(!File.Exists(MarkerTwofset3) ? "No existe el archivo fset3 para el marcador existente" : string.Empty);
        AddDebugText(!File.Exists(MarkerTwoiset) ? "No existe el archivo iset para el marcador existente" : string.Empty);

        AddDebugText("Tests ejecutado!");
        CleanFiles();
    }

    void CleanFiles()
    {
        // File.Delete does not throw when the file is absent, so the downloaded JSON needs no
        // existence check.
        File.Delete(jsonDownloadedFullPath);

        if (File.Exists(MarkerOnefset))
        {
            File.Delete(MarkerOnefset);
        }

        if (File.Exists(MarkerOnefset3))
        {
            File.Delete(MarkerOnefset3);
        }

        if (File.Exists(MarkerOneiset))
        {
            File.Delete(MarkerOneiset);
        }

        if (File.Exists(MarkerTwofset))
        {
            File.Delete(MarkerTwofset);
        }

        if (File.Exists(MarkerTwofset3))
        {
            File.Delete(MarkerTwofset3);
        }

        if (File.Exists(MarkerTwoiset))
        {
            File.Delete(MarkerTwoiset);
        }
    }
}
