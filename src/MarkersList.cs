/*
 * Serializable marker database: a version number and a MarkerInfo array, with text output, lookup
 * and replacement by markerCode.
 */
using UnityEngine;
using System.Linq;

[System.Serializable]
public class MarkersList
{
    public int version;
    public MarkerInfo[] arrMarkers;

    public override string ToString()
    {
        var result = string.Empty;

        foreach (var item in arrMarkers)
        {
            result += "\n" + item.ToString();
        }

        return result;
    }

    public MarkerInfo Find(string markerCode)
    {
        // Returns the first match, or null when no marker has the code.
        return arrMarkers.FirstOrDefault(o => o.markerCode.Equals(markerCode));
    }

    /// <summary>
    /// Replaces only the first entry with the code and does nothing if none matches. It never adds
    /// an entry.
    /// </summary>
    public void UpdateInfo(string markerCode, MarkerInfo marker)
    {
        for (int i = 0; i < arrMarkers.Length; i++)
        {
            if (arrMarkers[i].markerCode.Equals(markerCode))
            {
                arrMarkers[i] = marker;
                return;
            }
        }
    }
}
