using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The level scene (issue 3): `level FILE` with keyboard steering unless a test says otherwise.
/// </summary>
public class LevelTests
{
    /// <summary>
    /// A map of land 0: a floor of grass tiles from x -2 to 40 at y 0, the given dynamic groups.
    /// </summary>
    static string Map(string dynamic, string settings = "0:0:0:1:50:1:60:1:-2:0:40:4", int gapFrom = 99, int gapTo = 99)
    {
        var floor = Enumerable.Range(-2, 43).Where(x => x < gapFrom || x > gapTo).ToArray();
        return "0\n" + settings + "\n15\t" + floor.Length + "\n" + string.Concat(floor.Select(x => x + "\t0\n")) + "*\n" + dynamic + "*\n";
    }

    static string Group(int id, params string[] objects)
    {
        return id + "\t" + objects.Length + "\n" + string.Concat(objects.Select(o => o.Replace(' ', '\t') + "\n"));
    }

    static string Play(string map, string script, int scheme = 2)
    {
        Run.Data();
        PlayerPrefs.SetInt("Opcje1", scheme);
        return Run.Keep(script, "level", map);
    }

    /// <summary>
    /// The player's position on each state line.
    /// </summary>
    static Vector2[] Positions(string output)
    {
        return Regex.Matches(output, @"player \((\S+), (\S+)\)").Select(m => new Vector2(float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value))).ToArray();
    }

    static string Last(string output)
    {
        return output.Trim().Split('\n').Last();
    }

    [Fact]
    public void LoadPlacesObjectsWithTheirSettingsAndThePlayerAtTheStart()
    {
        string output = Play(Map(Group(11, "3 1 1") + Group(12, "10 3 0") + Group(27, "6 2 20:5:0:3:0:0")), "wait 30");
        Assert.Contains("player (0.00, 0.50)", output);
        Assert.Equal(3, Info.map.createdObjects.Length);
        Assert.Equal(1.5f, Object.FindObjectOfType<Elevator>().travelTime, 3);
        Assert.Equal(43 * 3, Info.map.transform.GetChild(0).childCount);
        Assert.Equal(3, Camera.main.transform.position.x);
    }

    [Fact]
    public void KeyboardWalksStopsJumpsCrouchesSlidesAttacksAndSlams()
    {
        string map = Map(Group(0, "4 1", "9 1", "17 1"));
        Vector2[] p = Positions(Play(map, "hold RightArrow 60\nprint\nhold Space 1\nwait 14\nprint\nhold Space 1\nwait 10\nprint\nwait 60\nprint\nhold DownArrow 1\nprint"));
        Assert.Equal(3.25f, p[0].x, 2);
        Assert.True(p[1].y > 2.5f && p[2].y > p[1].y && p[3].y == .5f);
        Assert.Equal(.8f, Controller.player.GetBoxCollider().size.y, 3);
        Assert.Equal(3, Info.map.CratesAmount());
        Assert.Contains("crates 2", Play(map, "hold RightArrow 40\nhold X 1\nwait 5\nprint"));
        Vector2[] slide = Positions(Play(Map(""), "hold RightArrow 20\nprint\nhold RightArrow DownArrow 20\nprint"));
        Assert.True(slide[1].x - slide[0].x > 3);
        Assert.Contains("crates 0", Play(Map(Group(0, "0 1")), "wait 30\nhold Space 1\nwait 8\nhold DownArrow 1\nwait 30\nprint", 2).Replace("crates 1", ""));
    }

    [Fact]
    public void TouchSchemesMoveAndJump()
    {
        Vector2[] stick = Positions(Play(Map(""), "touch 300 300 30 600 300\nprint\ntouch 1500 300 6 1500 700\nwait 5\nprint", 0));
        Assert.True(stick[0].x > 2 && stick[1].y > 1.5f);
        Vector2[] arrows = Positions(Play(Map(""), "touch 600 100 30\nprint\ntouch 1800 100 2\nwait 5\nprint", 1));
        Assert.True(arrows[0].x > 2 && arrows[1].y > 1.5f);
    }
}
