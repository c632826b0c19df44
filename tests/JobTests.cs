/*
 * Xunit tests that load the example's scenes, or build small ones with Play.Build, and drive them
 * through Play and Host calls such as touches, clicks, key cards, frames and waits, then assert on
 * what the game's scripts set up or change. Some assertions follow a Touch, Click or button Invoke
 * directly, so those handlers are expected to act at once. Others follow Host.Frame or Play.Wait,
 * because the scripts act in their per-frame updates. Each test loads or builds its own scene
 * first, so the objects and components it reads come from that scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of ../shared/jobs.md, played through the example's scenes on the stand-in.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Both are properties, so the Box is looked up again on every use and always belongs to the
    /// scene the test has just loaded.
    /// </summary>
    static Rigidbody2D BoxBody { get { return Play.Get<Rigidbody2D>("Box"); } }
    static Stamp BoxStamp { get { return Play.Find("Box").GetComponentInChildren<Stamp>(); } }

    [Fact]
    public void Job01_Stamp_CarLabelGivesWheelsSoundLayerAndMass()
    {
        Play.Load("Level 1");
        // A stamp label is the type, a newline and the weight; one frame lets the box apply it,
        // and the weight 3 turns up as the body's mass.
        BoxStamp.Label = "car\n3";
        Host.Frame();
        var box = Play.Find("Box");
        var wheel = box.transform.FindChild("Wheel 1").GetComponent<HingeJoint2D>();
        Assert.Equal(300, wheel.motor.motorSpeed);
        Assert.Same(BoxBody, wheel.connectedBody);
        Assert.NotNull(box.transform.FindChild("Wheel 2"));
        Assert.True(box.transform.FindChild("SoundObject").GetComponent<AudioSource>().loop);
        // Single rather than NotNull: applying CAR must leave exactly one box collider on the
        // object, not add a second one.
        Assert.Single(box.GetComponents<BoxCollider2D>());
        Assert.Equal(LayerMask.NameToLayer("Metal"), box.layer);
        Assert.Equal(3, BoxBody.mass);
        Assert.Equal(500, BoxBody.angularDrag);

        // An R in front of the type reverses the wheels: the same car with RCAR turns the motor
        // speed from 300 to -300 after one frame.
        BoxStamp.Label = "RCAR\n3";
        Host.Frame();
        Assert.Equal(-300, box.transform.FindChild("Wheel 1").GetComponent<HingeJoint2D>().motor.motorSpeed);
    }

    [Theory]
    [InlineData("WALL", typeof(BoxCollider2D), RigidbodyConstraints2D.FreezeAll, "Default")]
    [InlineData("BALL", typeof(CircleCollider2D), RigidbodyConstraints2D.None, "Default")]
    [InlineData("BIKE", typeof(BoxCollider2D), RigidbodyConstraints2D.None, "Fahrrad")]
    [InlineData("JUMP", typeof(JumpyThing), RigidbodyConstraints2D.None, "Default")]
    [InlineData("UFO", typeof(Ballon), RigidbodyConstraints2D.None, "Metal")]
    [InlineData("0G", typeof(Ballon), RigidbodyConstraints2D.None, "Default")]
    [InlineData("RAND", typeof(RandomBall), RigidbodyConstraints2D.None, "Default")]
    public void Job01_Stamp_EachTypeGetsItsSetup(string type, Type script, RigidbodyConstraints2D constraints, string layer)
    {
        Play.Load("Level 1");
        BoxStamp.Label = type + "\n4";
        Host.Frame();
        var box = Play.Find("Box");
        Assert.NotNull(box.GetComponent(script));
        // Exactly one Collider2D of any kind, so moving to a circle or to a scripted type must not
        // leave a second collider behind.
        Assert.Single(box.GetComponents<Collider2D>());
        Assert.Equal(constraints, BoxBody.constraints);
        Assert.Equal(LayerMask.NameToLayer(layer), box.layer);
        Assert.Equal(type == "BIKE", box.transform.FindChild("Wheel 1") != null);
        Assert.Equal(type == "0G" ? 0 : type == "UFO" ? -0.2f : 1, BoxBody.gravityScale);
    }

    [Fact]
    public void Job02_MovementScripts_BalloonFloatsAndLevels_JumpAndRandomPush()
    {
        Play.Load("Level 1");
        // A gravity scale of 2 and a 90 degree tilt are set first, so the test can see 0G and UFO
        // change them and the plain BOX label bring back the 2.
        BoxBody.gravityScale = 2;
        BoxBody.rotation = 90;
        BoxStamp.Label = "0G\n1";
        Host.Frame();
        BoxStamp.Label = "UFO\n1";
        // Two frames under UFO: gravity is -0.2 and the tilt has moved from 90 toward level
        // without reaching it, hence the range 80 to 89.
        Host.Frames(2);
        Assert.Equal(-0.2f, BoxBody.gravityScale);
        Assert.InRange(BoxBody.rotation, 80, 89);
        BoxStamp.Label = "BOX\n1";
        Host.Frame();
        // BOX gives back the gravity scale of 2 the body had before 0G, not the default 1.
        Assert.Equal(2, BoxBody.gravityScale);

        BoxStamp.Label = "JUMP\n2";
        // JUMP with weight 2: at 1.9 seconds no jump has happened yet, and by 2.1 seconds the
        // vertical velocity is 6 to three decimals.
        Play.Wait(1.9f);
        Assert.Equal(0, BoxBody.velocity.y);
        Play.Wait(0.2f);
        Assert.Equal(6, BoxBody.velocity.y, 3);

        BoxStamp.Label = "RAND\n2";
        // Velocity is zeroed after the switch to RAND, so a nonzero value two frames later can
        // only come from the random push.
        BoxBody.velocity = Vector2.zero;
        Host.Frames(2);
        Assert.NotEqual(Vector2.zero, BoxBody.velocity);
    }

    [Fact]
    public void Job03_StampingMachine_StampsPreviewsOpensCanvasAndGreysWhenOff()
    {
        Play.Load("Level 1");
        var machine = Play.Get<StempelMaschine>("Stamping Machine");
        var box = Play.Find("Box");
        machine.type.text = "ball";
        machine.weight.text = "4";
        // The touch copies the typed fields into the machine's preview label only; the box keeps
        // BOX\n2 until the switch is thrown, while the machine turns its collider off and greys to
        // a red of 0.3.
        Play.Touch(box, machine.gameObject);
        Assert.Equal("ball\n4", machine.label.text);
        Assert.Equal("BOX\n2", BoxStamp.Label);
        Assert.False(machine.GetComponent<Collider2D>().enabled);
        Assert.Equal(0.3f, machine.GetComponent<SpriteRenderer>().color.r);
        // The click at (-2, -2) is expected to close the stamp canvas here and to open it again
        // further down.
        Play.Click(-2, -2);
        Assert.False(Play.Find("Stamp Canvas").activeSelf);
        Play.KeyCard("Switch");
        // The key card at Switch plus a frame applies the preview in upper case, so ball becomes
        // BALL.
        Host.Frame();
        Assert.Equal("BALL\n4", BoxStamp.Label);

        // With an empty type field the preview shows BOX\n1, yet the stamp that follows leaves the
        // box label empty.
        machine.type.text = "";
        Host.Frame();
        Assert.Equal("BOX\n1", machine.label.text);
        // Part before Touch gives the machine a new contact; the test repeats this each time it
        // stamps again.
        Play.Part(box, machine.gameObject);
        Play.Touch(box, machine.gameObject);
        Assert.Equal("", BoxStamp.Label);

        // With interactable false the typed wall is ignored, and the touch leaves the box labelled
        // BOX\n1.
        machine.interactable = false;
        machine.type.text = "wall";
        Play.Part(box, machine.gameObject);
        Play.Touch(box, machine.gameObject);
        Assert.Equal("BOX\n1", BoxStamp.Label);
        machine.interactable = true;

        Play.Click(-2, -2);
        Assert.True(Play.Find("Stamp Canvas").activeSelf);
        Play.Get<Button>("Passt").onClick.Invoke();
        Assert.False(Play.Find("Stamp Canvas").activeSelf);
    }

    [Fact]
    public void Job04_LabellingMachine_EditsAnEditableLabelOnly()
    {
        Play.Load("Level 1");
        var machine = Play.Get<Etikettiermaschine>("Labelling Machine");
        var canvas = Play.Find("Label Canvas");
        // Clicking the box at (-2, 0) opens the label canvas with its fields filled from the
        // current label, BOX and 2.
        Play.Click(-2, 0);
        Assert.True(canvas.activeSelf);
        Assert.Equal("BOX", machine.type.text);
        Assert.Equal("2", machine.weight.text);
        machine.type.text = "car";
        // Apply writes the upper-cased type with the kept weight, CAR\n2, and closes the canvas.
        Play.Get<Button>("Apply").onClick.Invoke();
        Assert.Equal("CAR\n2", BoxStamp.Label);
        Assert.False(canvas.activeSelf);

        Play.Click(-2, 0);
        // An empty type clears the whole label rather than keeping the weight.
        machine.type.text = "";
        Play.Get<Button>("Apply").onClick.Invoke();
        Assert.Equal("", BoxStamp.Label);

        // A click at (2, 0) leaves the canvas closed.
        Play.Click(2, 0);
        Assert.False(canvas.activeSelf);
    }

    [Fact]
    public void Job05_LabelList_DragRelabelsBlocksLockedAndSnapsBack()
    {
        Play.Load("Level 1");
        // The #2 suffix picks the second object of that name; the list places the labels 85 units
        // apart in local x, car first.
        var car = Play.Get<Etikett>("Etikett(Clone)");
        var ufo = Play.Get<Etikett>("Etikett(Clone)#2");
        Assert.Equal(85, ufo.transform.localPosition.x - car.transform.localPosition.x);
        var start = ufo.transform.position;
        var redX = Play.Find("Red X");

        // Dragging the UFO label over (2, 0) shows the red X and plays its sound.
        Play.Mouse(2, 0);
        ufo.gameObject.SendMessage("StartDraggingThisBitch", null);
        ufo.gameObject.SendMessage("DragThisMotherfuckerAround", null);
        Host.Frame();
        Assert.True(redX.GetComponent<Image>().enabled);
        Assert.True(redX.GetComponent<AudioSource>().isPlaying);
        // Once the sound is stopped, a further drag message over the same spot must not start it
        // again, so it plays once on entering, not on every drag.
        redX.GetComponent<AudioSource>().Stop();
        ufo.gameObject.SendMessage("DragThisMotherfuckerAround", null);
        Assert.False(redX.GetComponent<AudioSource>().isPlaying);

        // Over the box at (-2, 0) the X hides and the held label is tilted.
        Play.Mouse(-2, 0);
        ufo.gameObject.SendMessage("DragThisMotherfuckerAround", null);
        Host.Frame();
        Assert.False(redX.GetComponent<Image>().enabled);
        Assert.NotEqual(0, ufo.transform.eulerAngles.z);
        // Dropping there stamps UFO\n1 on the box, plays the list's sound and puts the label back
        // at its start position and angle; one frame later that label object is gone.
        ufo.gameObject.SendMessage("FinishDragginThisMotherfucker", null);
        Assert.Equal("UFO\n1", BoxStamp.Label);
        Assert.True(Play.Get<AudioSource>("Labels").isPlaying);
        Assert.Equal(start, ufo.transform.position);
        Assert.Equal(0, ufo.transform.eulerAngles.z);
        Host.Frame();
        Assert.Null(Play.Find("Etikett(Clone)#2"));

        // The car label, dropped at (2, 0) with no drag message in between, leaves the Crate
        // labelled WALL\n9, and the car label object still exists afterwards.
        Play.Mouse(2, 0);
        car.gameObject.SendMessage("StartDraggingThisBitch", null);
        car.gameObject.SendMessage("FinishDragginThisMotherfucker", null);
        Assert.Equal("WALL\n9", Play.Find("Crate").GetComponentInChildren<Stamp>().Label);
        Assert.True(car != null);
    }

    [Fact]
    public void Job06_Grabbing_HoldsTheBodyOnTheDragPointAndSetsTheCursor()
    {
        Play.Load("Level 1");
        // Hovering over the box for a frame shows the grabbable cursor; pressing the left button
        // then grabs.
        Play.Mouse(-2, 0);
        Host.Frame();
        Assert.Equal("Cursor Grabbable", Host.CursorTexture.name);
        Host.Press(KeyCode.Mouse0);
        Host.Frame();
        Assert.Equal("Cursor Grabbed", Host.CursorTexture.name);
        // While held the body has no gravity and a drag of 5, and it is tied to DragPoint's spring
        // joint.
        Assert.Equal(0, BoxBody.gravityScale);
        Assert.Equal(5, BoxBody.drag);
        var dragPoint = Play.Find("DragPoint");
        Assert.Same(BoxBody, dragPoint.GetComponent<SpringJoint2D>().connectedBody);

        Play.Mouse(1, 0);
        Host.Frame();
        Assert.Equal(new Vector3(-1, 0, 0), dragPoint.transform.position);
        // Release brings back gravity 1 and drag 0 and empties the joint, but the plain cursor
        // only returns one frame later.
        Host.Release(KeyCode.Mouse0);
        Host.Frame();
        Assert.Equal(1, BoxBody.gravityScale);
        Assert.Equal(0, BoxBody.drag);
        Assert.Null(dragPoint.GetComponent<SpringJoint2D>().connectedBody);
        Host.Frame();
        Assert.Equal("Cursor", Host.CursorTexture.name);
    }

    [Fact]
    public void Job07_Reactor_FollowsItsProviderAndLetsGoOfTheOld()
    {
        Lever first = null, second = null;
        Hinge reactor = null;
        Play.Build(() =>
        {
            first = Play.Make<Lever>("First");
            first.Set(true);
            second = Play.Make<Lever>("Second");
            reactor = Play.Make<Hinge>("Reactor");
            // The reactor's trigger container points at First, which is already on, so the reactor
            // reads true straight after the build.
            reactor.Trigger = new ITriggerContainer { Result = first };
        });
        Assert.True(reactor.Value);
        first.Set(false);
        Assert.False(reactor.Value);

        // Setting Provider by hand moves the reactor to Second; after this, changes to First no
        // longer reach its value.
        reactor.Provider = second;
        second.Set(true);
        Assert.True(reactor.Value);
        first.Set(true);
        second.Set(false);
        Assert.False(reactor.Value);

        second.Set(true);
        // While disabled it stays false whatever Second does; enabling it again goes back to the
        // trigger's First, not to the Provider set by hand, and reads First's true.
        reactor.enabled = false;
        Assert.False(reactor.Value);
        second.Set(false);
        second.Set(true);
        Assert.False(reactor.Value);
        reactor.enabled = true;
        Assert.Same(first, reactor.Provider);
        Assert.True(reactor.Value);
    }

    [Fact]
    public void Job08_Barrier_SlowsBodiesWhileOnAndSwitchesSprite()
    {
        Play.Load("Level 1");
        var barrier = Play.Get<Ampel>("Barrier");
        var box = Play.Find("Box");
        // With the switch off the barrier lets the box through: colliders off, no drag and the
        // green sprite.
        Play.Touch(box, barrier.gameObject);
        Assert.Equal(0, BoxBody.drag);
        Assert.All(barrier.GetComponents<Collider2D>(), c => Assert.False(c.enabled));
        Assert.Equal("Green", barrier.GetComponent<SpriteRenderer>().sprite.name);
        // Switching on while the box still touches it applies drag 10 after one frame, without a
        // new touch.
        Play.KeyCard("Switch");
        Host.Frame();
        Assert.Equal(10, BoxBody.drag);
        Assert.All(barrier.GetComponents<Collider2D>(), c => Assert.True(c.enabled));
        Assert.Equal("Red", barrier.GetComponent<SpriteRenderer>().sprite.name);
        Play.Part(box, barrier.gameObject);
        Assert.Equal(0, BoxBody.drag);

        // Rewire gives the barrier a new lever set to true; after that lever goes off during the
        // touch, the body's drag is 1 again, the value set before the touch, not the 0 seen after
        // the earlier part.
        var lever = Play.Rewire(barrier, true);
        BoxBody.drag = 1;
        Play.Touch(box, barrier.gameObject);
        lever.Set(false);
        Assert.Equal(1, BoxBody.drag);
    }

    [Fact]
    public void Job09_ConveyorBelt_EffectorAnimationAndSoundFollowTheTrigger()
    {
        Play.Load("Level 1");
        var belt = Play.Get<ConveyorBelt>("Belt");
        var animator = belt.GetComponentInChildren<SpriteAnimator>();
        var sounds = new[] { belt.GetComponent<AudioSource>(), Play.Get<AudioSource>("Belt 2") };
        Assert.False(belt.GetComponent<SurfaceEffector2D>().enabled);
        Assert.False(animator.enabled);
        // Before the switch only Belt 2 plays; Assert.Single also returns that one playing source
        // for the Same check.
        Assert.Same(sounds[1], Assert.Single(sounds, a => a.isPlaying));
        Play.KeyCard("Switch");
        // Switching on enables the effector and the animator, and still exactly one of the two
        // sounds plays.
        Assert.True(belt.GetComponent<SurfaceEffector2D>().enabled);
        Assert.True(animator.enabled);
        Assert.Single(sounds, a => a.isPlaying);
        var sprite = animator.GetComponent<SpriteRenderer>().sprite;
        // A tenth of a second is enough for the animator to show a different sprite.
        Play.Wait(0.1f);
        Assert.NotSame(sprite, animator.GetComponent<SpriteRenderer>().sprite);

        // Turning the belt off through a rewired lever disables both at once, but the sounds only
        // settle back to Belt 2 after a frame.
        Play.Rewire(belt, true).Set(false);
        Assert.False(belt.GetComponent<SurfaceEffector2D>().enabled);
        Assert.False(animator.enabled);
        Host.Frame();
        Assert.Same(sounds[1], Assert.Single(sounds, a => a.isPlaying));
    }

    [Fact]
    public void Job10_Hinge_CarriesTheBodyHalfATurnThenAlternatesAfterCooldown()
    {
        Play.Load("Level 1");
        var box = Play.Find("Box");
        var hinge = Play.Get<Hinge>("Hinge");
        var flap = Play.Find("Flap").transform;
        // With the switch off a touch does nothing: after 0.6 seconds the flap is still at 0
        // degrees.
        Play.Touch(box, hinge.gameObject);
        Play.Wait(0.6f);
        Assert.Equal(0, flap.eulerAngles.z, 2);
        Play.KeyCard("Switch");
        Play.Part(box, hinge.gameObject);
        // With the switch on, a new touch turns the flap: 0.2 seconds in it reads 270 to 300, that
        // is 60 to 90 degrees clockwise, carrying the box as a kinematic child.
        Play.Touch(box, hinge.gameObject);
        Play.Wait(0.2f);
        Assert.InRange(flap.eulerAngles.z, 270, 300);
        Assert.True(BoxBody.isKinematic);
        Assert.Same(flap, box.transform.parent);
        // By 0.6 seconds the half turn has ended at 180, the box sits at (2, 4) and is let go,
        // dynamic again and with no parent.
        Play.Wait(0.4f);
        Assert.Equal(180, flap.eulerAngles.z, 2);
        Assert.Equal(new Vector3(2, 4, 0), box.transform.position);
        Assert.False(BoxBody.isKinematic);
        Assert.Null(box.transform.parent);

        // A touch straight after the turn does nothing during the cooldown: 0.2 seconds later the
        // flap is still at 180.
        Play.Part(box, hinge.gameObject);
        Play.Touch(box, hinge.gameObject);
        Play.Wait(0.2f);
        Assert.Equal(180, flap.eulerAngles.z, 2);

        // Half a second after the turn a touch starts the way back, the other way round through
        // 240 to 270 on to 0, and it leaves the box on the opposite side at (-2, 0).
        Play.Wait(0.3f);
        Play.Part(box, hinge.gameObject);
        Play.Touch(box, hinge.gameObject);
        Play.Wait(0.2f);
        Assert.InRange(flap.eulerAngles.z, 240, 270);
        Play.Wait(0.4f);
        Assert.Equal(0, flap.eulerAngles.z, 2);
        Assert.Equal(new Vector3(-2, 0, 0), box.transform.position);
    }

    [Fact]
    public void Job11_Mine_BlastsForATenthOfASecondOnARisingTrigger()
    {
        Play.Load("Level 2");
        var effector = Play.Get<PointEffector2D>("Mine");
        // A rising trigger from the card reader sets the force to 50; it holds through four more
        // frames and is 0 on the fifth.
        Play.KeyCard("Card Reader");
        Assert.Equal(50, effector.forceMagnitude);
        Host.Frames(4);
        Assert.Equal(50, effector.forceMagnitude);
        Host.Frame();
        Assert.Equal(0, effector.forceMagnitude);
    }

    [Fact]
    public void Job12_CardReader_TheKeyCardTurnsItOnForGoodAndTheAndFollows()
    {
        Play.Load("Level 2");
        var reader = Play.Get<CardReader>("Card Reader");
        var both = Play.Get<AndOperation>("Both");
        // Touching with the Brain Ball leaves the reader off; the key card turns it on, Both
        // becomes true at once, and parting the card leaves the reader on.
        Play.Touch(Play.Find("Brain Ball"), reader.gameObject);
        Assert.False(reader.Value);
        Play.KeyCard("Card Reader");
        Assert.True(reader.Value);
        Assert.True(both.Value);
        Play.Part(Play.Find("Key Card"), reader.gameObject);
        Assert.True(reader.Value);
    }

    [Fact]
    public void Job13_Win_ATrueTriggerShowsTheCanvasWhoseButtonLoadsTheMenu()
    {
        Play.Load("Level 2");
        Assert.False(Play.Find("Win Canvas").activeSelf);
        // A true trigger shows Win Canvas; its Back button loads the menu scene, seen by Levels
        // being present and Goal gone.
        Play.KeyCard("Card Reader");
        Assert.True(Play.Find("Win Canvas").activeSelf);
        Play.Get<Button>("Back").onClick.Invoke();
        Assert.NotNull(Play.Find("Levels"));
        Assert.Null(Play.Find("Goal"));
    }

    /// <summary>
    /// Notes the furthest particle of a line in each frame, after the line has moved them.
    /// </summary>
    class Furthest : MonoBehaviour
    {
        public Transform line;
        public float x;

        void Update()
        {
            // Keeps the largest x seen over all frames, so a particle beyond the end in any single
            // frame raises it.
            for (int i = 0; i < line.childCount; i++)
                x = Mathf.Max(x, line.GetChild(i).position.x);
        }
    }

    /// <summary>
    /// Leaves out children that compare equal to null or whose gameObject does, and returns world
    /// positions sorted by x so that neighbouring gaps can be measured.
    /// </summary>
    static Vector3[] Particles(string line)
    {
        var t = Play.Find(line).transform;
        return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i)).Where(p => p != null && p.gameObject != null)
            .Select(p => p.position).OrderBy(p => p.x).ToArray();
    }

    [Fact]
    public void Job14_LinkLines_SpacedParticlesColouredByValueRefilledWhenAnEndMoves()
    {
        Play.Load("Level 2", 2);
        var line = Play.Find("LinkLine Card Reader-Mine").transform;
        // While the reader is off, the first particle's material prints red, RGBA(1, 0, 0, 1), in
        // Color.ToString's format.
        Assert.Equal(2, line.childCount);
        Assert.Contains("RGBA(1, 0, 0, 1)", line.GetChild(0).GetComponent<Renderer>().material.ToString());
        // With the Card Reader to Both line destroyed, triggering must log no error, and the
        // remaining line turns green.
        UnityEngine.Object.Destroy(Play.Find("LinkLine Card Reader-Both"));
        Assert.DoesNotContain("Error", Play.Log(() => Play.KeyCard("Card Reader")));
        Assert.Contains("RGBA(0, 1, 0, 1)", line.GetChild(0).GetComponent<Renderer>().material.ToString());
        Assert.NotNull(Play.Find("LinkLine Switch-Both"));

        // A new scene: a lever, a hinge at (6, 0) whose trigger is that lever, and a Linker using
        // the level's spark prefab.
        var spark = Play.Get<Linker>("Linker").ParticlePrefab;
        Lever lever = null;
        Hinge end = null;
        Play.Build(() =>
        {
            lever = Play.Make<Lever>("Start");
            end = Play.Make<Hinge>("End", 6, 0);
            end.Trigger = new ITriggerContainer { Result = lever };
            Play.Make<Linker>("Linker").ParticlePrefab = spark;
        });
        Host.Frame();
        var furthest = Play.Make<Furthest>("Furthest");
        furthest.line = Play.Find("LinkLine Start-End").transform;
        // For 30 frames the line holds 3 or 4 particles with gaps of 1.49 to 1.61 and the last one
        // between 4.4 and 6, so the particles keep their spacing as they move.
        for (int frame = 0; frame < 30; frame++)
        {
            var particles = Particles("LinkLine Start-End");
            Assert.InRange(particles.Length, 3, 4);
            Assert.All(particles.Zip(particles.Skip(1), (a, b) => b.x - a.x), d => Assert.InRange(d, 1.49f, 1.61f));
            Assert.InRange(particles.Last().x, 4.4f, 6);
            Host.Frame();
        }
        // Moving the end to (12, 0) refills the line within one frame: the last particle lands
        // between 10.5 and 12, Furthest saw it there too, and the gaps stay near 1.5.
        end.transform.position = new Vector3(12, 0, 0);
        Host.Frame();
        var grown = Particles("LinkLine Start-End");
        Assert.InRange(grown.Last().x, 10.5f, 12);
        Assert.InRange(furthest.x, 10.5f, 12);
        Assert.All(grown.Zip(grown.Skip(1), (a, b) => b.x - a.x), d => Assert.InRange(d, 1.49f, 1.61f));
    }

    [Fact]
    public void Job14_ChargeLinkLine_RedToGreenByCharge()
    {
        Play.Load("Level 2", 2);
        var line = Play.Find("LinkLine Brain Ball-Socket").transform;
        Assert.Contains("RGBA(1, 0, 0, 1)", line.GetChild(0).GetComponent<Renderer>().material.ToString());
        // One cheer charges the ball to 0.12, so the line colour is 12% of the way from red to
        // green: RGBA(0.88, 0.12, 0, 1).
        Play.Touch(Play.Find("Brain Ball"), Play.Find("Subject"));
        Assert.Contains("RGBA(0.88, 0.12, 0, 1)", line.GetChild(0).GetComponent<Renderer>().material.ToString());
    }

    [Fact]
    public void Job15_BrainBall_CheersTheSubjectTakesChargeAndPlugsIntoTheSocket()
    {
        Play.Load("Level 2");
        var ball = Play.Get<BrainBall>("Brain Ball");
        var subject = Play.Get<Subject>("Subject");
        var socket = Play.Get<BrainBallSocket>("Socket");
        var body = ball.GetComponent<Rigidbody>();
        // One touch raises the subject to 0.6 and gives the ball 0.12, a fifth of that, with an
        // emission rate of 12, which is 100 per unit of charge.
        Play.Touch(ball.gameObject, subject.gameObject);
        Assert.Equal(0.6f, subject.Value, 4);
        Assert.Equal(0.12f, ball.Value, 4);
        Assert.Equal(12, ball.GetComponent<ParticleSystem>().emissionRate, 3);
        // A second touch tops the subject out at 1, and the ball reaches 0.2, again a fifth of the
        // subject's value.
        Play.Part(ball.gameObject, subject.gameObject);
        Play.Touch(ball.gameObject, subject.gameObject);
        Assert.Equal(1, subject.Value);
        Assert.Equal(0.2f, ball.Value, 4);

        // In the socket's trigger the ball loses gravity and gets drag 1.5, and after a frame its
        // x velocity is below 3.
        Play.Touch(ball.gameObject, socket.gameObject);
        Assert.False(body.useGravity);
        Assert.Equal(1.5f, body.drag);
        Host.Frame();
        Assert.True(body.velocity.x < 3);
        Assert.Null(socket.Provider);
        // The socket takes the ball as provider, and passes on its charge of 0.2, with the ball at
        // x -1.95 but not at x -1, where it lets go and reads 0.
        ball.transform.position = new Vector3(-1.95f, 0, 0);
        Host.Frame();
        Assert.Same(ball, socket.Provider);
        Assert.Equal(0.2f, socket.Value, 4);
        ball.transform.position = new Vector3(-1, 0, 0);
        Host.Frame();
        Assert.Null(socket.Provider);
        Assert.Equal(0, socket.Value);
        // Leaving the trigger gives back gravity and a drag of 0.
        Play.Part(ball.gameObject, socket.gameObject);
        Assert.True(body.useGravity);
        Assert.Equal(0, body.drag);
    }

    [Fact]
    public void Job16_Cable_BuildsJointedWiresBetweenItsPlugs()
    {
        Play.Load("Level 2");
        var cable = Play.Get<Cable>("Cable");
        // Three wires, each jointed to the one before and wire 0 to none; the last sits at (0,
        // 0.2, 0) with plug 2 on it, each stabilizer is jointed to its plug, and both plugs point
        // back to the cable.
        var wires = Enumerable.Range(0, 3).Select(i => cable.transform.FindChild("Wire " + i)).ToArray();
        Assert.Null(wires[0].GetComponent<Joint>());
        Assert.Same(wires[0].GetComponent<Rigidbody>(), wires[1].GetComponent<Joint>().connectedBody);
        Assert.Same(wires[1].GetComponent<Rigidbody>(), wires[2].GetComponent<Joint>().connectedBody);
        Assert.Equal(new Vector3(0, 0.2f, 0), wires[2].position);
        Assert.Same(wires[0].GetComponent<Rigidbody>(), cable.Plug1.GetComponent<Joint>().connectedBody);
        Assert.Same(wires[2].GetComponent<Rigidbody>(), cable.Plug2.GetComponent<Joint>().connectedBody);
        Assert.Equal(wires[2].position, cable.Plug2.transform.position);
        Assert.Same(cable.Plug1.GetComponent<Rigidbody>(), cable.transform.FindChild("Stabilizer1").GetComponent<Joint>().connectedBody);
        Assert.Same(cable.Plug2.GetComponent<Rigidbody>(), cable.transform.FindChild("Stabilizer2").GetComponent<Joint>().connectedBody);
        Assert.Same(cable, cable.Plug1.Cable);
        Assert.Same(cable, cable.Plug2.Cable);
    }

    [Fact]
    public void Job17_Magnets_PullMetalInRangeAndAreDrawnToIt()
    {
        Play.Load("Level 1", 2);
        // After two frames the magnet moves up at 0.72 and the metal down at 0.72, equal and
        // opposite along y.
        Assert.Equal(0.72f, Play.Get<Rigidbody2D>("Magnet").velocity.y, 3);
        Assert.Equal(-0.72f, Play.Get<Rigidbody2D>("Metal").velocity.y, 3);

        // Only the metal's velocity is zeroed, so the magnet's 0.72 may be left over; with the
        // Magnet script off, the metal stays at 0.
        Play.Get<Rigidbody2D>("Metal").velocity = Vector2.zero;
        Play.Get<Magnet>("Magnet").enabled = false;
        Host.Frames(2);
        Assert.Equal(0.72f, Play.Get<Rigidbody2D>("Magnet").velocity.y, 3);
        Assert.Equal(0, Play.Get<Rigidbody2D>("Metal").velocity.y, 3);
        // With the metal moved to (3, 3), Troll Magnet reads 0.72 upward while the metal stays at
        // 0.
        Play.Find("Metal").transform.position = new Vector3(3, 3, 0);
        Host.Frames(2);
        Assert.Equal(0.72f, Play.Get<Rigidbody2D>("Troll Magnet").velocity.y, 3);
        Assert.Equal(0, Play.Get<Rigidbody2D>("Metal").velocity.y, 3);
    }

    [Fact]
    public void Job18_OffScreen_FadesTheLoopingSoundThenDestroys()
    {
        Play.Load("Level 1");
        var box = Play.Find("Box");
        var crate = Play.Find("Crate");
        crate.GetComponent<AudioSource>().Stop();
        // The box goes 11 below and the crate 11 above the origin; the box's sound is at about
        // half volume at 2.5 seconds and the box is gone by 5.2, while the crate, whose sound was
        // stopped, still exists at 8.2.
        box.transform.position = new Vector3(-2, -11, 0);
        crate.transform.position = new Vector3(2, 11, 0);
        Play.Wait(2.5f);
        Assert.InRange(box.GetComponent<AudioSource>().volume, 0.45f, 0.55f);
        Play.Wait(2.7f);
        Assert.True(box == null);
        Play.Wait(3);
        Assert.True(crate != null);
    }

    [Fact]
    public void Job19_Music_StartsOnceAndPlaysAcrossLoads()
    {
        Play.Load("Menu");
        var music = Play.Get<AudioSource>("Music");
        Assert.True(music.isPlaying);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Level 1");
        Host.Frame();
        // Of all objects named Music, exactly one plays after the load, and it is the one the menu
        // started.
        var playing = Host.Objects.Where(g => g.name == "Music").Select(g => g.GetComponent<AudioSource>()).Where(a => a.isPlaying);
        Assert.Same(music, Assert.Single(playing));
    }

    [Fact]
    public void Job20_Escape_LoadsTheNamedLevelOrQuits()
    {
        Play.Load("Level 1");
        // Escape in a level loads the scene that has Levels; pressed again there, it raises
        // Application.quitting, caught by a handler that is removed straight after.
        Host.Press(KeyCode.Escape);
        Host.Frame();
        Host.Release(KeyCode.Escape);
        Assert.NotNull(Play.Find("Levels"));

        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Host.Press(KeyCode.Escape);
        Host.Frame();
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    [Fact]
    public void Job21_LevelMenu_ThreeButtonsARowEachLoadingItsScene()
    {
        Play.Load("Menu", 0);
        // Two scene names are added before the first frame, and the test expects four buttons in
        // all.
        Play.Get<LevelButtonGenerator>("Levels").levelMan.mySceneStrings.AddRange(new[] { "Level 1", "Level 2" });
        Host.Frame();
        var buttons = Host.Objects.Where(g => g.name == "Level Button(Clone)").ToArray();
        Assert.Equal(new[] { "Level 1", "Level 2", "Level 3", "Level 4" }, buttons.Select(b => b.GetComponentInChildren<Text>().text));
        // Three to a row at x -240, 0 and 240; the fourth starts a new row at -240, with y = 100 -
        // 3 * 600 / 22, about 18.18.
        Assert.Equal(new[] { -240f, 0, 240, -240 }, buttons.Select(b => (float)Math.Round(b.transform.localPosition.x, 3)));
        Assert.Equal(100 - 3 * 600 / 22f, buttons[3].transform.localPosition.y, 3);
        Assert.Equal(100, buttons[2].transform.localPosition.y);
        // The second button loads Level 2, which holds the Brain Ball.
        buttons[1].GetComponent<Button>().onClick.Invoke();
        Assert.NotNull(Play.Find("Brain Ball"));
    }

    /// <summary>
    /// An ITrigger that is not a component, used to check that the containers hold plain interface
    /// objects too.
    /// </summary>
    class Plain : ITrigger
    {
        public ObservableProperty<bool> Property { get; } = new ObservableProperty<bool>();
    }

    [Fact]
    public void Job22_InterfaceContainers_HoldInterfacesAndActAsAList()
    {
        Play.Load("Level 1");
        Assert.Same(Play.Get<CardReader>("Switch"), Play.Get<Ampel>("Barrier").Trigger.Result);
        var lever = Play.Make<Lever>("Lever");
        var plain = new Plain();
        var list = new System.Collections.Generic.List<ITriggerContainer>();
        var view = new IUnifiedContainers<ITriggerContainer, ITrigger>(() => list);
        // Add wraps lever, Insert(0, plain) puts plain first and Add(null) appends, so the list
        // holds plain, lever and null.
        view.Add(lever);
        view.Insert(0, plain);
        view.Add(null);
        Assert.Same(lever, list[1].Object);
        // The container's Object is null for plain, yet view[0] returns plain, so the view reads
        // the interface value and not only Object.
        Assert.Null(list[0].Object);
        Assert.Same(plain, view[0]);
        Assert.Equal(2, view.IndexOf(null));
        bool contains = view.Contains(lever);
        Assert.True(contains);
        var copy = new ITrigger[4];
        // CopyTo at index 1 leaves slot 0 null and fills slots 1 to 3 with plain, lever and null.
        view.CopyTo(copy, 1);
        Assert.Equal(new ITrigger[] { null, plain, lever, null }, copy);
        // Remove is true once and false when nothing is left to remove; view[1] = lever then
        // replaces the null now at index 1, giving plain and lever.
        Assert.True(view.Remove(lever));
        Assert.False(view.Remove(lever));
        view[1] = lever;
        Assert.Equal(new ITrigger[] { plain, lever }, view);
        // A null put straight into the backing list shows up in the view at index 0.
        list.Insert(0, null);
        Assert.Equal(0, view.IndexOf(null));
        Assert.Null(view[0]);
        // ToContainerList gives null for a null input, and otherwise one container per item.
        Assert.Null(Assets.IUnified.CollectionExtensions.ToContainerList<ITriggerContainer, ITrigger>(null));
        Assert.Same(lever, Assets.IUnified.CollectionExtensions.ToContainerList<ITriggerContainer, ITrigger>(new ITrigger[] { lever })[0].Result);
    }

    [Fact]
    public void Job23_MoodColour_RedToGreen()
    {
        // -1 maps to red and 1 to green; 0 gives (0.5, 0.5, 0), the midpoint of a red to green
        // blend.
        Assert.Equal(Color.red, Mood.ToColor(-1));
        Assert.Equal(Color.green, Mood.ToColor(1));
        Assert.Equal(new Color(0.5f, 0.5f, 0), Mood.ToColor(0));
    }

    [Fact]
    public void Example_CommandsPlayAScene()
    {
        Play.Load("Menu");
        // One command a line, with quoted names for names that hold spaces; unknown commands and
        // names are reported in the log text and the run carries on to the last line.
        var text = Play.Log(() => Commands.Run(new StringReader("click \"Level 1\"\nclick Apply\ntouch \"Key Card\" Switch\ntouch Box \"Stamping Machine\"\nframes 2\nshow Box\nfly away\nshow Nobody"), false));
        Assert.Contains("Rigidbody2D mass=1 ", text);
        Assert.Contains("label=\"BOX\\n1\"", text);
        Assert.Contains("no button named Apply", text);
        Assert.Contains("unknown command: fly", text);
        Assert.Contains("no object named Nobody", text);
    }
}
