/*
 * Runs MinigameRaybolt without a server and checks how the lever and the style button change
 * Franky0 and Franky1. Presses are scripted as repeated command blocks, and each block's show
 * commands add one entry to every Shown array, so index n is the state after press n+1.
 */
using System.Linq;
using Xunit;

/// <summary>
/// The Franky scene: the lever's shock stages and the style button.
/// </summary>
public class FrankyTests
{
    [Fact]
    public void LeverStepsThroughTheShockStagesAndBack()
    {
        using var player = new Player(server: false);
        // One lever press; the 0.6 s wait lets the press finish before the three dumps.
        string[] press = { "send FrankyUI btnPalanca_click", "wait 0.6", "show Franky0", "show ImgSpine", "show FrankySound" };

        // Five presses in all, then a final dump of the lever and both terminals, whose triggers
        // must show they fired.
        string output = player.Play("MinigameRaybolt", new[] { "wait 0.1" }.Concat(Enumerable.Repeat(press, 5).SelectMany(c => c))
            .Concat(new[] { "show Palanca", "show BorneDerecho", "show BorneIzquierdo" }).ToArray());

        string[] franky = Player.Shown(output, "Franky0");
        string[] tint = Player.Shown(output, "ImgSpine");
        // Presses one to three step the skin through ZA-A, ZA-B and ZA-C while the ImgSpine tint
        // darkens. The fourth plays the shock animation with sndAshes, and the fifth returns to
        // plain ZA with a white tint.
        Assert.Contains("animation=ZA-Idle skin=ZA-A", franky[0]);
        Assert.Contains("RGBA(0.875, 0.851, 0.851, 1)", tint[0]);
        Assert.Contains("animation=ZA-Idle skin=ZA-B", franky[1]);
        Assert.Contains("RGBA(0.749, 0.745, 0.745, 1)", tint[1]);
        Assert.Contains("animation=ZA-C-Idle skin=ZA-C", franky[2]);
        Assert.Contains("RGBA(0.514, 0.49, 0.49, 1)", tint[2]);
        Assert.Contains("animation=ZA-Electro-ShockC skin=ZA-C", franky[3]);
        Assert.Contains("lastOneShot=sndAshes", Player.Shown(output, "FrankySound")[3]);
        // Appending a newline and searching for "ZA\n" matches the skin exactly, since "skin=ZA"
        // alone would also match ZA-A or ZA-C.
        Assert.Contains("animation=ZA-Idle skin=ZA\n", franky[4] + "\n");
        Assert.Contains("RGBA(1, 1, 1, 1)", tint[4]);
        Assert.Contains("trigger=Pressed", Player.Shown(output, "Palanca").Single());
        Assert.Contains("trigger=Activate", Player.Shown(output, "BorneDerecho").Single());
        Assert.Contains("trigger=Activate", Player.Shown(output, "BorneIzquierdo").Single());
    }

    [Fact]
    public void StyleButtonCyclesTheStylesOnTheRevealedSkeleton()
    {
        using var player = new Player(server: false);
        string[] press = { "send FrankyUI btnButton_click", "wait 1.6" };

        // The first press reveals Franky1 with style S2 and moves the scanner up. A press straight
        // after leaves Franky0 on plain ZA, so it has no effect. A press 1.6 s later puts S3 on
        // Franky0 and moves the scanner down. Eight more presses end with Franky1 on S10 and
        // Franky0 back on S1, so the styles wrap around.
        string output = player.Play("MinigameRaybolt", new[] { "wait 0.1", "send FrankyUI btnButton_click", "show Franky1", "show Scanner", "send FrankyUI btnButton_click", "show Franky0",
                "wait 1.6", "send FrankyUI btnButton_click", "show Franky0", "show Scanner", "wait 1.6" }
            .Concat(Enumerable.Repeat(press, 8).SelectMany(c => c)).Concat(new[] { "show Franky1", "show Franky0" }).ToArray());

        string[] franky0 = Player.Shown(output, "Franky0");
        string[] franky1 = Player.Shown(output, "Franky1");
        string[] scanner = Player.Shown(output, "Scanner");
        Assert.Contains("animation=ZA-Idle skin=ZA-S2", franky1[0]);
        Assert.Contains("trigger=AnimateUp", scanner[0]);
        Assert.Contains("skin=ZA\n", franky0[0] + "\n");
        Assert.Contains("animation=W-Idle-LongFace skin=ZA-S3", franky0[1]);
        Assert.Contains("trigger=AnimateDown", scanner[1]);
        Assert.Contains("animation=ZA-Idle skin=ZA-S10", franky1[1]);
        Assert.Contains("animation=W-Idle-LongFace skin=ZA-S1\n", franky0[2] + "\n");
    }

    [Fact]
    public void StyleChangeClearsTheShockAndLeverFreesTheButton()
    {
        using var player = new Player(server: false);

        // A style press after one shock turns the tint white again. The next lever press starts
        // over at ZA-A, and a later style press still reveals Franky1 with S2.
        string output = player.Play("MinigameRaybolt", "wait 0.1", "send FrankyUI btnPalanca_click", "wait 0.6", "send FrankyUI btnButton_click", "show ImgSpine",
            "send FrankyUI btnPalanca_click", "wait 0.6", "show Franky0", "send FrankyUI btnButton_click", "show Franky1");

        Assert.Contains("RGBA(1, 1, 1, 1)", Player.Shown(output, "ImgSpine").Single());
        Assert.Contains("skin=ZA-A", Player.Shown(output, "Franky0").Single());
        Assert.Contains("skin=ZA-S2", Player.Shown(output, "Franky1")[0]);
    }
}
