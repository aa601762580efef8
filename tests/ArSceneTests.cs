/*
 * Drives the GameRA scene through scripted Player runs and checks its markers, video cards,
 * minigame cards, instructions panel and return to the main menu. Most tests call Sync first so
 * the card files and database exist. Play then takes a start scene and a list of commands and
 * returns everything logged. Player.Shown picks out the dumps for one object, in the order the
 * show commands ran, so each array index matches one show command.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// The AR scene: its start, video cards, minigame cards, the instructions and the way back to the
/// menu.
/// </summary>
public class ArSceneTests
{
    /// <summary>
    /// The log line a CARD_01 video download prints; its presence or absence tells a fresh download
    /// apart from a play of the copy already on disk.
    /// </summary>
    const string VideoDownload = "Downloading : http://localhost/ZIRA/videos/CARD_01.mp4";

    [Fact]
    public void SceneStartMakesOneMarkerPerDownloadedCardAndStartsAr()
    {
        using var player = new Player();
        player.Sync();
        // The first Sync leaves every card complete. Deleting one CARD_02 file on the server and
        // then moving its date forward makes the second Sync fetch CARD_02 again and fail, so
        // CARD_02 ends up incomplete.
        File.Delete(player.ServerFile("fsets/CARD_02.iset"));
        player.ChangeServerList(list => list.Find("CARD_02").dateUpdated = "2017-03-01 10:00:00");
        player.Sync();

        // The 0.1 s wait lets the scene start before the show commands dump its state.
        string output = player.Play("GameRA", "wait 0.1", "show ARController", "show Marker_CARD_01", "show PnlLoading", "show PnlUIGame", "show PnlInstructions");

        Assert.Contains("AR started", output);
        // Skip(1) drops the first line of the ARController dump, leaving one line per marker; the
        // tag is the text after "tag=" up to the next space.
        string[] markers = Player.Shown(output, "ARController").Single().Split('\n').Skip(1).ToArray();
        // The markers follow database order with CARD_02 missing, since it is the only card whose
        // files are incomplete.
        Assert.Equal(new[] { "CARD_01", "ZZZ_WOLFGANG_RA", "ZZZ_ZOMBIEF_RA", "ZZZ_RAYBOLT_RA" }, markers.Select(line => line.Split("tag=")[1].Split(' ')[0]));
        Assert.StartsWith("Marker_CARD_01 active=True", Player.Shown(output, "Marker_CARD_01").Single());
        Assert.StartsWith("PnlLoading active=False", Player.Shown(output, "PnlLoading").Single());
        Assert.StartsWith("PnlUIGame active=True", Player.Shown(output, "PnlUIGame").Single());
        Assert.StartsWith("PnlInstructions active=True", Player.Shown(output, "PnlInstructions").Single());
    }

    [Fact]
    public void VideoCardDownloadsItsVideoThenPlaysIt()
    {
        using var player = new Player();
        player.Sync();

        // The 0.3 s wait gives the download time to finish before the Video dump. Hiding the
        // marker afterwards produces the second Scanner and MarkerSound dumps, with the scanner
        // back and the sound stopped.
        string output = player.Play("GameRA", "wait 0.1", "marker show CARD_01", "wait 0.3", "show Marker_CARD_01/Video", "show Scanner", "show MarkerSound",
            "marker hide CARD_01", "wait 0.1", "show Scanner", "show MarkerSound");

        Assert.Contains(VideoDownload, output);
        Assert.Contains("url=" + player.DataFile("CARD_01.mp4") + " playing=True", Player.Shown(output, "Video").Single());
        // Comparing bytes proves the saved file is the server's video and not a partial copy or
        // other response.
        Assert.Equal(File.ReadAllBytes(player.ServerFile("videos/CARD_01.mp4")), File.ReadAllBytes(player.DataFile("CARD_01.mp4")));
        // The stored video date is what a later play compares with the card's dateUpdated to
        // decide whether the copy on disk is current.
        Assert.Equal("2016-01-15 10:00:00", player.Database.Find("CARD_01").dateVideoUpdated);
        string[] scanner = Player.Shown(output, "Scanner");
        Assert.StartsWith("Scanner active=False", scanner[0]);
        Assert.StartsWith("Scanner active=True", scanner[1]);
        string[] sound = Player.Shown(output, "MarkerSound");
        Assert.Contains("playing=True", sound[0]);
        Assert.Contains("playing=False", sound[1]);
    }

    [Fact]
    public void CurrentLocalVideoPlaysWithoutDownload()
    {
        using var player = new Player();
        player.Sync();
        // This first run downloads the video and records its date, so the second run in the same
        // data folder should play the file already on disk.
        player.Play("GameRA", "wait 0.1", "marker show CARD_01", "wait 0.3");

        string output = player.Play("GameRA", "wait 0.1", "marker show CARD_01", "wait 0.1", "show Marker_CARD_01/Video");

        Assert.DoesNotContain(VideoDownload, output);
        Assert.Contains("url=" + player.DataFile("CARD_01.mp4") + " playing=True", Player.Shown(output, "Video").Single());
    }

    [Fact]
    public void StaleLocalVideoIsDeletedAndDownloadedAgain()
    {
        using var player = new Player();
        player.Sync();
        player.Play("GameRA", "wait 0.1", "marker show CARD_01", "wait 0.3");
        // The file on disk is overwritten, and after the next Sync the card's dateUpdated is newer
        // than the stored dateVideoUpdated. The next scan must therefore replace the file, and the
        // byte comparison shows the old content is gone.
        File.WriteAllText(player.DataFile("CARD_01.mp4"), "old video");
        player.ChangeServerList(list => list.Find("CARD_01").dateUpdated = "2017-03-01 10:00:00");
        player.Sync();

        string output = player.Play("GameRA", "wait 0.1", "marker show CARD_01", "wait 0.3");

        Assert.Contains(VideoDownload, output);
        Assert.Equal(File.ReadAllBytes(player.ServerFile("videos/CARD_01.mp4")), File.ReadAllBytes(player.DataFile("CARD_01.mp4")));
        Assert.Equal("2017-03-01 10:00:00", player.Database.Find("CARD_01").dateVideoUpdated);
    }

    [Fact]
    public void VideoMissingOnTheServerIsLoggedQuietly()
    {
        using var player = new Player();
        player.Sync();
        // With the server file gone the download answers 404; the scene only logs it and writes no
        // local file.
        File.Delete(player.ServerFile("videos/CARD_02.mp4"));

        string output = player.Play("GameRA", "wait 0.1", "marker show CARD_02", "wait 0.3");

        Assert.Contains("Error downloading CARD_02: 404 Not Found", output);
        Assert.False(File.Exists(player.DataFile("CARD_02.mp4")));
    }

    [Fact]
    public void ServerErrorPageIsNotSavedAsTheVideo()
    {
        using var player = new Player();
        player.Sync();
        using IDisposable fault = Player.ServerError("/ZIRA/videos/");

        // The server fault is scoped by the using declaration above, so every video request in
        // this run answers 500.
        string output = player.Play("GameRA", "wait 0.1", "marker show CARD_02", "wait 0.3");

        Assert.Contains("Error downloading CARD_02: 500 Internal Server Error", output);
        Assert.False(File.Exists(player.DataFile("CARD_02.mp4")));
    }

    [Fact]
    public void MinigameCardsOpenTheirScenes()
    {
        using var player = new Player();
        player.Sync();

        // Each Play starts GameRA afresh, so each minigame marker is tested alone and must load
        // its own scene.
        Assert.Contains("Scene loaded: MinigameWolf", player.Play("GameRA", "wait 0.1", "marker show ZZZ_WOLFGANG_RA", "wait 0.1"));
        Assert.Contains("Scene loaded: MinigameZombief", player.Play("GameRA", "wait 0.1", "marker show ZZZ_ZOMBIEF_RA", "wait 0.1"));
        Assert.Contains("Scene loaded: MinigameRaybolt", player.Play("GameRA", "wait 0.1", "marker show ZZZ_RAYBOLT_RA", "wait 0.1"));
    }

    [Fact]
    public void InstructionsOpenSwitchPagesAndClose()
    {
        using var player = new Player();
        player.Sync();

        // Closing the instructions hides the panel. btnSalir is still hidden after 0.9 s and
        // visible 0.2 s later. Reopening shows Page1 and hides btnInstructions, and setting
        // chk_pnl3 switches to page 3 and hides Page1. btnLanding_click must log an OpenURL line.
        string output = player.Play("GameRA", "wait 0.1", "send PnlUIGame btnCloseInstructions_click", "wait 0.9", "show PnlInstructions", "show btnSalir",
            "wait 0.2", "show btnSalir", "send PnlUIGame btnInstructions_click", "show Page1", "show btnInstructions",
            "send PnlUIGame chk_pnl3 true", "send PnlUIGame chk_pnl2 false", "show Page1", "show Page3", "send PnlUIGame btnLanding_click");

        Assert.StartsWith("PnlInstructions active=False", Player.Shown(output, "PnlInstructions").Single());
        string[] exit = Player.Shown(output, "btnSalir");
        Assert.StartsWith("btnSalir active=False", exit[0]);
        Assert.StartsWith("btnSalir active=True", exit[1]);
        string[] page1 = Player.Shown(output, "Page1");
        Assert.StartsWith("Page1 active=True", page1[0]);
        Assert.StartsWith("Page1 active=False", page1[1]);
        Assert.StartsWith("btnInstructions active=False", Player.Shown(output, "btnInstructions").Single());
        Assert.StartsWith("Page3 active=True", Player.Shown(output, "Page3").Single());
        Assert.Contains("OpenURL: http://www.studio.example/zombieinfection.html", output);
    }

    [Fact]
    public void BackToTheMenuKeepsTheSyncAndTheMessagePanel()
    {
        using var player = new Player();

        // No Sync runs first, so the menu's own sync happens during the 0.5 s wait. Play is then
        // pressed twice, with a return to the menu in between.
        string output = player.Play("MainMenu", "wait 0.5", "send MainUI btnPlay_click", "wait 0.1", "show PnlMessage", "send PnlUIGame btnGoToMainMenu_click", "wait 0.1",
            "send MainUI btnPlay_click", "wait 0.1");

        Assert.StartsWith("PnlMessage active=False", Player.Shown(output, "PnlMessage").Single());
        // Exactly one JsonDownloadedIn line means the list was fetched once across both menu
        // visits: coming back to the menu does not sync again.
        Assert.Single(output.Split('\n'), line => line.StartsWith("JsonDownloadedIn"));
        Assert.Equal(2, output.Split('\n').Count(line => line == "Scene loaded: GameRA"));
    }

    [Fact]
    public void MinigamesGoBackToTheMenuByExitButtonAndEscape()
    {
        using var player = new Player();
        player.Sync();

        foreach (string scene in new[] { "MinigameWolf", "MinigameZombief", "MinigameRaybolt" })
        {
            // Every minigame is left twice, once by the TopBar exit button and once by Escape,
            // each in a fresh run.
            Assert.Contains("Scene loaded: MainMenu", player.Play(scene, "wait 0.1", "send TopBar btnExit_Click", "wait 0.1"));
            Assert.Contains("Scene loaded: MainMenu", player.Play(scene, "wait 0.1", "key Escape", "wait 0.1"));
        }
    }
}
