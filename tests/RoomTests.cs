/*
 * Plays the campaign room and the maps it opens. Each run starts from reset data, random seed 4,
 * keyboard steering, 5 lives and a chosen mouse count, optionally with one map unlocked. The
 * checks read the texts the scenes print and the Kampania, Zycie, Gwiazdka and Mysz PlayerPrefs
 * keys the room writes after a map. Enter walks to an entrance and attacks there, and `call
 * Room.LoadMap K` picks the map's challenge before it loads.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The campaign: the room (scene 2), its five maps and their challenges, on the keyboard.
/// The fox starts at x -3; entrance N is at -1 + 2.5 N, 20 + 25 N frames of walking away.
/// </summary>
public class RoomTests
{
    static string Room(string script, string unlocked = null, int mice = 0)
    {
        Run.Data();
        Info.scena = Info.scenaPorzednia = 0;
        // A fixed seed keeps the room's random choices the same on every run, so the frame counts
        // in the scripts stay valid.
        Random.InitState(4);
        PlayerPrefs.SetInt("Opcje1", 2);
        PlayerPrefs.SetInt("Zycie", 5);
        PlayerPrefs.SetInt("Mysz", mice);
        // An unlocked map gets the progress string "100000", which the tests compare against after
        // a run.
        if (unlocked != null) PlayerPrefs.SetString("Kampania" + unlocked, "100000");
        return Run.Keep(script, "room");
    }

    // Walks to map N's entrance, lets its stats come up and attacks there.
    static string Enter(int map) { return "hold RightArrow " + (20 + 25 * map) + "\nwait 20\nhold X 1\n"; }

    static string[] Texts(string output, string name)
    {
        // Multiline anchors match whole lines only, so each value is the rest of one "text NAME: "
        // line.
        return Regex.Matches(output, "^text " + name + ": (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
    }

    [Fact]
    public void NearestStatsShowAndHide_AttackLoadsStory()
    {
        string output = Room("hold RightArrow 20\nwait 30\nhold RightArrow 25\nwait 30\nhold X 1\nwait 2");
        // Passing each entrance shows its stats ("000000") and leaving hides them again ("-").
        Assert.Equal(new[] { "-", "000000", "-", "000000" }, Texts(output, "Statystyki"));
        Assert.Contains("\nscene 3\n", output);
        // The attack at entrance 1 opens map id 1 with challenge type 0.
        Assert.Equal((1, 0), (Info.mapaId, Info.challengeType));
    }

    // Map 0's story walked through: the teacher, the skull, the diamond and the flag.
    const string StoryWin = "hold RightArrow 20\nwait 20\nhold X 1\nwait 30\nhold RightArrow 40\nhold Space 1\nwait 60\nhold RightArrow 190\nwait 400";

    [Fact]
    public void Story_TeacherSkullDiamond_WinSavesInTheRoom()
    {
        string output = Room(StoryWin);
        Assert.Equal(new[] { "Arrows walk, Space jumps, X attacks", "Take the diamond, then the flag" }, Texts(output, "KwestiaTekst"));
        Assert.True(output.IndexOf("\nscene 3\n") < output.LastIndexOf("\nscene 2\n"));
        Assert.Equal("101000", Texts(output, "Statystyki").Last());
        // The win sets the third flag of Kampania0 and keeps the 5 lives. It also stores one star
        // and one mouse.
        Assert.Equal(("101000", 5, 1, 1), (PlayerPrefs.GetString("Kampania0"), PlayerPrefs.GetInt("Zycie"), PlayerPrefs.GetInt("Gwiazdka"), PlayerPrefs.GetInt("Mysz")));
        Assert.False(Info.Lost);
    }

    [Fact]
    public void Story_WinInTheSecondLand_SavedUnderThatLandsMap()
    {
        // The handler switches the room to land 1 each time scene 2 loads. It is removed in
        // finally so later tests load land 0.
        System.Action<int> land = scene => { if (scene == 2) Object.FindObjectOfType<Room>().landId = 1; };
        Host.SceneLoaded += land;
        try { Room(StoryWin); }
        finally { Host.SceneLoaded -= land; }
        Assert.Equal(("101000", false), (PlayerPrefs.GetString("Kampania5"), PlayerPrefs.HasKey("Kampania0")));
    }

    [Fact]
    public void Time_CountsDownOnScreen_AtZeroTheRunIsLost()
    {
        // LoadMap 1 chooses the timed challenge. The first script finishes in time and sets the
        // fourth flag ("100100").
        string level = Enter(0) + "call Room.LoadMap 1\n";
        string output = Room(level + "hold RightArrow 240\nwait 100", "0");
        Assert.Equal(new[] { "0:10", "0:09", "0:08", "0:07", "0:06" }, Texts(output, "Komunikat"));
        Assert.Equal("100100", PlayerPrefs.GetString("Kampania0"));
        // Waiting 660 frames first runs the clock down to 0:00, so the walk to the finish saves
        // nothing new.
        output = Room(level + "wait 660\nhold RightArrow 240\nwait 100", "0");
        Assert.Equal("0:00", Texts(output, "Komunikat").Last());
        Assert.Equal("100000", PlayerPrefs.GetString("Kampania0"));
    }

    [Fact]
    public void HellMode_NoMouseProtection_DeathRestarts()
    {
        // Even with one mouse, a death in this mode reloads scene 3 and puts the fox back at the
        // start.
        string output = Room(Enter(1) + "call Room.LoadMap 3\nhold RightArrow 100\nwait 150\nprint", "1", 1);
        Assert.Equal(2, Regex.Matches(output, "^scene 3$", RegexOptions.Multiline).Count);
        Assert.Contains("state scene 3 player (0.00, 0.50)", output);
    }

    /// <summary>
    /// Opens the pause and closes it again, which dismisses the challenge notice before the map is
    /// played.
    /// </summary>
    const string Pause = "hold Escape 1\nwait 1\nhold Escape 1\n";

    [Theory]
    [InlineData(0, "It's raining crates", "wait 600", "text Zycie: 4", "100000")]
    [InlineData(1, "Pacifist", "hold RightArrow 89\nhold X 1\nwait 10", "scene 3", "100000")]
    [InlineData(2, "Fear of heights", "wait 30\nhold Space 1\nwait 60\nhold Space 1\nwait 60\nhold Space 1\nwait 60\nhold Space 1\nwait 60\n" + Pause
        + "hold RightArrow 230\nwait 100", "text Komunikat: 4/3", "100000")]
    [InlineData(3, "Bloody moon", "hold RightArrow 89\nhold X 1\nwait 30\n" + Pause + "hold Space 1\nhold RightArrow 80\nwait 30\nhold RightArrow 8\nhold X 1\nwait 30\n" + Pause
        + "hold Space 1\nhold RightArrow 100\nwait 200", "text Komunikat: 2/2", "100010")]
    [InlineData(4, "Who turned out the lights", "wait 120\n" + Pause + "wait 540\nhold RightArrow 230\nwait 100", "text Komunikat: 0:08", "100000")]
    public void Achievement_HeaderBodyAndRule(int map, string header, string level, string rule, string saved)
    {
        // LoadMap 2 opens the map's achievement challenge. The header text must show, the
        // description must not be empty, and the rule line must be printed after the header.
        string output = Room(Enter(map) + "call Room.LoadMap 2\n" + level, map.ToString());
        Assert.Equal(header, Texts(output, "Naglowek").First());
        Assert.NotEmpty(Texts(output, "Opis").First());
        Assert.Contains(rule + "\n", output.Substring(output.IndexOf("text Naglowek")));
        Assert.Equal(saved, PlayerPrefs.GetString("Kampania" + map));
    }

    [Fact]
    public void PauseMenuQuit_GoesToMainMenu()
    {
        // Quit from the room's pause menu leads to the main menu, scene 1.
        Assert.Contains("\nscene 1\n", Room("wait 5\nhold Escape 1\ncall PopupMenu.Quit\nwait 2"));
    }

    [Fact]
    public void PauseMenuRestart_ReloadsTheRoom()
    {
        // Restart reloads the room, so "scene 2" is printed twice.
        Assert.Equal(2, Regex.Matches(Room("wait 5\nhold Escape 1\ncall PopupMenu.Restart\nwait 2"), "^scene 2$", RegexOptions.Multiline).Count);
    }
}
