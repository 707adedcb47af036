/*
 * Plays scripted clicks against a save whose unlock list holds heads 0 and 2 and role skins 0 and
 * 1. It then checks the printed screens, the saved PlayerPrefs.json and, for the head, the
 * server's player file.
 */
using System.IO;
using Xunit;

/// <summary>The head icon and role windows, chosen from the main menu of a player who has unlocked head 2 and role 1.</summary>
public class ChoiceWindowsTests
{
    const string Unlocked = "\"operationModle\":0,\"PlayerPartUnlock\":\"Head:0,RoleSkin:0,TrailEffect:0,Head:2,RoleSkin:1\"";

    [Fact]
    public void Job1_AnUnlockedHeadIconIsUsedSavedAndSentALockedOneDoesNothing()
    {
        using var g = new Game().WithPrefs(Unlocked).WithServer();
        // Item 2 is unlocked and gets chosen. The click on locked item 1 that follows must leave
        // that choice, so only item 2 shows Choose.
        string s = g.Play("wait 14\nclick Top/Head\nwait 1\nclick Item(Clone)[2]\nclick Item(Clone)[1]\nwait 1\nscreen");
        foreach (string part in new[] { "Top/Head [button] [image head_2]", "Item(Clone)[1]/Lock [image lock]", "Item(Clone)[2]/Choose [image choose]" })
            Assert.Contains(part, s);
        Assert.DoesNotContain("Item(Clone)[1]/Choose", s);
        Assert.Contains("\"HeadIconUse\":2", File.ReadAllText(Path.Combine(g.Save, "PlayerPrefs.json")));
        Assert.Contains("\"headIcon\": 2", File.ReadAllText(Path.Combine(g.Save, "server", "players", "YK_standin-device-0001.json")));
    }

    [Fact]
    public void Job2_AChosenRoleIsTheNextRunsHero()
    {
        using var g = new Game().WithPrefs(Unlocked);
        // Escape leaves the role window before the level map, so the chosen role must carry over
        // into the run that Play starts.
        string o = g.Play("click Role\nwait 2\nclick Item(Clone)[1]\nwait 1\nscreen\nkey Escape\nwait 2\nclick Modes/Level\nwait 2\nclick Play\nwait 2\nclick hero_1/player");
        Assert.Contains("Item(Clone)[1]/Choose [image choose]", o);
        Assert.Contains("nothing to click at hero_1/player", o); // the run's hero, no button
        Assert.Contains("\"PlayerRoleID\":1", File.ReadAllText(Path.Combine(g.Save, "PlayerPrefs.json")));
    }
}
