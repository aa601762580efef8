/*
 * Serializable record of one AR marker as kept in MarkersList: ids, URLs, sizes, date strings and
 * three download flags for the marker data files. LocalVideoPath is the markerCode plus ".mp4"
 * under persistentDataPath. MarkerDownloaded is true only when all three flags are set. The
 * DateTime properties parse their strings on every read with Convert.ToDateTime, which throws on
 * text it cannot parse and returns DateTime.MinValue for null.
 */
using UnityEngine;
using System;
using System.IO;

[System.Serializable]
public class MarkerInfo
{
    public int id;
    public string name;
    public string markerCode;
    public string markerImageUrl;
    public float imageSize;
    public string videoUrl;
    public float videoSize;
    public string dateCreated;
    public string dateUpdated;
	public bool fsetDownloaded;
	public bool fset3Downloaded;
	public bool isetDownloaded;
    /// <summary>
    /// MarkerController compares this with dateUpdated to decide whether the local video file is
    /// stale.
    /// </summary>
    public string dateVideoUpdated;

    public string LocalVideoPath { get { return Path.Combine(Application.persistentDataPath,markerCode+".mp4"); } }
	public bool MarkerDownloaded { get { return fset3Downloaded && fsetDownloaded && isetDownloaded ; } }

    public DateTime DateCreated
    {
        get
        {
            return Convert.ToDateTime(dateCreated);
        }
    }

    public DateTime DateUpdated
    {
        get
        {
            return Convert.ToDateTime(dateUpdated);
        }
    }

    public DateTime DateVideoUpdated
    {
        get
        {
            return Convert.ToDateTime(dateVideoUpdated);
        }
    }

    public override string ToString()
    {
        // This reads DateCreated and DateUpdated, so it fails when either date string cannot be
        // parsed.
        return string.Format("[MarkerInfo: id={0}, name={1}, markerCode={2}, markerImageUrl={3}, imageSize={4}, videoUrl={5}, videoSize={6}, dateCreated={7}, dateUpdated={8}, DateCreated={9}, DateUpdated={10} ]", id, name, markerCode, markerImageUrl, imageSize, videoUrl, videoSize, dateCreated, dateUpdated, DateCreated, DateUpdated);
    }

}
