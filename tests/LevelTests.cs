/*
 * Builds small level files in the text map format, runs `level FILE` with a chosen steering scheme
 * and checks the printed state lines and live objects. Map writes a grass floor with optional gap
 * and settings, Group appends a dynamic object group, and Play prepares data and runs the script.
 * Positions and Last pull the player's coordinates and the final state line out of the output.
 * Helpers Above and Highest move the start above an object and measure the peak height reached.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The level scene: `level FILE` with keyboard steering unless a test says otherwise.
/// </summary>
public class LevelTests
{
    /// <summary>
    /// A map of land 0: a floor of grass tiles from x -2 to 40 at y 0, the given dynamic groups.
    /// </summary>
    static string Map(string dynamic, string settings = "0:0:0:1:50:1:60:1:-2:0:40:4", int gapFrom = 99, int gapTo = 99)
    {
        // Range(-2, 43) yields x -2 through 40. With gapFrom 9 and gapTo 11, x 9, 10 and 11 are
        // dropped, leaving 40 tiles. The default 99 drops none.
        var floor = Enumerable.Range(-2, 43).Where(x => x < gapFrom || x > gapTo).ToArray();
        // Example: Map("") with no gap writes "0", the settings line, "15\t43", the 43 tile lines,
        // "*", and a closing "*" with no dynamic groups between them.
        return "0\n" + settings + "\n15\t" + floor.Length + "\n" + string.Concat(floor.Select(x => x + "\t0\n")) + "*\n" + dynamic + "*\n";
    }

    static string Group(int id, params string[] objects)
    {
        // Example: Group(11, "3 1 1") gives "11\t1\n3\t1\t1\n"; spaces become tabs, so an object
        // string may carry a third field.
        return id + "\t" + objects.Length + "\n" + string.Concat(objects.Select(o => o.Replace(' ', '\t') + "\n"));
    }

    /// <summary>
    /// Scheme 2 is the keyboard default; the touch test passes 0 for the stick and 1 for the
    /// arrows.
    /// </summary>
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
        // One Vector2 per "player (x, y)" match, in output order, so index 0 is the first print.
        return Regex.Matches(output, @"player \((\S+), (\S+)\)").Select(m => new Vector2(float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value))).ToArray();
    }

    static string Last(string output)
    {
        return output.Trim().Split('\n').Last();
    }

    [Fact]
    public void LoadPlacesObjectsWithTheirSettingsAndThePlayerAtTheStart()
    {
        // Three groups give three created objects. The elevator's 20:5:... settings string is
        // passed through as written.
        string output = Play(Map(Group(11, "3 1 1") + Group(12, "10 3 0") + Group(27, "6 2 20:5:0:3:0:0")), "wait 30");
        Assert.Contains("player (0.00, 0.50)", output);
        Assert.Equal(3, Info.map.createdObjects.Length);
        Assert.Equal(1.5f, Object.FindObjectOfType<Elevator>().travelTime, 3);
        // The floor's 43 tiles show up as 129 children under the map's first child.
        Assert.Equal(43 * 3, Info.map.transform.GetChild(0).childCount);
        Assert.Equal(3, Camera.main.transform.position.x);
    }

    [Fact]
    public void KeyboardWalksStopsJumpsCrouchesSlidesAttacksAndSlams()
    {
        string map = Map(Group(0, "4 1", "9 1", "17 1"));
        // Walk right, jump, jump again while rising, land back on y 0.5, then crouch. The crouch
        // is checked through the collider height of 0.8.
        Vector2[] p = Positions(Play(map, "hold RightArrow 60\nprint\nhold Space 1\nwait 14\nprint\nhold Space 1\nwait 10\nprint\nwait 60\nprint\nhold DownArrow 1\nprint"));
        Assert.Equal(3.25f, p[0].x, 2);
        Assert.True(p[1].y > 2.5f && p[2].y > p[1].y && p[3].y == .5f);
        Assert.Equal(.8f, Controller.player.GetBoxCollider().size.y, 3);
        Assert.Equal(3, Info.map.CratesAmount());
        // After 40 frames of walking, an attack breaks the crate at x 4, leaving two of three.
        Assert.Contains("crates 2", Play(map, "hold RightArrow 40\nhold X 1\nwait 5\nprint"));
        Vector2[] slide = Positions(Play(Map(""), "hold RightArrow 20\nprint\nhold RightArrow DownArrow 20\nprint"));
        Assert.True(slide[1].x - slide[0].x > 3);
        // Jump from the start, then press DownArrow in the air to slam onto the crate at 0 1 under
        // the fox.
        Assert.Contains("crates 0", Play(Map(Group(0, "0 1")), "wait 30\nhold Space 1\nwait 8\nhold DownArrow 1\nwait 30\nprint", 2).Replace("crates 1", ""));
    }

    [Fact]
    public void TouchSchemesMoveAndJump()
    {
        // Scheme 0: a drag on the left half moves the fox right, and an upward drag at x 1500
        // makes it jump.
        Vector2[] stick = Positions(Play(Map(""), "touch 300 300 30 600 300\nprint\ntouch 1500 300 6 1500 700\nwait 5\nprint", 0));
        Assert.True(stick[0].x > 2 && stick[1].y > 1.5f);
        Vector2[] arrows = Positions(Play(Map(""), "touch 600 100 30\nprint\ntouch 1800 100 2\nwait 5\nprint", 1));
        Assert.True(arrows[0].x > 2 && arrows[1].y > 1.5f);
    }

    static string Above(string dynamic, int x = 0)
    {
        // Moves the start up to (x, 3), so the player drops onto whatever sits at row 1 under it.
        return Map(dynamic, x + ":0:" + x + ":3:50:1:60:1:-2:0:40:4");
    }

    static float Highest(string map)
    {
        // Prints every 2 frames for 80 frames and keeps the highest y. Comparing crate 10 with
        // crate 0 shows the extra bounce.
        return Positions(Play(map, string.Concat(Enumerable.Repeat("wait 2\nprint\n", 40)))).Max(p => p.y);
    }

    [Fact]
    public void CratesAndPickupsServeTheirStockMethods()
    {
        // Run.Data is called here instead of through Play, because Play would call it again after
        // Info.state[1] is set.
        Run.Data();
        Info.state[1] = 99;
        PlayerPrefs.SetInt("Opcje1", 2);
        Assert.Contains("lives 6 coins 3", Run.Keep("wait 60", "level", Above(Group(2, "0 1"))));
        Assert.Contains("lives 6", Play(Above(Group(1, "0 1")), "wait 60"));
        string mouse = Play(Above(Group(3, "0 1") + Group(28, "3 1")), "wait 60\nprint\nhold RightArrow 30\nprint");
        Assert.Contains("mice 1", mouse);
        Assert.Contains("mice 0 crates 0 lost False", Last(mouse));
        // Three crates stacked at x 3. After the attack only one is left, and the third listed
        // object has fallen to y 1.
        Play(Map(Group(0, "3 1", "3 2", "3 3")), "hold RightArrow 30\nhold X 1\nwait 60");
        Assert.Equal(1, Info.map.CratesAmount());
        Assert.Equal(1, Info.map.createdObjects[2].transform.position.y, 2);
        // A crate beside TNT (group 9): after 60 frames nothing has gone off, but 200 frames later
        // both crates are gone and the run is lost.
        string tnt = Play(Above(Group(0, "1 1") + Group(9, "0 1")), "wait 60\nprint\nwait 200");
        Assert.Contains("crates 2 lost False", tnt);
        Assert.Contains("crates 0 lost True", Last(tnt));
        Assert.Contains("crates 0 lost True", Play(Map(Group(0, "4 1") + Group(8, "3 1")), "hold RightArrow 30\nwait 10"));
        Assert.Contains("crates 0 lost False", Play(Above(Group(7, "0 1") + Group(0, "21 1") + Group(8, "20 1")), "wait 60"));
        // The crate of group 10 must lift the fox more than one unit above the peak reached on a
        // plain crate.
        Assert.True(Highest(Above(Group(10, "0 1"))) > Highest(Above(Group(0, "0 1"))) + 1);
        Assert.Contains("crates 1", Play(Above(Group(11, "0 1 1") + Group(12, "5 1 0")), "wait 60"));
    }

    [Fact]
    public void BigRabbitAttacksInViewHurtsOnTouchAndLeavesABounce()
    {
        Play(Map(Group(28, "3 1")), "wait 30");
        Animation model = Object.FindObjectOfType<BigRabbit>().transform.GetChild(0).GetComponent<Animation>();
        int off = 0; // a 1 s clip, back to back: off for one frame at the most
        // Host.Frame runs one frame per iteration. The counter off resets on every frame the clip
        // plays, so two silent frames in a row fail.
        for (int frame = 0; frame < 150; frame++, Host.Frame())
            Assert.True((off = model.IsPlaying("attack") ? 0 : off + 1) < 2, "attack off at frame " + frame);
        string touch = Play(Map(Group(28, "3 1")), "wait 30\nhold RightArrow 30");
        Assert.Contains("lost True", Last(touch));
        // A jump onto the rabbit from above must leave a Bounce whose animation is playing.
        Play(Above(Group(28, "0 1")), "wait 40\nhold RightArrow Space 1\nhold RightArrow 6\nwait 35");
        Assert.True(Object.FindObjectOfType<Bounce>().animation.IsPlaying("bounce"));
    }

    [Fact]
    public void ElevatorTravelsWaitsComesBackAndCarriesTheFox()
    {
        // The fox starts on the elevator. By frame 100 it has been carried right and up, and by
        // frame 215 the elevator is back near x 0 with the fox.
        Vector2[] p = Positions(Play(Above(Group(27, "0 1 20:5:0:3:0:0")), "wait 100\nprint\nwait 115\nprint"));
        Assert.True(p[0].x > 2 && p[0].y > 1);
        Assert.Equal(0, Object.FindObjectOfType<Elevator>().transform.position.x, 1);
        Assert.True(p[1].x < .5f);
    }

    [Fact]
    public void DeathTakesALifeAndRespawnsAtTheCheckpointWithNoLivesTheLevelRestarts()
    {
        string map = Map(Group(0, "2 1") + Group(5, "5 1"), gapFrom: 9, gapTo: 11);
        // Two crates are broken on the way, then the fox walks into the 9 to 11 gap. The respawn
        // print shows x 5 with lives 4, and walking left then takes it back under x 1.5.
        string output = Play(map, "hold RightArrow 30\nhold X 1\nwait 20\nhold RightArrow 30\nhold X 1\nwait 20\nhold RightArrow 60\nwait 150\nprint\nhold LeftArrow 40");
        Assert.Contains("player (5.00, 0.50) lives 4", output);
        Assert.True(Positions(output).Last().x < 1.5f);
        Run.Data();
        // With state[0] at 0, the fall into the 3 to 11 gap costs the last life. The level loads
        // twice, and the last line shows lives 5 after the restart.
        Info.state[0] = 0;
        PlayerPrefs.SetInt("Opcje1", 2);
        output = Run.Keep("hold RightArrow 120\nwait 150", "level", Map("", gapFrom: 3, gapTo: 11));
        Assert.Equal(2, Regex.Matches(output, "^scene 3", RegexOptions.Multiline).Count);
        Assert.Contains("lives 5", Last(output));
    }

    [Fact]
    public void WinShowsTheEarnedCrystalsAndReturnsToThePreviousScene()
    {
        // The floor ends past the finish: the fox walks off it during the win screen.
        string output = Play(Map(Group(3, "1 1"), "0:0:0:1:2:1:4:1:-2:0:40:4", gapFrom: 6, gapTo: 40), "hold X 1\nwait 5\nhold RightArrow 80\nwait 400");
        Assert.Contains("scene 1", output);
        // The win sets the first two achievement flags, and the mouse from group 3 counts in
        // Mouse.number.
        Assert.True(Info.achievement[0] && Info.achievement[1]);
        Assert.Equal(1, Mouse.number);
        Run.Keep("wait 1", "room");
        Assert.False(Info.Lost); // left by the win, it would freeze the room's fox at its first slam
    }

    [Fact]
    public void PauseShowsTheCratesAndContinueRestartAndQuitWork()
    {
        // Escape opens the pause and prints the crate count 0/1. Continue closes it, Restart loads
        // scene 3 a second time, and Quit leads to scene 1.
        string output = Play(Map(Group(0, "3 1")), "hold Escape 1\nprint\ncall PopupMenu.Continue\nprint\nwait 1\nhold Escape 1\ncall PopupMenu.Restart\nwait 2\nhold Escape 1\ncall PopupMenu.Quit\nwait 2");
        Assert.Contains("text Komunikat: 0/1", output);
        Assert.Contains("pause True", output);
        Assert.Contains("pause False", output);
        Assert.Equal(2, Regex.Matches(output, "^scene 3", RegexOptions.Multiline).Count);
        Assert.Contains("scene 1", output);
    }

    [Fact]
    public void FoxRollRollsBySpeedOfInputAndDrills()
    {
        // First field 1 selects FoxRoll. Rolling right for 60 frames covers more than 5 units, and
        // holding left for as long then moves less than 2.5 further.
        Vector2[] p = Positions(Play(Map("", "1:0:0:1:50:1:60:1:-2:0:40:4"), "wait 60\nprint\nhold RightArrow 60\nprint\nhold LeftArrow 60\nprint"));
        Assert.IsType<FoxRoll>(Controller.player);
        Assert.True(p[1].x - p[0].x > 5 && p[2].x - p[1].x < 2.5f);
        // Starting at 4 7 above the crates at 5, 6 and 7, one DownArrow drills through one of the
        // three.
        Assert.Contains("crates 2", Play(Map(Group(0, "5 1", "6 1", "7 1"), "1:0:4:7:50:1:60:1:-2:0:40:4"), "wait 5\nhold DownArrow 1\nwait 60"));
    }

    [Fact]
    public void CheckpointMetalQuestionMarkStarLevelCrackAndTrapdoorServeTheirStockMethods()
    {
        Play(Above(Group(6, "0 1")), "wait 60");
        Assert.NotNull(GameObject.Find("Metal(Clone)"));
        // The coin count from group 4 is checked only within 3 to 7.
        Assert.InRange(int.Parse(Regex.Match(Play(Above(Group(4, "0 1")), "wait 60"), @"coins (\d+)").Groups[1].Value), 3, 7);
        Assert.Contains("coins 1", Play(Map(Group(13, "2 1")), "hold RightArrow 30"));
        Vector2[] crack = Positions(Play(Above(Group(29, "0 1")), "wait 30\nprint\nwait 120\nprint"));
        Assert.True(crack[0].y > 1 && crack[1].y == .5f);
        // The gap removes the floor tile at x 0. The fox stands on the trapdoor at 0 2 above y 2,
        // then falls below y 0 once it opens.
        Vector2[] trapdoor = Positions(Play(Map(Group(30, "0 2"), "0:0:0:4:50:1:60:1:-2:-5:40:4", 0, 0), "wait 30\nprint\nwait 90\nprint"));
        Assert.True(trapdoor[0].y > 2 && trapdoor[1].y < 0);
    }

    [Fact]
    public void SoundsReachAnAudioSourceOnlyWhenSoundIsOn()
    {
        string map = Map(Group(0, "3 1") + Group(9, "3 2"));
        Play(map, "hold RightArrow 30\nhold X 1\nwait 1");
        Assert.True(GameObject.Find("item").GetComponent<AudioSource>().isPlaying);
        Assert.NotNull(GameObject.Find("explosion"));
        Play(Above(Group(9, "0 1")), "wait 30");
        Assert.NotNull(GameObject.Find("countdown"));
        // The flag is restored straight after the run and before the assertion, so a failed check
        // cannot leave sound off for other tests.
        Silnik.sound = false;
        Play(map, "hold RightArrow 30\nhold X 1\nwait 1");
        Silnik.sound = true;
        Assert.Null(GameObject.Find("item"));
    }
}
