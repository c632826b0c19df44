/*
 * Builds the contents of each scene in code. Register makes the shared prefabs once, using wheel
 * as the marker, then hands Host.Scene a builder method for each of the three scene names. Each
 * builder creates objects through Make at positions relative to their parent, uses Camera, Music
 * and Escape for the common parts, and uses Canvas for hidden panels of input fields. TriggerOf
 * wraps an object's ITrigger component in a container, so several machines can read one switch. It
 * reads the component when called, so a trigger object must be built before anything that wraps
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes as a scene file would hold them: each builder only creates the objects, adds the
/// scripts and components and sets their fields. Sprites, textures and sounds are blank
/// placeholders with names.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Static, so the prefabs outlive scene loads and every later build reuses them; the builders
    /// read these, so MakePrefabs must have run first.
    /// </summary>
    static GameObject wheel, carSound, bikeSound, ufoSound, spark, etikett, levelButton, wire, stabilizer;

    public static void Register()
    {
        // A second Register call only registers the scenes again and creates no duplicate prefabs.
        if (wheel == null)
            MakePrefabs();
        Host.Scene("Menu", Menu);
        Host.Scene("Level 1", Level1);
        Host.Scene("Level 2", Level2);
    }

    static void MakePrefabs()
    {
        wheel = Host.Prefab("Wheel");
        wheel.AddComponent<Rigidbody2D>();
        wheel.AddComponent<CircleCollider2D>();
        // The initializer replaces the whole motor struct, so every field but motorSpeed takes its
        // default.
        wheel.AddComponent<HingeJoint2D>().motor = new JointMotor2D { motorSpeed = 300 };
        carSound = Sound(Host.Prefab("Car Sound"));
        bikeSound = Sound(Host.Prefab("Bike Sound"));
        ufoSound = Sound(Host.Prefab("Ufo Sound"));
        spark = Host.Prefab("Spark");
        spark.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Spark" };
        etikett = Host.Prefab("Etikett");
        etikett.AddComponent<Image>();
        etikett.AddComponent<Etikett>();
        // Gives the prefab a child holding its Text.
        Make("Text", 0, 0, etikett.transform).AddComponent<Text>();
        levelButton = Host.Prefab("Level Button");
        levelButton.AddComponent<Button>();
        Make("Text", 0, 0, levelButton.transform).AddComponent<Text>();
        wire = Host.Prefab("Wire");
        wire.AddComponent<Joint>();
        stabilizer = Host.Prefab("Stabilizer");
        stabilizer.AddComponent<Joint>();
    }

    static GameObject Make(string name, float x = 0, float y = 0, Transform parent = null)
    {
        var go = new GameObject(name);
        // SetParent with false keeps local values, and the local position is set after it, so x
        // and y count from the parent and z is always 0; a null parent gives a root object.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static GameObject Sound(GameObject go)
    {
        go.AddComponent<AudioSource>().loop = true;
        return go;
    }

    static ITriggerContainer TriggerOf(GameObject go)
    {
        // The component is looked up now; if the object has nothing implementing ITrigger yet,
        // Result is null.
        return new ITriggerContainer { Result = go.GetComponent<ITrigger>() };
    }

    static CursorManager.GameCursor Cursor(string name)
    {
        // The 32 by 32 size is ignored by the texture, which keeps only the name; list prints that
        // name as the cursor.
        return new CursorManager.GameCursor { tex = new Texture2D(32, 32) { name = name } };
    }

    static GameObject Camera(bool cursors)
    {
        var camera = Make("Main Camera");
        // With orthographicSize 3 and a 600-pixel screen height, ScreenToWorldPoint maps 2 × 3 /
        // 600 = 0.01 units a pixel. So mouse 500 300 lands at world x 1, y 0.
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>().orthographicSize = 3;
        // Level 2 passes false and gets a camera without a CursorManager.
        if (!cursors)
            return camera;
        var manager = camera.AddComponent<CursorManager>();
        manager._default = Cursor("Cursor");
        manager._grabbable = Cursor("Cursor Grabbable");
        manager._grabbed = Cursor("Cursor Grabbed");
        return camera;
    }

    static void Music()
    {
        var music = Make("Music");
        var source = music.AddComponent<AudioSource>();
        source.loop = true;
        // Disabled at build, so Play on this source does nothing until it is enabled.
        source.enabled = false;
        music.AddComponent<BGMObject>();
    }

    static void Escape(string level)
    {
        // The menu passes null as the level name.
        Make("Escape").AddComponent<EsacpeHandler>().mainLvlName = level;
    }

    static Button MakeButton(string name, Transform parent)
    {
        var button = Make(name, 0, 0, parent).AddComponent<Button>();
        // The label text equals the object's name, so click finds the button either way.
        Make("Text", 0, 0, button.transform).AddComponent<Text>().text = name;
        return button;
    }

    static GameObject Canvas(string name, params string[] fields)
    {
        var canvas = Make(name);
        foreach (var field in fields)
            Make(field, 0, 0, canvas.transform).AddComponent<InputField>();
        // Switched off after its fields are added, so the panel starts hidden until a script
        // activates it.
        canvas.SetActive(false);
        return canvas;
    }

    static void Menu()
    {
        Camera(true);
        Music();
        Escape(null);
        var levels = Make("Levels").AddComponent<LevelButtonGenerator>();
        // Created directly rather than added to an object, so it belongs to no scene object.
        levels.levelMan = new LevelManager { name = "LevelManager", mySceneStrings = new List<string> { "Level 1", "Level 2" } };
        levels.buttonPrefab = levelButton;
        levels.yStart = 100;
    }

    static void Labelled(string name, float x, string label, bool editable)
    {
        var body = Make(name, x, 0);
        body.AddComponent<Rigidbody2D>();
        body.tag = "Grabbable";
        var source = body.AddComponent<AudioSource>();
        source.loop = true;
        // Play runs right after the source is added to an active object, so it is playing from the
        // start, and loop keeps it going.
        source.Play();
        body.AddComponent<KillIfOffscreen>();
        var labelObject = Make("Label", 0, 0, body.transform);
        labelObject.AddComponent<TextMesh>();
        // The Stamp sits on the Label child beside its TextMesh, not on the body.
        var stamp = labelObject.AddComponent<Stamp>();
        stamp.TextLabel = label;
        stamp.editableByUser = editable;
        stamp.WheelPrefab = wheel;
        stamp.carAudio = carSound;
        stamp.bikeAudio = bikeSound;
        stamp.ufoAudio = ufoSound;
    }

    static void Level1()
    {
        Camera(true).AddComponent<Grabber>();
        Music();
        Escape("Menu");
        Labelled("Box", -2, "BOX\n2", true);
        Labelled("Crate", 2, "WALL\n9", false);
        // The Switch reader is built first because the stamping machine, barrier, belt and hinge
        // below all wrap its trigger. Its card starts at (-3.5, -1), away from the reader at (-1,
        // -3).
        var trigger = Reader("Switch", -1, -3, -3.5f, -1);

        var stampCanvas = Canvas("Stamp Canvas", "Stamp Type", "Stamp Weight");
        var machine = Make("Stamping Machine", -2, -2);
        machine.AddComponent<SpriteRenderer>();
        machine.AddComponent<BoxCollider2D>().isTrigger = true;
        var stempel = machine.AddComponent<StempelMaschine>();
        stempel.Trigger = TriggerOf(trigger);
        stempel.stempelCanvas = stampCanvas;
        // Found by the same names given to Canvas above.
        stempel.type = stampCanvas.transform.FindChild("Stamp Type").GetComponent<InputField>();
        stempel.weight = stampCanvas.transform.FindChild("Stamp Weight").GetComponent<InputField>();
        // Initial texts typed into the panel's fields.
        stempel.type.text = "BOX";
        stempel.weight.text = "1";
        stempel.passtButton = MakeButton("Passt", stampCanvas.transform);
        stempel.label = Make("Preview", 0, 0, machine.transform).AddComponent<Text>();

        var labelCanvas = Canvas("Label Canvas", "Label Type", "Label Weight");
        var labeller = Make("Labelling Machine").AddComponent<Etikettiermaschine>();
        labeller.stempelCanvas = labelCanvas;
        labeller.type = labelCanvas.transform.FindChild("Label Type").GetComponent<InputField>();
        labeller.weight = labelCanvas.transform.FindChild("Label Weight").GetComponent<InputField>();
        labeller.button = MakeButton("Apply", labelCanvas.transform);

        var labels = Make("Labels");
        labels.AddComponent<AudioSource>();
        var list = Make("Label List", 0, 0, labels.transform).AddComponent<Etikettenliste>();
        list.list = new[]
        {
            new Etikettenliste.Etk { text = "CAR\n3", singleuse = false },
            new Etikettenliste.Etk { text = "UFO\n1", singleuse = true },
        };
        list.firstPrefab = etikett;
        var redX = Make("Red X");
        // The image starts disabled.
        redX.AddComponent<Image>().enabled = false;
        redX.AddComponent<AudioSource>();
        redX.AddComponent<SingleRedX>();

        var barrier = Make("Barrier", 0, -2);
        barrier.AddComponent<SpriteRenderer>();
        var sprites = barrier.AddComponent<SwitchSprite>();
        sprites.sprite1 = new Sprite { name = "Green" };
        sprites.sprite2 = new Sprite { name = "Red" };
        // The first collider is a 2 by 2 trigger zone and the second a solid collider of default
        // size. GetComponent<BoxCollider2D> returns the trigger, because it was added first.
        var zone = barrier.AddComponent<BoxCollider2D>();
        zone.isTrigger = true;
        zone.size = new Vector2(2, 2);
        barrier.AddComponent<BoxCollider2D>();
        barrier.AddComponent<Ampel>().Trigger = TriggerOf(trigger);

        Belt("Belt", 2, trigger);
        var power = Make("Belt Switch", 3, -3);
        // Always true, so Belt 2 is driven by this fixed switch while Belt follows the card
        // reader.
        power.AddComponent<ConstantTrigger>().value = true;
        Belt("Belt 2", 3, power);

        // The hinge object is a child of Flap at (0, 2), so it sits at the flap's origin.
        var hingeObject = Make("Hinge", 0, 0, Make("Flap", 0, 2).transform);
        hingeObject.AddComponent<BoxCollider2D>();
        var hinge = hingeObject.AddComponent<Hinge>();
        hinge.Trigger = TriggerOf(trigger);
        hinge.side = Hinge.Side.Left;
        hinge.hingeSpeed = 2;
        hinge.cooldown = 0.5f;

        var magnet = Make("Magnet", -3, 2).AddComponent<Magnet>();
        magnet._type = Magnet.MagMode.both;
        magnet._strength = 1;
        magnet._range = 3;
        magnet._coneAngle = 45;
        var troll = Make("Troll Magnet", 3, 2).AddComponent<TrollMagnet>();
        troll._type = TrollMagnet.MagMode.self;
        troll._strength = 1;
        troll._range = 3;
        troll._coneAngle = 45;
        var metal = Make("Metal", -3, 3);
        metal.AddComponent<Rigidbody2D>();
        metal.AddComponent<BoxCollider2D>();
        // The first new layer name gets the next free number, so Metal becomes layer 7 + 1 = 8 on
        // first use.
        metal.layer = LayerMask.NameToLayer("Metal");

        Make("Linker").AddComponent<Linker>().ParticlePrefab = spark;
    }

    static void Belt(string name, float x, GameObject trigger)
    {
        var belt = Make(name, x, -2);
        belt.AddComponent<SurfaceEffector2D>();
        belt.AddComponent<BoxCollider2D>();
        belt.AddComponent<AudioSource>().loop = true;
        belt.AddComponent<ConveyorBelt>().Trigger = TriggerOf(trigger);
        var beltSprite = Make("Belt Sprite", 0, 0, belt.transform);
        beltSprite.AddComponent<SpriteRenderer>();
        // Three frames for the belt's animation.
        beltSprite.AddComponent<SpriteAnimator>().frames = new[] { new Sprite { name = "Belt 1" }, new Sprite { name = "Belt 2" }, new Sprite { name = "Belt 3" } };
    }

    /// <summary>
    /// A card reader with a trigger collider, and its key card apart from it with a collider and
    /// a body, so that the physics step reports their contact.
    /// </summary>
    static GameObject Reader(string name, float x, float y, float cardX, float cardY)
    {
        // The card is created before its reader, so it comes earlier in creation order.
        var card = Make("Key Card", cardX, cardY);
        card.AddComponent<Collider>();
        card.AddComponent<Rigidbody>();
        var reader = Make(name, x, y);
        reader.AddComponent<Collider>().isTrigger = true;
        reader.AddComponent<CardReader>().KeyCard = card;
        return reader;
    }

    static void Level2()
    {
        Camera(false);
        Escape("Menu");
        var subject = Make("Subject", 2, 0);
        subject.AddComponent<Collider>();
        subject.AddComponent<Subject>();
        var ball = Make("Brain Ball");
        // Starts moving along +x, toward the Subject at x 2 and away from the socket at x -2.
        ball.AddComponent<Rigidbody>().velocity = new Vector3(3, 0, 0);
        ball.AddComponent<Collider>();
        ball.AddComponent<ParticleSystem>();
        var brainBall = ball.AddComponent<BrainBall>();
        var socket = Make("Socket", -2, 0);
        socket.AddComponent<Collider>().isTrigger = true;
        // The socket's charge source is the BrainBall component itself.
        socket.AddComponent<BrainBallSocket>().Charge = new IChargeContainer { Result = brainBall };

        var reader = Reader("Card Reader", 2, -2, 0, -2);
        var trigger = Make("Switch", -3, 2);
        trigger.AddComponent<ConstantTrigger>().value = true;
        var both = Make("Both", -1, -1).AddComponent<AndOperation>();
        // Combines the card reader with an always-true switch; both are built before they are
        // wrapped.
        both.Triggers = new List<ITriggerContainer> { TriggerOf(reader), TriggerOf(trigger) };

        var winCanvas = Make("Win Canvas");
        var loader = Make("Loader").AddComponent<LoadLevelHelper>();
        // The listener captures loader, so pressing Back calls its load with Menu.
        MakeButton("Back", winCanvas.transform).onClick.AddListener(() => loader.load("Menu"));
        // Hidden after the button is added, like the panels made by Canvas.
        winCanvas.SetActive(false);
        var goal = Make("Goal", 3, 1).AddComponent<WinTrigger>();
        // Wraps the AndOperation on Both, which already exists at this point.
        goal.Trigger = TriggerOf(both.gameObject);
        goal.winCanvas = winCanvas;

        var mine = Make("Mine", -2, -2);
        mine.AddComponent<PointEffector2D>();
        var manfred = mine.AddComponent<ManfredDieMine>();
        manfred.Trigger = TriggerOf(reader);
        // The mine follows the card reader's trigger.
        manfred.explosionForce = 50;

        var cable = Make("Cable", 0, 2).AddComponent<Cable>();
        // Both plugs are root objects at (0, 2), the same spot as the cable.
        cable.Plug1 = Plug("Plug 1");
        cable.Plug2 = Plug("Plug 2");
        cable.WirePrefab = wire;
        cable.StabiPrefab = stabilizer;
        // Cable length 3, with the wire and stabilizer prefabs made in MakePrefabs.
        cable.Length = 3;

        Make("Linker").AddComponent<Linker>().ParticlePrefab = spark;
    }

    static Plug Plug(string name)
    {
        var plug = Make(name, 0, 2);
        plug.AddComponent<Rigidbody>();
        plug.AddComponent<Joint>();
        // Returns the Plug component rather than its object, which is what the cable's fields
        // take.
        return plug.AddComponent<Plug>();
    }
}
