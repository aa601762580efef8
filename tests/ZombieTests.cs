/*
 * Plays MinigameZombief without a server: brains dragged into the mouth fill a bar, the wheel
 * raises acid water and turns the zombie green, and the plate round counts brains passing through
 * the mouth. Feeding is scripted with FedBrain and Repeat, and the waits between feeds are part of
 * what each test checks.
 */
using System.Globalization;
using System.Linq;
using Xunit;

/// <summary>
/// The zombie scene: the brain drag game, the wheel's acid game and the plate game.
/// </summary>
public class ZombieTests
{
    /// <summary>
    /// A brain dragged into the open mouth and let go there.
    /// </summary>
    static readonly string[] FedBrain = { "press", "send ZombieffUI Brain_BeginDrag", "mouse 900 500", "send ZombieffUI Brain_Dragged", "enter Mouth", "release", "wait 0.1", "exit Mouth" };

    static string[] Repeat(int times, params string[] commands)
    {
        // Joins the given number of copies of the command sequence into one array.
        return Enumerable.Repeat(commands, times).SelectMany(c => c).ToArray();
    }

    [Fact]
    public void BrainsDroppedInTheOpenMouthCountAndTheNinthLocksTheWheel()
    {
        using var player = new Player(server: false);

        // A brain dragged to (900, 500) and released outside the mouth leaves Fill at 0. The first
        // fed brain gives 1/9, shown as 0.111. Three feeds bring the burp, and nine fill the bar
        // to 1. A full bar makes the wheel keep Water hidden and play Blurp. After 6.3 s the bar
        // is back at 0 and the wheel shows the water again.
        string output = player.Play("MinigameZombief", new[] { "wait 0.1", "press", "send ZombieffUI Brain_BeginDrag", "mouse 900 500", "send ZombieffUI Brain_Dragged", "show Brain", "release", "wait 0.1", "show Fill" }
            .Concat(FedBrain).Concat(new[] { "show Fill", "wait 2" })
            .Concat(Repeat(2, FedBrain.Append("wait 0.7").ToArray())).Concat(new[] { "show Zombie", "show ZombieSound", "wait 2" })
            .Concat(Repeat(6, FedBrain.Append("wait 2").ToArray()))
            .Concat(new[] { "show Fill", "send ZombieffUI btnWheel_click", "show Water", "show Blurp", "wait 6.3", "show Fill", "send ZombieffUI btnWheel_click", "show Water" }).ToArray());

        Assert.StartsWith("Brain active=True position=(900, 500, 0)", Player.Shown(output, "Brain").Single());
        string[] fill = Player.Shown(output, "Fill");
        // Appending a newline makes "fill=0" match exactly, not the start of 0.111.
        Assert.Contains("fill=0\n", fill[0] + "\n");
        Assert.Contains("fill=0.111", fill[1]);
        Assert.Contains("animation=ZB-Eating-Burp", Player.Shown(output, "Zombie").Single());
        Assert.Contains("lastOneShot=sndBurp", Player.Shown(output, "ZombieSound").Single());
        Assert.Contains("fill=1", fill[2]);
        string[] water = Player.Shown(output, "Water");
        Assert.StartsWith("Water active=False", water[0]);
        Assert.Contains("playing=True", Player.Shown(output, "Blurp").Single());
        Assert.Contains("fill=0\n", fill[3] + "\n");
        Assert.StartsWith("Water active=True", water[1]);
    }

    [Fact]
    public void WheelRaisesTheWaterAndTurnsTheZombieGreenAndBack()
    {
        using var player = new Player(server: false);

        // One wheel click fires its trigger and sets Fill to 1. The water is about half up after 1
        // s and a little higher after the second click. The zombie turns ZB-Green with smoke, goes
        // back to plain ZB 5.4 s later, and a third click drops the water almost to empty.
        string output = player.Play("MinigameZombief", "wait 0.1", "send ZombieffUI btnWheel_click", "show Wheel", "show Fill", "wait 1", "show Water",
            "send ZombieffUI btnWheel_click", "wait 0.1", "show Water", "wait 1", "show Zombie", "show Smoke", "wait 5.4", "show Zombie",
            "send ZombieffUI btnWheel_click", "wait 0.1", "show Water");

        Assert.Contains("trigger=Activate", Player.Shown(output, "Wheel").Single());
        Assert.Contains("fill=1", Player.Shown(output, "Fill").Single());
        string[] water = Player.Shown(output, "Water").Select(shown => shown.Split("fill=")[1]).ToArray();
        Assert.InRange(float.Parse(water[0], CultureInfo.InvariantCulture), 0.4f, 0.6f);
        Assert.InRange(float.Parse(water[1], CultureInfo.InvariantCulture), 0.45f, 0.65f);
        string[] zombie = Player.Shown(output, "Zombie");
        Assert.Contains("skin=ZB-Green", zombie[0]);
        Assert.Contains("playing=True", Player.Shown(output, "Smoke").Single());
        Assert.Contains("skin=ZB\n", zombie[1] + "\n");
        Assert.InRange(float.Parse(water[2], CultureInfo.InvariantCulture), 0f, 0.1f);
    }

    [Fact]
    public void PlateRoundCountsBrainsThroughTheMouthAndWinsAtSixty()
    {
        using var player = new Player(server: false);

        // Thirty passes through the mouth after the 0.6 s start give a count of 30 and a mask fill
        // of 0.5, half of sixty. Thirty more bring the burp and move the mask while AcidFill
        // hides. A new Plate_Click puts the mask back at (0, 0, 0).
        string output = player.Play("MinigameZombief", new[] { "wait 0.1", "send ZombieffUI Plate_Click", "wait 0.6" }
            .Concat(Repeat(30, "enter Mouth", "exit Mouth")).Concat(new[] { "show TxtBrains", "show AcidMask" })
            .Concat(Repeat(30, "enter Mouth", "exit Mouth")).Concat(new[] { "wait 0.1", "show Zombie", "wait 0.9", "show AcidMask", "wait 0.5", "show AcidFill", "show AcidMask", "send ZombieffUI Plate_Click", "wait 0.1", "show AcidMask" }).ToArray());

        Assert.Contains("text=\"30\"", Player.Shown(output, "TxtBrains").Single());
        string[] mask = Player.Shown(output, "AcidMask");
        Assert.Contains("fill=0.5", mask[0]);
        Assert.Contains("animation=ZB-Eating-Burp", Player.Shown(output, "Zombie").Single());
        Assert.DoesNotContain("position=(0, 0, 0)", mask[1]);
        Assert.StartsWith("AcidFill active=False", Player.Shown(output, "AcidFill").Single());
        Assert.Contains("position=(1728, 1512, 0)", mask[2]);
        Assert.Contains("position=(0, 0, 0)", mask[3]);
    }

    [Fact]
    public void PlateRoundIgnoresEarlyAndReleasedBrainsAndTimeOutLoses()
    {
        using var player = new Player(server: false);

        // A pass before the 0.6 s start counts nothing, and so does a brain released inside the
        // mouth, so the count stays 0. After 20 s the mask is full and the zombie burps.
        string output = player.Play("MinigameZombief", "wait 0.1", "send ZombieffUI Plate_Click", "enter Mouth", "exit Mouth", "wait 0.6",
            "press", "enter Mouth", "release", "wait 0.1", "exit Mouth", "show TxtBrains", "wait 20", "show AcidMask", "show Zombie");

        Assert.Contains("text=\"0\"", Player.Shown(output, "TxtBrains").Single());
        Assert.Contains("fill=1", Player.Shown(output, "AcidMask").Single());
        Assert.Contains("animation=ZB-Eating-Burp", Player.Shown(output, "Zombie").Single());
    }
}
