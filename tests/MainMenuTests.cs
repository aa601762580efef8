/*
 * Tests the marker sync behind the main menu, mostly through Player.Sync followed by checks on
 * player.Database and the data folder. ChangeServerList edits the list the server returns, and
 * ServerFile and DataFile build paths on the server side and in the app's data folder. Each test
 * changes one side, syncs, and checks the other. The tests that use the menu scene time their
 * waits and button presses against the sync's progress.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// The main menu: the marker sync, the Play button, the message panel and the debug listing.
/// </summary>
public class MainMenuTests
{
    /// <summary>
    /// Each card has one file per extension, and tests build the expected paths as the marker code
    /// plus the extension.
    /// </summary>
    static readonly string[] Extensions = { "iset", "fset3", "fset" };

    [Fact]
    public void FirstRunStoresTheListAndDownloadsEveryCardFile()
    {
        using var player = new Player();
        player.Sync();

        MarkersList database = player.Database;
        Assert.Equal(5, database.arrMarkers.Length);
        Assert.All(database.arrMarkers, marker => Assert.True(marker.MarkerDownloaded));
        // Five markers times three extensions gives fifteen files that must all exist.
        Assert.All(database.arrMarkers.SelectMany(m => Extensions, (m, e) => player.DataFile(m.markerCode + "." + e)), file => Assert.True(File.Exists(file), file));
    }

    [Fact]
    public void LaterRunAddsUpdatesRemovesAndRepairsCards()
    {
        using var player = new Player();
        player.Sync();
        // Renaming ZZZ_RAYBOLT_RA to CARD_03 removes one card and adds another in a single change.
        // CARD_02's newer date makes its files download again.
        player.ChangeServerList(list =>
        {
            // ZZZ_RAYBOLT_RA leaves the list and CARD_03 joins it.
            list.Find("ZZZ_RAYBOLT_RA").markerCode = "CARD_03";
            list.Find("CARD_02").dateUpdated = "2017-03-01 10:00:00";
        });
        // CARD_03's server files are copies of CARD_01's so the new card has something to
        // download.
        foreach (string extension in Extensions)
        {
            File.Copy(player.ServerFile("fsets/CARD_01." + extension), player.ServerFile("fsets/CARD_03." + extension));
        }
        // Deleting one local file of an otherwise unchanged card checks that the sync repairs it.
        File.Delete(player.DataFile("CARD_01.fset"));

        string output = player.Sync();

        MarkersList database = player.Database;
        // Surviving cards keep their places and the new card goes last.
        Assert.Equal(new[] { "CARD_01", "CARD_02", "ZZZ_WOLFGANG_RA", "ZZZ_ZOMBIEF_RA", "CARD_03" }, database.arrMarkers.Select(m => m.markerCode));
        Assert.All(database.arrMarkers, marker => Assert.True(marker.MarkerDownloaded));
        Assert.Equal("2017-03-01 10:00:00", database.Find("CARD_02").dateUpdated);
        Assert.Contains("Downloading : http://localhost/ZIRA/fsets/CARD_02.iset", output);
        // The trailing newline limits the match to the .fset line, since ".fset" is also the start
        // of ".fset3".
        Assert.Contains("Downloading : http://localhost/ZIRA/fsets/CARD_01.fset\n", output);
        // A card that did not change on the server downloads nothing.
        Assert.DoesNotContain("fsets/ZZZ_WOLFGANG_RA", output);
        Assert.True(File.Exists(player.DataFile("CARD_01.fset")));
        Assert.True(File.Exists(player.DataFile("CARD_03.fset3")));
        Assert.False(File.Exists(player.DataFile("ZZZ_RAYBOLT_RA.iset")));
    }

    [Fact]
    public void UnchangedListDownloadsNothing()
    {
        using var player = new Player();
        player.Sync();

        string output = player.Sync();

        Assert.Contains("Markers up to date", output);
        Assert.DoesNotContain("Downloading", output);
    }

    [Fact]
    public void HigherVersionWipesEveryFileAndStartsOver()
    {
        using var player = new Player();
        player.Sync();
        // A video on disk shows that the wipe also removes files that are not card files.
        File.WriteAllText(player.DataFile("CARD_01.mp4"), "old video");
        player.ChangeServerList(list => list.version = 2);

        string output = player.Sync();

        Assert.Equal(2, player.Database.version);
        Assert.False(File.Exists(player.DataFile("CARD_01.mp4")));
        // Fifteen is five cards times three extensions, all downloaded again after the wipe.
        Assert.Equal(15, output.Split('\n').Count(line => line.StartsWith("Downloading : ")));
        Assert.All(player.Database.arrMarkers, marker => Assert.True(marker.MarkerDownloaded));
    }

    [Fact]
    public void MissingServerFileIsReportedAndTheSyncStillEnds()
    {
        using var player = new Player();
        // The file is deleted before any sync, so the first menu sync finds it missing.
        File.Delete(player.ServerFile("fsets/CARD_02.fset3"));

        string output = player.Play("MainMenu", "wait 0.5", "send MainUI btnPlay_click", "wait 0.1", "show ARController");

        Assert.Contains("Cannot download file: http://localhost/ZIRA/fsets/CARD_02.fset3", output);
        // Only that file's flag stays false. The scene still opens, but creates no marker for
        // CARD_02.
        Assert.False(player.Database.Find("CARD_02").fset3Downloaded);
        Assert.Contains("Scene loaded: GameRA", output);
        Assert.DoesNotContain("tag=CARD_02", output);
    }

    [Fact]
    public void ServerErrorPageIsNotSavedAsACardFile()
    {
        using var player = new Player();
        using IDisposable fault = Player.ServerError("/ZIRA/fsets/");

        string output = player.Sync();

        Assert.Contains("Cannot download file: http://localhost/ZIRA/fsets/CARD_01.iset", output);
        // With every card request answering 500, no card counts as downloaded and no response body
        // is written to disk.
        Assert.All(player.Database.arrMarkers, marker => Assert.False(marker.MarkerDownloaded));
        Assert.False(File.Exists(player.DataFile("CARD_01.iset")));
    }

    [Fact]
    public void PlayWithoutServerShowsTheNoConnectionMessage()
    {
        using var player = new Player(server: false);

        // Without a server, pressing Play shows the no-connection text from Messages, hides the
        // loading panel and never loads GameRA.
        string output = player.Play("MainMenu", "wait 0.2", "send MainUI btnPlay_click", "wait 0.1", "show txtMessage", "show PnlLoading");

        Assert.Contains("text=\"" + Messages.NO_ACTIVE_INTERNET_CONNECTION + "\"", Player.Shown(output, "txtMessage").Single());
        Assert.StartsWith("PnlLoading active=False", Player.Shown(output, "PnlLoading").Single());
        Assert.DoesNotContain("Scene loaded: GameRA", output);
    }

    [Fact]
    public void PlayWhileDownloadingShowsProgressThenOpensTheArScene()
    {
        using var player = new Player();

        // The 0.03 s waits press Play while the sync is still running. The loading panel shows a
        // whole-number percentage and MainUI is hidden. The last 0.1 s wait is enough for the sync
        // to end and GameRA to load.
        string output = player.Play("MainMenu", "wait 0.03", "send MainUI btnPlay_click", "wait 0.03", "show PnlLoading", "show TxtLoading", "show MainUI", "wait 0.1");

        Assert.StartsWith("PnlLoading active=True", Player.Shown(output, "PnlLoading").Single());
        Assert.Matches("text=\"\\d+ %\"", Player.Shown(output, "TxtLoading").Single());
        Assert.StartsWith("MainUI active=False", Player.Shown(output, "MainUI").Single());
        Assert.Contains("Scene loaded: GameRA", output);
    }

    [Fact]
    public void PlayAfterTheSyncOpensTheArScene()
    {
        using var player = new Player();

        string output = player.Play("MainMenu", "wait 0.5", "send MainUI btnPlay_click", "wait 0.1");

        Assert.Contains("Scene loaded: GameRA", output);
    }

    [Fact]
    public void CloseButtonHidesTheMessagePanel()
    {
        using var player = new Player(server: false);

        // Without a server the message panel is already shown 0.2 s after start; btnClose_click
        // hides it.
        string output = player.Play("MainMenu", "wait 0.2", "show PnlMessage", "send PnlMessage btnClose_click", "show PnlMessage");

        string[] shown = Player.Shown(output, "PnlMessage");
        Assert.StartsWith("PnlMessage active=True", shown[0]);
        Assert.StartsWith("PnlMessage active=False", shown[1]);
    }

    [Fact]
    public void ShowContentListsTheDataFolder()
    {
        using var player = new Player();

        // ShowContent writes the data path and the full path of each file in the data folder into
        // txtDebug.
        string output = player.Play("MainMenu", "wait 0.5", "send MarkersController ShowContent", "show txtDebug");

        string listing = Player.Shown(output, "txtDebug").Single();
        Assert.Contains("Path: " + player.Data, listing);
        Assert.Contains(player.DataFile("CARD_01.iset"), listing);
        Assert.Contains(player.DataFile("DownloadedMarkers.json"), listing);
    }
}
