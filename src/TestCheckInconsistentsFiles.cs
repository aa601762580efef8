/*
 * Test scene checking that a second download repairs local files that no longer match the
 * database. After the first two-marker download it deletes marker one's iset, marks the second
 * marker's fset as not downloaded and overwrites that fset with placeholder text. It then
 * downloads the same JSON again. The final check expects every file back and the fset content to
 * differ from the placeholder.
 */
using System.IO;
using UnityEngine;

public class TestCheckInconsistentsFiles : BaseTest
{
    private string MarkerOnefset;
    private string MarkerOnefset3;
    private string MarkerOneiset;

    private string MarkerTwofset;
    private string MarkerTwofset3;
    private string MarkerTwoiset;

    /// <summary>
    /// Placeholder written over the second marker's fset. If it is still there after the second
    /// download, the test reports that the marker was not refreshed.
    /// </summary>
    private string contenidoNuevo = "este es el contenido del archivo";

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

        CleanFiles();

        string webService = "http://localhost/zira/TwoMarkersJan2016.json";

        OnAllMarkersDownloaded = checkEventTwoMarker;

        StartCoroutine(DownloadJson(webService));
    }

    void checkEventTwoMarker()
    {
        txtDebug.text = string.Empty;

        // The final check expects this file back, so the second download has to restore a file
        // deleted while the database entry was left unchanged.
        if (File.Exists(MarkerOneiset))
        {
            File.Delete(MarkerOneiset);
        }

        // Modifico el JSON para ver si se actualiza el fset que fue modificado
        MarkersList markers = GetMarkersDB();
        // The cleared flag is persisted before the file is overwritten, so the database and the
        // disk disagree in a known way when the second download starts.
        markers.arrMarkers[1].fsetDownloaded = false;
        PersistMarkersDB(markers);

        // Escribo en el archivo fset y luego se deberia actualizar
        File.WriteAllText(GetFileCompletePath(markers.arrMarkers[1], "fset"), contenidoNuevo);

        string webService = "http://localhost/zira/TwoMarkersJan2016.json";



        // This is the same JSON as the first download, so only the local state differs between the
        // two runs.
        OnAllMarkersDownloaded = checkUpdatedMarker;

        StartCoroutine(DownloadJson(webService));
    }

    void checkUpdatedMarker()
    {
        AddDebugText(GetMarkersDB().arrMarkers.Length != 2 ? "Tienen que existir dos marcadores en la base de datos" : string.Empty);
        AddDebugText(!File.Exists(MarkerOnefset) ? "No existe el archivo fset para el marcador existente" : string.Empty);
        AddDebugText(!File.Exists(MarkerOnefset3) ? "No existe el archivo fset3 para el marcador existente" : string.Empty);
        AddDebugText(!File.Exists(MarkerOneiset) ? "No existe el archivo iset para el marcador existente" : string.Empty);
        AddDebugText(!File.Exists(MarkerTwofset) ? "No existe el archivo fset para el marcador existente" : string.Empty);
        AddDebugText(!File.Exists(MarkerTwofset3) ? "No existe el archivo fset3 para el marcador existente" : string.Empty);
        AddDebugText(!File.Exists(MarkerTwoiset) ? "No existe el archivo iset para el marcador existente" : string.Empty);
        AddDebugText(!File.Exists(MarkerTwoiset) ? "No existe el archivo iset para el marcador existente" : string.Empty);

        // Reads the file back through the database entry at index 1, the same lookup used to write
        // the placeholder.
        string contenido = File.ReadAllText(GetFileCompletePath(GetMarkersDB().arrMarkers[1], "fset"));

        Debug.Log(contenido);
        Debug.Log(contenidoNuevo);

        // Equal content means the fset was left as written, so the failure message is reported.
        AddDebugText(contenido == contenidoNuevo ? "No se actualizo el marcador cuando el booleano era falso." : string.Empty);
        AddDebugText("Tests ejecutado!");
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
