/*
 * Runs each of the four in-app sync checks from the Tests scene and requires its txtDebug log to
 * hold only expected lines and end with the completion message.
 */
using System.Linq;
using Xunit;

/// <summary>
/// The four in-app checks of the marker sync, against the server stand-in's lists.
/// </summary>
public class InAppChecksTests
{
    [Theory]
    [InlineData("TestAppFirstInstallation")]
    [InlineData("TestAddNewMarker")]
    [InlineData("TestCheckInconsistentsFiles")]
    [InlineData("TestMarkerRemovedOnServer")]
    public void CheckEndsWithNoFailureLine(string check)
    {
        using var player = new Player();

        string output = player.Play("Tests", "wait 0.1", "send " + check + " RunTest", "wait 1", "show txtDebug");

        // Skips the dump's first line, trims each line and drops blank ones. The last line must be
        // the completion message, and every earlier line must start with one of three allowed
        // prefixes, so any other line fails the test.
        string[] lines = Player.Shown(output, "txtDebug").Single().Split('\n').Skip(1).Select(line => line.Trim()).Where(line => line.Length > 0).ToArray();
        Assert.EndsWith("Tests ejecutado!\"", lines.Last());
        Assert.All(lines.SkipLast(1), line => Assert.Matches("^(InputField text=\"|JsonDownloadedIn: |Downloading : )", line));
    }
}
