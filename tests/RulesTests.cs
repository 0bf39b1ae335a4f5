using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: what a win earns, and how a nonstandard field reads its values.
/// </summary>
public class RulesTests
{
    [Fact]
    public void WinEarnsTheDiamondAllCratesAndTheSkull()
    {
        // Destroy is deferred to the end of a frame, which is why the next step runs Host.Frame
        // before building the challenge.
        Run.Script("wait 1", "level", "0\n0:0:0:1:50:1:60:1:-2:0:40:4\n15\t1\n0\t0\n*\n0\t1\n3\t1\n*\n");
        Initializer initializer = Object.FindObjectOfType<Initializer>();
        Info.achievement = new[] { true, false, false, false, false, false };
        NormalChallenge normal = new NormalChallenge(string.Empty, initializer);
        // Before anything is collected, Win returns null rather than an empty array.
        Assert.Null(normal.Win());
        normal.Diament();
        Assert.Equal(new[] { 0 }, normal.Win());
        StoryChallenge story = new StoryChallenge("0:0", initializer, string.Empty);
        story.Czaszka();
        Assert.Equal(new[] { 2 }, story.Win());
        story.Diament();
        // When both are earned, the indices come back in ascending order, 0 then 2.
        Assert.Equal(new[] { 0, 2 }, story.Win());
        // Removing the first created object and letting one frame pass makes a fresh normal
        // challenge report 1.
        Object.Destroy(Info.map.createdObjects[0]);
        Host.Frame();
        Assert.Equal(new[] { 1 }, new NormalChallenge(string.Empty, initializer).Win());
    }

    [Fact]
    public void NonstandardValuesAreCutOrPaddedToTheirNames()
    {
        EditorNonstandard nonstandard = new GameObject().AddComponent<EditorNonstandard>();
        nonstandard.valueName = new[] { "Speed", "Delay" };
        // Three values against two names: the extra 7 is dropped.
        nonstandard.Load("5:6:7");
        Assert.Equal(new[] { 5, 6 }, nonstandard.value);
        // One value against two names: the missing slot is padded with 0.
        nonstandard.Load("5");
        Assert.Equal(new[] { 5, 0 }, nonstandard.value);
        nonstandard.valueName = new string[0];
        // With no names the values are neither cut nor padded, so saving rejoins them with colons.
        nonstandard.Load("1:2:3");
        Assert.Equal("1:2:3", nonstandard.SaveToText());
    }

    [Fact]
    public void UndoHistoryKeepsThe30NewestSteps()
    {
        EditorController controller = new GameObject().AddComponent<EditorController>();
        controller.activityGameObject = new GameObject();
        // Thirty-one steps, one past the cap.
        for (int i = 0; i < 31; i++)
        {
            controller.brushedObjects.Add(new GameObject(i.ToString()));
            controller.NewActivity();
        }
        Assert.Equal(30, controller.activities.Count);
        // The list runs newest first, so step "0" fell off the end and "1" is now the oldest kept,
        // at index 29.
        Assert.Equal("1", controller.activities[29].gameObject[0].name);
    }
}
