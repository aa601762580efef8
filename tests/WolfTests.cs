/*
 * Plays MinigameWolf without a server: the flea round started by Jar_Click and the brush round
 * started by Button_Click. Pointer input is scripted with mouse, press, release, enter and exit
 * commands. Brush moves x forward through a ref parameter, so each call carries on from where the
 * previous one stopped.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// The wolf scene: the flea game and the brush game.
/// </summary>
public class WolfTests
{
    /// <summary>
    /// The pointer moves this far right and the brush is dragged there: 0.4 world units.
    /// </summary>
    static string[] Brush(ref float x, int steps)
    {
        // Two commands per step: move the pointer, then raise the drag event.
        var commands = new string[steps * 2];
        for (int i = 0; i < steps; i++)
        {
            x += 43.2f;
            // Invariant culture always writes a period as the decimal separator, whatever the
            // machine's culture.
            commands[i * 2] = "mouse " + x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " 500";
            commands[i * 2 + 1] = "send WolfUI Brush_Dragged";
        }
        return commands;
    }

    static string Alpha(string output, string dirt)
    {
        // Takes the last dump of the object and returns its final ", "-separated field with the
        // ")" trimmed off; a dump ending in "(1, 1, 1, 0.4)" gives "0.4".
        return Player.Shown(output, dirt).Last().Split(", ").Last().TrimEnd(')');
    }

    [Fact]
    public void FleaRoundScoresTouchedFleasAndKeepsTheBest()
    {
        using var player = new Player(server: false);
        // Ten samples of Flea2, 0.2 s apart; at least one must show it active away from its
        // starting position (600, 200, 0).
        string[] jumps = Enumerable.Repeat(new[] { "wait 0.2", "show Flea2" }, 10).SelectMany(c => c).ToArray();

        // Jar_Click starts the round with Flea2 shown and Flea3 hidden. Touching Flea0 and Flea1
        // hides them and scores 2. Button_Click during the round makes the wolf scratch without
        // bringing out the brush. Some 22 s later the wolf shaves, and the next Jar_Click shows a
        // best of 2 with the score reset to 0.
        string output = player.Play("MinigameWolf", new[] { "wait 0.1", "send WolfUI Jar_Click", "wait 0.1", "show Flea2", "show Flea3",
                "send Flea0 FleaTouched", "send Flea1 FleaTouched", "wait 0.6", "show Flea0", "show TxtScore", "send WolfUI Button_Click", "wait 0.4", "show Wolf", "show Brush" }
            .Concat(jumps)
            .Concat(new[] { "wait 18", "show Wolf", "wait 4", "send WolfUI Jar_Click", "show TxtHighScore", "show TxtScore" }).ToArray());

        string[] flea2 = Player.Shown(output, "Flea2");
        Assert.StartsWith("Flea2 active=True", flea2[0]);
        Assert.StartsWith("Flea3 active=False", Player.Shown(output, "Flea3").Single());
        Assert.StartsWith("Flea0 active=False", Player.Shown(output, "Flea0").Single());
        Assert.Contains("text=\"2\"", Player.Shown(output, "TxtScore")[0]);
        string[] wolf = Player.Shown(output, "Wolf");
        Assert.Contains("animation=W-Scratch", wolf[0]);
        Assert.StartsWith("Brush active=False", Player.Shown(output, "Brush").Single());
        Assert.Contains(flea2.Skip(1), shown => shown.StartsWith("Flea2 active=True") && !shown.Contains("(600, 200, 0)"));
        Assert.Contains("animation=W-Shave", wolf[1]);
        Assert.Contains("text=\"2\"", Player.Shown(output, "TxtHighScore").Single());
        Assert.Contains("text=\"0\"", Player.Shown(output, "TxtScore")[1]);
    }

    [Fact]
    public void BestScoreIsKeptWhenNotBeaten()
    {
        using var player = new Player(server: false);
        // Writing the prefs file directly seeds a stored best score of 5 before the scene starts.
        File.WriteAllText(player.DataFile("PlayerPrefs.json"), "{\"MaxScoreFleas\":5}");

        // One flea is touched and the round runs out during the 24.5 s wait. A score of 1 does not
        // beat 5, so both the shown best and the file stay as they were.
        string output = player.Play("MinigameWolf", "wait 0.1", "send WolfUI Jar_Click", "send Flea0 FleaTouched", "wait 24.5", "send WolfUI Jar_Click", "show TxtHighScore");

        Assert.Contains("text=\"5\"", Player.Shown(output, "TxtHighScore").Single());
        Assert.Equal("{\"MaxScoreFleas\":5}", File.ReadAllText(player.DataFile("PlayerPrefs.json")));
    }

    [Fact]
    public void BrushingInsideTheMouthFadesTheDirtAndWins()
    {
        using var player = new Player(server: false);
        // The pointer starts at x = 900 and each Brush step moves it 43.2 further right.
        float x = 900;

        // After Button_Click the brush is still hidden at 0.1 s and sits at (1500, 300, 0) 0.2 s
        // later. The first drag happens before entering Mouth, the rest inside. Each one-step
        // Brush call is followed by a dump, so Mugre2 and Mugre4 are read at successive stages.
        string output = player.Play("MinigameWolf", new[] { "wait 0.1", "send WolfUI Button_Click", "wait 0.1", "show Brush", "wait 0.2", "show Brush", "show Mugre",
                "press", "mouse 900 500", "send WolfUI Brush_Dragged", "enter Mouth", "send WolfUI Brush_Dragged" }
            .Concat(Brush(ref x, 1)).Concat(new[] { "show Mugre2", "show BrushSound" })
            .Concat(Brush(ref x, 1)).Concat(new[] { "show Mugre4" })
            .Concat(Brush(ref x, 1)).Concat(new[] { "show Wolf", "show Shine", "show WolfSound", "show Brush", "wait 3.1", "show Wolf" }).ToArray());

        string[] brush = Player.Shown(output, "Brush");
        Assert.StartsWith("Brush active=False", brush[0]);
        Assert.StartsWith("Brush active=True position=(1500, 300, 0)", brush[1]);
        Assert.StartsWith("Mugre active=True", Player.Shown(output, "Mugre").Single());
        Assert.Equal("0.4", Alpha(output, "Mugre2"));
        Assert.Contains("playing=True", Player.Shown(output, "BrushSound").Single());
        Assert.Equal("0.8", Alpha(output, "Mugre4"));
        string[] wolf = Player.Shown(output, "Wolf");
        // After the third step the wolf smiles, Shine plays, sndWin sounds and the brush hides;
        // 3.1 s later the wolf is idle again.
        Assert.Contains("animation=W-Smile", wolf[0]);
        Assert.Contains("playing=True", Player.Shown(output, "Shine").Single());
        Assert.Contains("lastOneShot=sndWin", Player.Shown(output, "WolfSound").Single());
        Assert.StartsWith("Brush active=False", brush[2]);
        Assert.Contains("animation=W-Idle", wolf[1]);
    }

    [Fact]
    public void BrushingOutsideTheMouthOrAfterReleaseCountsNothingAndTimeOutLoses()
    {
        using var player = new Player(server: false);
        float x = 900;

        // Three steps outside the mouth, one drag inside followed by a release, then a fresh press
        // and drag at 1400. None of these changes Mugre1 or Mugre2. Ten seconds later the wolf
        // attacks with sndAttack, and two more seconds bring it back to idle.
        string output = player.Play("MinigameWolf", new[] { "wait 0.1", "send WolfUI Button_Click", "wait 0.3", "press", "mouse 900 500", "send WolfUI Brush_Dragged" }
            .Concat(Brush(ref x, 3)).Concat(new[] { "enter Mouth", "send WolfUI Brush_Dragged", "release", "wait 0.1", "press", "mouse 1400 500", "send WolfUI Brush_Dragged", "show Mugre1", "show Mugre2" })
            .Concat(new[] { "wait 10", "show Wolf", "show WolfSound", "wait 2", "show Wolf" }).ToArray());

        Assert.Equal("1", Alpha(output, "Mugre1"));
        Assert.Equal("1", Alpha(output, "Mugre2"));
        string[] wolf = Player.Shown(output, "Wolf");
        Assert.Contains("animation=W-Attack", wolf[0]);
        Assert.Contains("lastOneShot=sndAttack", Player.Shown(output, "WolfSound").Single());
        Assert.Contains("animation=W-Idle", wolf[1]);
    }
}
