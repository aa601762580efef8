/*
 * Test scene checking that a marker dropped from the server list is removed locally. It downloads
 * a two-marker JSON and checks both markers' files. It then downloads a one-marker JSON and
 * expects one database entry with code MARKER_ONE_JAN_2016, that marker's three files kept, and
 * the second marker's three files gone. The stages chain through OnAllMarkersDownloaded, and the
 * files are deleted at the end.
 */
using System.IO;

public class TestMarkerRemovedOnServer : BaseTest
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
        MarkerOnefset = Path.Combine(GetPath(), "MARKER_ONE_JAN_2016.fset");
        MarkerOnefset3 = Path.Combine(GetPath(), "MARKER_ONE_JAN_2016.fset3");
        MarkerOneiset = Path.Combine(GetPath(), "MARKER_ONE_JAN_2016.iset");

        MarkerTwofset = Path.Combine(GetPath(), "MARKER_TWO_JAN_2016.fset");
        MarkerTwofset3 = Path.Combine(GetPath(), "MARKER_TWO_JAN_2016.fset3");
        MarkerTwoiset = Path.Combine(GetPath(), "MARKER_TWO_JAN_2016.iset");

        // Starts from an empty local state, so files left by earlier runs don't affect the checks.
        CleanFiles();

        string webService = "http://localhost/zira/TwoMarkersJan2016.json";
        // Assignment replaces any earlier handler, so only this stage's check is attached for this
        // download.
        OnAllMarkersDownloaded = checkEventTwoMarker;
        StartCoroutine(DownloadJson(webService));
    }

    void checkEventTwoMarker()
    {
        txtDebug.text = string.Empty;
        AddDebugText(GetMarkersDB().arrMarkers.Length != 2 ? "Tienen que existir dos marcadores en la base de datos" : string.Empty);
        AddDebugText(!File.Exists(MarkerOnefset) ? "No existe el archivo fset para el marcador existente" : string.Empty);
        AddDebugText(!File.Exists(MarkerOnefset3) ? "No existe el archivo fset3 para el marcador existente" : string.Empty);
        AddDebugText(!File.Exists(MarkerOneiset) ? "No existe el archivo iset para el marcador existente" : string.Empty);
        AddDebugText(!File.Exists(MarkerTwofset) ? "No existe el archivo fset para el marcador existente" : string.Empty);
        AddDebugText(!File.Exists(MarkerTwofset3) ? "No existe el archivo fset3 para el marcador existente" : string.Empty);
        AddDebugText(!File.Exists(MarkerTwoiset) ? "No existe el archivo iset para el marcador existente" : string.Empty);

        // The second stage starts from inside the first stage's callback, so the two downloads run
        // one after another.
        string webService = "http://localhost/zira/OneMarkerJan2016.json";
        OnAllMarkersDownloaded = checkEventOneMarker;
        StartCoroutine(DownloadJson(webService));
    }

    void checkEventOneMarker()
    {
        // The debug text is not cleared here, so these results follow the first stage's lines.
        AddDebugText(GetMarkersDB().arrMarkers.Length != 1 ? "Tiene que existir un marcador en la base de datos" : string.Empty);
        AddDebugText(!File.Exists(MarkerOnefset) ? "No existe el archivo fset para el unico marcador existente" : string.Empty);
        AddDebugText(!File.Exists(MarkerOnefset3) ? "No existe el archivo fset3 para el unico marcador existente" : string.Empty);
        AddDebugText(!File.Exists(MarkerOneiset) ? "No existe el archivo iset para el unico marcador existente" : string.Empty);
        // The length guard keeps the index from failing on an empty list; that case is already
        // reported by the length check above.
        AddDebugText(GetMarkersDB().arrMarkers.Length > 0 && !GetMarkersDB().arrMarkers[0].markerCode.Equals("MARKER_ONE_JAN_2016") ? "MARKER_ONE_JAN_2016 expected" : string.Empty);

        // These checks are inverted: a file that still exists counts as the failure.
        AddDebugText(File.Exists(MarkerTwofset) ? "Los archivos del marcador eliminado no fueron eliminados del disco" : string.Empty);
        AddDebugText(File.Exists(MarkerTwofset3) ? "Los archivos del marcador eliminado no fueron eliminados del disco" : string.Empty);
        AddDebugText(File.Exists(MarkerTwoiset) ? "Los archivos del marcador eliminado no fueron eliminados del disco" : string.Empty);

        AddDebugText("Tests ejecutado!");
        // Runs after the checks so the next test starts without these files.
        CleanFiles();
    }

    void CleanFiles()
    {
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
