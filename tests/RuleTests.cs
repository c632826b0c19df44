/*
 * Checks the rules the game's jobs rest on, by driving scenes through the Play and Host helpers
 * and asserting on the components that result. Most tests load "Level 1" or assemble objects
 * inside Play.Build, change one input such as a stamp label, lever or cursor modifier, and then
 * advance a frame with Host.Frame so the scripts react. The cases cover stamp labels and masses,
 * the labelling machine's fields, cursor modifiers, clamped charge and mood values, shared
 * conveyor sound, magnet filtering and AND triggers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Both properties look the object up again on every access, so they follow whatever the most
    /// recently loaded level holds.
    /// </summary>
    static GameObject Box { get { return Play.Find("Box"); } }
    static Stamp BoxStamp { get { return Box.GetComponentInChildren<Stamp>(); } }

    [Fact]
    public void Stamp_SameTextInOtherCaseKeepsTheSetup_UnknownTypeKeepsIt_NoMassLineKeepsTheMass()
    {
        Play.Load("Level 1");
        BoxStamp.Label = "CAR\n3";
        Host.Frame();
        var wheel = Box.transform.FindChild("Wheel 1");
        BoxStamp.Label = "car\n3";
        Host.Frame();
        // The same Transform instance must come back, which shows that a label differing only in
        // case rebuilt nothing.
        Assert.Same(wheel, Box.transform.FindChild("Wheel 1"));

        BoxStamp.Label = "foo\n5";
        Host.Frame();
        Assert.Same(wheel, Box.transform.FindChild("Wheel 1"));
        // An unknown type such as "foo" still applies its mass line, here 5, and leaves the
        // existing wheel in place.
        Assert.Equal(5, Box.GetComponent<Rigidbody2D>().mass);
        // The shown text is upper-cased even though the label was assigned in lower case.
        Assert.Equal("FOO\n5", BoxStamp.GetComponent<TextMesh>().text);

        BoxStamp.Label = "BALL";
        Host.Frame();
        Assert.NotNull(Box.GetComponent<CircleCollider2D>());
        Assert.Null(Box.transform.FindChild("Wheel 1"));
        // The mass set from the earlier label survives, because "BALL" has no mass line.
        Assert.Equal(5, Box.GetComponent<Rigidbody2D>().mass);
    }

    [Fact]
    public void Stamp_AMassThatIsMissingOrNotAWholeNumberKeepsTheBodysMass()
    {
        Stamp stamp = null;
        // The whole setup runs inside Play.Log so that the test can check the captured output for
        // errors.
        var log = Play.Log(() =>
        {
            Play.Build(() =>
            {
                var body = Play.Make<Rigidbody2D>("Ball");
                var label = new GameObject("Label");
                label.transform.parent = body.transform;
                // The body is turned upside down, so the label's mass line is read in its rotated
                // form.
                body.rotation = 180;
                label.AddComponent<TextMesh>();
                stamp = label.AddComponent<Stamp>();
                stamp.TextLabel = "BALL";
            });
            stamp.Label = "BOX\n1.5";
            Host.Frame();
        });
        Assert.DoesNotContain("Error", log);
        // "1.5" is not a whole number, so the body keeps its mass of 1, and no error is logged.
        Assert.Equal(1, Play.Get<Rigidbody2D>("Ball").mass);
    }

    [Fact]
    public void Stamp_UpsideDownMassIsReadReversedWithSixAndNineSwapped()
    {
        Play.Load("Level 1");
        BoxStamp.Label = "BOX\n16";
        Host.Frame();
        Assert.Equal(16, Box.GetComponent<Rigidbody2D>().mass);
        Box.GetComponent<Rigidbody2D>().rotation = 180;
        Host.Frame();
        // Worked example: "16" read reversed is "61", and swapping 6 and 9 gives "91".
        Assert.Equal(91, Box.GetComponent<Rigidbody2D>().mass);
    }

    [Fact]
    public void LabellingMachine_ALabelWithoutMassLineEmptiesTheWeightField()
    {
        Play.Load("Level 1");
        Play.Click(-2, 0);
        BoxStamp.Label = "BALL";
        Play.Click(-2, 0);
        var machine = Play.Get<Etikettiermaschine>("Labelling Machine");
        Assert.Equal("BALL", machine.type.text);
        // The second click reads the new label; with no mass line, the weight field becomes empty.
        Assert.Equal("", machine.weight.text);
    }

    [Fact]
    public void Cursor_GrabbedWinsOverGrabbableAndOnlyTheMaskedBitChanges()
    {
        Play.Load("Level 1");
        CursorManager.setCursorModifier(CursorManager.CursorModifier.grabbable, CursorManager.CursorModifier.grabbable);
        Assert.Equal("Cursor Grabbable", Host.CursorTexture.name);
        CursorManager.setCursorModifier(CursorManager.CursorModifier.grabbed, CursorManager.CursorModifier.grabbed);
        Assert.Equal("Cursor Grabbed", Host.CursorTexture.name);
        // Only the bits in the mask change: clearing grabbed leaves the grabbable bit set, so the
        // cursor falls back to "Cursor Grabbable".
        CursorManager.setCursorModifier(CursorManager.CursorModifier.grabbed, CursorManager.CursorModifier.normal);
        Assert.Equal("Cursor Grabbable", Host.CursorTexture.name);
        CursorManager.setCursorModifier(CursorManager.CursorModifier.grabbable, CursorManager.CursorModifier.normal);
        Assert.Equal("Cursor", Host.CursorTexture.name);

        Host.Reset();
        CursorManager.setCursorModifier(CursorManager.CursorModifier.grabbed, CursorManager.CursorModifier.grabbed);
        // After Host.Reset the same call leaves no cursor texture at all.
        Assert.Null(Host.CursorTexture);
    }

    [Fact]
    public void ChargeAndMood_AreClampedAndRaiseNoEventWhenTheClampedValueStays()
    {
        var mood = new MoodProperty();
        var charge = new ChargeProperty();
        int events = 0;
        mood.ValueChanged += (s, e) => events++;
        charge.ValueChanged += (s, e) => events++;
        mood.Value = 3;
        mood.Value = 2;
        Assert.Equal(1, mood.Value);
        mood.Value = -3;
        Assert.Equal(-1, mood.Value);
        charge.Value = -1;
        Assert.Equal(0, charge.Value);
        charge.Value = 5;
        charge.Value = 1.5f;
        Assert.Equal(1, charge.Value);
        // Only an assignment whose clamped result differs from the current value raises
        // ValueChanged, so repeats that clamp to the same value add nothing.
        Assert.Equal(3, events);
    }

    static ConveyorBelt Belt(string name, Lever lever)
    {
        var belt = Play.Make<SurfaceEffector2D>(name).gameObject;
        // The AudioSource is added first, so it already exists when ConveyorBelt is attached.
        belt.AddComponent<AudioSource>();
        var script = belt.AddComponent<ConveyorBelt>();
        script.Trigger = new ITriggerContainer { Result = lever };
        return script;
    }

    [Fact]
    public void ConveyorBelts_ShareOneSoundWhileAnyRuns()
    {
        Lever first = null, second = null;
        ConveyorBelt[] belts = null;
        Play.Build(() =>
        {
            first = Play.Make<Lever>("First");
            first.Set(true);
            second = Play.Make<Lever>("Second");
            second.Set(true);
            belts = new[] { Belt("A", first), Belt("B", second) };
        });
        var playing = belts.Select(b => b.GetComponent<AudioSource>());
        // Both belts are running, yet only one of their audio sources plays.
        Assert.Single(playing, a => a.isPlaying);
        first.Set(false);
        Host.Frame();
        Assert.Same(belts[1].GetComponent<AudioSource>(), Assert.Single(playing, a => a.isPlaying));
        second.Set(false);
        Host.Frame();
        Assert.DoesNotContain(playing, a => a.isPlaying);
        first.Set(true);
        // No frame is advanced here, so turning the lever back on starts the sound at once.
        Assert.Same(belts[0].GetComponent<AudioSource>(), Assert.Single(playing, a => a.isPlaying));
    }

    [Fact]
    public void Magnet_IgnoresMetalOutsideItsConeAndBodiesOffTheMetalLayer_AndPullsOnlyItselfInSelfMode()
    {
        Play.Load("Level 1", 0);
        var metal = Play.Find("Metal");
        var magnet = Play.Get<Rigidbody2D>("Magnet");
        metal.transform.position = new Vector3(-1.5f, 2, 0);
        Host.Frames(2);
        // At this position the metal lies outside the magnet's cone, so the magnet does not move.
        Assert.Equal(Vector2.zero, magnet.velocity);
        metal.transform.position = new Vector3(-3, 3, 0);
        var layer = metal.layer;
        metal.layer = 0;
        Host.Frames(2);
        Assert.Equal(Vector2.zero, magnet.velocity);
        metal.layer = layer;
        magnet.GetComponent<Magnet>()._type = Magnet.MagMode.self;
        Host.Frames(2);
        // In self mode the magnet moves toward the metal while the metal's velocity stays zero;
        // the comparison uses three decimal places.
        Assert.Equal(0.72f, magnet.velocity.y, 3);
        Assert.Equal(Vector2.zero, metal.GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void AndOperation_IsTrueOnlyWhileAllTriggersAre_AndLetsGoWhenDisabled()
    {
        Lever first = null, second = null;
        AndOperation and = null;
        Play.Build(() =>
        {
            first = Play.Make<Lever>("First");
            second = Play.Make<Lever>("Second");
            and = Play.Make<AndOperation>("And");
            and.Triggers = new List<ITriggerContainer> { new ITriggerContainer { Result = first }, new ITriggerContainer { Result = second } };
        });
        first.Set(true);
        Assert.False(and.Value);
        second.Set(true);
        Assert.True(and.Value);
        first.Set(false);
        Assert.False(and.Value);
        and.enabled = false;
        // Disabling the operation sets UsedTriggers to null, so later lever changes no longer
        // reach its Value.
        Assert.Null(and.UsedTriggers);
        first.Set(true);
        Assert.False(and.Value);
    }
}
