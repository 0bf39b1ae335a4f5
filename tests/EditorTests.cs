/*
 * Drives the editor scene (`editor 1`) through scripted taps and touches, then checks the printed
 * output and the editor and game map files written by Save. Each test builds its script with Steps
 * and starts it with Run.Script. Where a later part must carry on from the earlier state, it uses
 * Run.Keep. The shared step strings Rails and Link are spliced into several scripts.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The editor's jobs, run as users do: `editor 1` and taps. Steps are separated by ';' and
/// 10 frames apart (EditorControl takes a new tap 10 frames after the last one). World taps and saved files
/// do not depend on the view, which Try keeps for the app's life.
/// </summary>
public class EditorTests
{
    /// <summary>
    /// Chooses entry 23 of the Background palette and lays it along y 3 from x 2 to 6, so the later
    /// tapworld 4 3 with object 19 lands on this row.
    /// </summary>
    const string Rails = "tapui Background;tapui 23;tapworld 2 3;tapworld 3 3;tapworld 4 3;tapworld 5 3;tapworld 6 3";
    /// <summary>
    /// Places two crates from entry 12 and two from entry 11, then taps them in pairs, including a
    /// repeated tap and a crate that is already linked, before FormEnd closes the form.
    /// </summary>
    const string Link = "tapui Crates;tapui 12;tapworld -3 1;tapworld -4 1;tapui Crates;tapui 11;tapworld -6 1;tapworld -7 1;"
        + "tapworld -6 1;tapworld -3 1;tapworld -4 1;tapworld -4 1;tapworld -7 1;tapworld -3 1;tapui FormEnd";

    /// <summary>
    /// Example: "tapui A;tapui B" becomes "wait 2\ntapui A\nwait 10\ntapui B\nwait 10\n", so every
    /// step, the last included, is followed by the ten-frame gap.
    /// </summary>
    static string Steps(string steps) { return "wait 2\n" + steps.Replace(";", "\nwait 10\n") + "\nwait 10\n"; }
    static string Editor() { return File.ReadAllText(Info.sciezkaEdytor); }
    static string Game() { return File.ReadAllText(Info.sciezkaGra); }

    [Fact]
    public void PlacesSnappedInIdOrderRefusesTerrainColumnAndBrushesOneUndoStep()
    {
        string output = Run.Script(Steps("tapui Objects1;tapui 15;tapworld 0.3 -0.2;tapworld 0 2;tapui Crates;tapui 3;tapworld 1 1;"
            + "tapui Crates;tapui 0;tapui Brush;touch 720 540 7 1080 540;touch 720 600 7 1080 600;tapui Brush;tapui Undo;tapui Save"), "editor", "1");
        Assert.Contains("text Communique: Every terrain field have to have unique horizontal position", output);
        // The tap at 0.3 -0.2 is saved snapped at 0 0, and the second group-15 tap at 0 2 is
        // refused. Crate group 0 is written before group 3 although it was placed later, and it
        // keeps the five crates left after Undo takes back only the second brush stroke.
        Assert.Matches("\n15\t1\n0\t0\n\\*\n0\t5\n(-?\\d+\t-?\\d+\n){5}3\t1\n1\t1\n\\*\n$", Editor());
    }

    [Fact]
    public void BinDeletesAndUndoRestoresOrRemoves()
    {
        Run.Script(Steps("tapui Crates;tapui 0;tapworld 0 1;tapworld 1 1;tapui Bin;tapworld 0 1;tapui Bin;tapui Undo;tapui Undo;tapui Save"), "editor", "1");
        // The first Undo brings back the binned crate at 0 1 and the second removes the later one
        // at 1 1, so only 0 1 remains.
        Assert.EndsWith("\n*\n0\t1\n0\t1\n*\n", Editor());
    }

    [Fact]
    public void SettingsCycleNamesAndSetPoints()
    {
        string output = Run.Script(Steps("tapui Settings;tapui Character;tapui TimeOfDay;tapui TimeOfDay;tapui StartPosition;tapworld -2 4;"
            + "tapui Settings;tapui CrystalPosition;tapworld 3 5;tapui Settings;tapui FinishPosition;tapworld 8 2;tapui Save"), "editor", "1");
        Assert.Contains("text CharacterText: FoxRoll\ntext TimeOfDayText: Evening\ntext TimeOfDayText: Night", output);
        // The settings line reads character 1, time of day 2 after two taps, start -2 4, crystal 3
        // 5 and finish 8 2.
        Assert.StartsWith("0\n1:2:-2:4:3:5:8:2:", Editor());
    }

    [Fact]
    public void NonstandardFormsSelectorLinksAndMounting()
    {
        string output = Run.Script(Steps(Rails + ";tapui Objects2;tapui 19;tapworld 4 6;tapworld 4 3;tapworld 4 3;tapui Plus0;tapui Minus1;tapui FormEnd;"
            + "tapui Crates;tapui 12;tapworld -3 2;tapworld -3 2;tapui 7;tapui Plus0;tapui Plus0;tapui Plus0;" + Link + ";tapui Save"), "editor", "1");
        foreach (string text in new[] { "Elevator requires mounting", "Row0: Speed: 21", "Row1: Delay: 4", "Row0: Crate: 7", "already assigned to another one" })
            Assert.Contains(text, output);
        // The elevator row at 4 3 carries speed 21 and delay 4, the values that Plus0 and Minus1
        // showed on the form.
        Assert.Contains("\n11\t2\n-7\t1\n-6\t1\t2\n12\t3\n-3\t1\t0\n-4\t1\t0\n-3\t2\t9\n27\t1\n4\t3\t21:4:1:1:0:0\n*", Editor());
    }

    [Fact]
    public void SaveSplitsTerrainAndReopenLoadsTheSameMap()
    {
        Run.Script(Steps("tapui Objects1;tapui 15;tapworld 0 0;tapworld 1 0;tapworld 3 0;tapui Settings;tapui Character;tapui SettingsEnd;"
            + Rails + ";tapui Objects2;tapui 19;tapworld 4 3;" + Link + ";tapui Save"), "editor", "1");
        string editor = Editor(), game = Game();
        // Unlike the editor file, the game file holds the three group-15 taps under ids 15, 16 and
        // 17, each with one tile.
        Assert.StartsWith("0\n1:0:0:1:5:1:10:1:-7:0:6:3\n15\t1\n3\t0\n16\t1\n0\t0\n17\t1\n1\t0\n31\t5\n", game);
        Assert.Contains("\n-6\t1\t3\n", game);
        // Reopens the same slot and saves with no edits. Both files must come back identical, so
        // loading and saving lose nothing.
        Run.Keep(Steps("tapui Save"), "editor", "1");
        Assert.Equal(editor, Editor());
        Assert.Equal(game, Game());
    }

    [Fact]
    public void TryPlaysAndComesBackAtTheViewExitSavesToMenu()
    {
        // The touch drags the view before Try, and the later asserts check that this view survives
        // playing, pausing and quitting back to scene 4.
        string output = Run.Script(Steps("tapui Objects1;tapui 15;tapworld 0 0;touch 960 540 10 1200 300;tapui Try;wait 50;print;hold Escape 1;call PopupMenu.Quit"), "editor", "1");
        Assert.Contains("scene 3\n", output);
        Assert.Contains("state scene 3 player (0.00, 0.50)", output);
        Assert.Matches("scene 4\nstate scene 4[^\n]*\n$", output);
        Vector3 view = Camera.main.transform.position;
        Assert.Equal(-3.56, view.x, 0.01);
        Assert.Equal(8.56, view.y, 0.01);
        output = Run.Keep(Steps("tapui Crates;tapui 0;tapworld 3 3;tapui Exit"), "editor", "1");
        // Only the part after the editor's scene 4 line is searched, so the scene 1 found there
        // comes from Exit.
        Assert.Contains("scene 1\n", output.Substring(output.IndexOf("scene 4")));
        Assert.EndsWith("0\t1\n3\t3\n*\n", Editor());
    }
}
