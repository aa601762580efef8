/*
 * Test scene for a first install. Starting with no local marker files or downloaded JSON, it
 * downloads a one-marker list and checks three things: the database holds one marker, that
 * marker's fset, fset3 and iset files exist, and it is flagged as downloaded. It then deletes the
 * files again.
 */
using System.IO;

public class TestAppFirstInstallation : BaseTest
{
    private string fset;
    private string fset3;
    private string iset;

    // Use this for initialization
    void Start()
    {
        base.Start();
    }

    public override void RunTest()
    {
        fset = Path.Combine(GetPath(), "ONE_MARKER_JAN_2015.fset");
        fset3 = Path.Combine(GetPath(), "ONE_MARKER_JAN_2015.fset3");
        iset = Path.Combine(GetPath(), "ONE_MARKER_JAN_2015.iset");

        CleanFiles();

        string webService = "http://localhost/zira/OneMarkerJan2015.json";

        // += adds to whatever handler is already attached, so each RunTest call attaches
        // checkEvent one more time.
        OnAllMarkersDownloaded += checkEvent;

        StartCoroutine(DownloadJson(webService));
    }

    void checkEvent()
    {
        // Clears earlier output before this run's checks are appended.
        txtDebug.text = string.Empty;

        AddDebugText(GetMarkersDB().arrMarkers.Length != 1 ? "Tiene que existir un marcador en la base de datos" : string.Empty);
        AddDebugText(!File.Exists(fset) ? "No existe el archivo fset para el unico marcador existente" : string.Empty);
        AddDebugText(!File.Exists(fset3) ? "No existe el archivo fset3 para el unico marcador existente" : string.Empty);
        AddDebugText(!File.Exists(iset) ? "No existe el archivo iset para el unico marcador existente" : string.Empty);
        // An empty list is already reported by the length check above.
        AddDebugText(GetMarkersDB().arrMarkers.Length > 0 && !GetMarkersDB().arrMarkers[0].MarkerDownloaded ? "El marcador deberia estar marcado como completo" : string.Empty);

        AddDebugText("Tests ejecutado!");
        CleanFiles();
    }

    void CleanFiles()
    {
        // Called both before the download and after the checks, so the next run starts with no
        // local files.
        File.Delete(jsonDownloadedFullPath);

        if (File.Exists(fset))
        {
            File.Delete(fset);
        }

        if (File.Exists(fset3))
        {
            File.Delete(fset3);
        }

        if (File.Exists(iset))
        {
            File.Delete(iset);
        }
    }
}
