// The host's part: the level scene (3) and land 0's prefabs, as Unity would load them from the
// scene file and prefabs. Art is blank: renderers with a size, clips with a length, silent sounds.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class LevelScene
{
    /// <summary>
    /// Parent under which Crate, Pickup, Debris, Player and Stocks create their objects. Build,
    /// Land and Players each reassign it, so the helpers use whatever root was set last.
    /// </summary>
    static Transform root;

    /// <summary>
    /// The order matters. The inactive root comes first so that later templates can hang under it.
    /// Land is built before Stocks, because Stocks takes crates out of land.array. Initializer is
    /// filled last, when every object it points to exists.
    /// </summary>
    public static void Build()
    {
        // Objects made under this inactive root stay inactive in the hierarchy and serve only as
        // templates. Objects made with a null parent are live in the scene.
        root = Make("Prefabs", null).transform;
        root.gameObject.SetActive(false);
        // Layer 13 is the layer Trigger puts the camera boxes on. It ignores every layer except 11
        // (enemies), so those boxes react only to enemies. That includes ignoring itself, since 13
        // != 11.
        for (int layer = 0; layer < 32; layer++)
            Physics2D.IgnoreLayerCollision(13, layer, layer != 11);

        General();

        Transform camera = Make("Main Camera", null, new Vector3(0, 6, -7.29f)).transform;
        camera.tag = "MainCamera";
        camera.gameObject.AddComponent<Camera>().orthographicSize = 8;
        // Both trigger boxes are centred on the same point. The enter box, 28 by 16, lies inside
        // the exit box, 36 by 22.
        Trigger(camera, "EnemyEnter", new Vector2(28, 16)).AddComponent<EnemyEnter>();
        Trigger(camera, "EnemyExit", new Vector2(36, 22)).AddComponent<EnemyExit>();

        Map map = Make("Map", null).AddComponent<Map>();
        Make("Static", map.transform);
        Make("Dynamic", map.transform);

        Transform canvas = Make("Canvas", null).transform;
        UI ui = canvas.gameObject.AddComponent<UI>();
        // Created inactive, unlike the other labels.
        ui.communique = Label(canvas, "Komunikat", false);
        // statusIkona and statusTekst run in parallel, so index 0 and index 1 pair an icon with
        // its text.
        ui.statusIkona = new[] { Make("ZycieIkona", canvas).transform, Make("MonetaIkona", canvas).transform };
        ui.statusTekst = new[] { Label(canvas, "Zycie"), Label(canvas, "Moneta") };
        GameObject menu = Make("Menu", canvas);
        ui.menu = menu.AddComponent<PopupMenu>();
        // Each button's label text is the same as its object name.
        foreach (string button in new[] { "Continue", "Restart", "Quit" }) Label(menu.transform, button).text = button;
        // Deactivated only after its children exist, so the buttons start hidden with it.
        menu.SetActive(false);

        Controller controller = Make("Controller", null).AddComponent<Controller>();
        controller.camera = camera;
        controller.ui = ui;
        controller.pauseGameObject = Make("Pauza", null);

        // The Land's own array objects are also handed to Stocks, so Stock refers to the same
        // templates as LandStock.
        LandStock.Land land = Land(root);
        Stock stock = Make("Stock", null).AddComponent<Stock>();
        Stocks(stock, controller, canvas, land);

        LandStock landStock = Make("LandStock", null).AddComponent<LandStock>();
        // Only one land, so index 0 is the only valid land index.
        landStock.land = new[] { land };

        Mouse mouse = Make("Mouse", null).AddComponent<Mouse>();
        // Half-size model.
        mouse.model = Model(mouse.gameObject, Vector3.one * .5f).gameObject;

        // One object carries all three input sources. The stick's pad starts inactive.
        GameObject control = Make("Sterowanie", null);
        Virtual stick = control.AddComponent<Virtual>();
        GameObject pad = Make("Pad", control.transform);
        Make("Kotwica", pad.transform);
        stick.pad = Make("Galka", pad.transform).transform;
        pad.SetActive(false);
        control.AddComponent<VirtualArrows>().arrows = Make("Strzalki", control.transform);
        control.AddComponent<Keyboard>();

        Initializer initializer = Make("Initializer", null).AddComponent<Initializer>();
        initializer.controller = controller;
        initializer.stock = stock;
        initializer.map = map;
        initializer.landStock = landStock;
        initializer.mouse = mouse;
        initializer.control = control;
        // The crystal and the finish get a null parent, so they are live scene objects. The
        // objects from here on are made under root and stay inactive templates.
        initializer.crystal = Pickup(null, "Krysztal", "Diament").transform;
        initializer.finish = Pickup(null, "Meta", "Win").transform;
        initializer.crystalCzaszka = Pickup(root, "Czaszka", "Czaszka");
        initializer.playerObject = Players(root);
        initializer.achievementInfo = Make("Osiagniecie", root);
        Label(initializer.achievementInfo.transform, "Naglowek");
        Label(initializer.achievementInfo.transform, "Opis");
        GameObject firefly = Make("Swietlik", root);
        firefly.AddComponent<Firefly>().model = Model(firefly, Vector3.one * .2f).transform;
        initializer.firefly = firefly;
        Teacher teacher = Make("Nauczyciel", root).AddComponent<Teacher>();
        teacher.kwestiaObiekt = Make("Kwestia", root);
        Label(teacher.kwestiaObiekt.transform, "KwestiaTekst");
        teacher.model = Model(teacher.gameObject, Vector3.one).gameObject;
        teacher.particle = Make("Iskry", teacher.transform).AddComponent<ParticleSystem>();
        initializer.teacher = teacher.gameObject;
        initializer.light = Make("Swiatlo", null).AddComponent<Light>();
        // Three light colours and, below, three sky sprites that carry only a name.
        initializer.lightColor = new[] { Color.white, new Color(1, .6f, .4f), new Color(.3f, .3f, .6f) };
        initializer.skyRenderer = Make("Niebo", null).AddComponent<SpriteRenderer>();
        initializer.skySprite = new[] { "Rano", "Wieczor", "Noc" }.Select(name => new Sprite { name = name }).ToArray();
    }

    /// <summary>
    /// The General object every scene holds. Layers: 8 crates, 9 terrain, 10 player, 11 enemies,
    /// 12 pick-ups that nothing stands on.
    /// </summary>
    public static General General()
    {
        General general = Make("General", null).AddComponent<General>();
        // << binds tighter than |, so each term is one layer bit: 256 (crates) + 2048 (enemies) +
        // 4096 (pick-ups) = 6400.
        general.layerInteractive = 1 << 8 | 1 << 11 | 1 << 12;
        // Layer 0 plus crates, terrain and enemies: 1 + 256 + 512 + 2048 = 2817. Pick-ups (layer
        // 12) are left out of both obstacle masks.
        general.layerObstacle = 1 | 1 << 8 | 1 << 9 | 1 << 11;
        // Crates, terrain, player and enemies: 256 + 512 + 1024 + 2048 = 3840.
        general.layerObstaclePlayer = 1 << 8 | 1 << 9 | 1 << 10 | 1 << 11;
        // Layer 0 alone.
        general.layerDefault = 1;
        general.audioAttack = Clip("attack");
        general.audioJump = Clip("jump");
        general.audioRepulse = Clip("repulse");
        general.audioSlam = new[] { Clip("slam0"), Clip("slam1") };
        general.audioSlide = Clip("slide");
        return general;
    }

    static void Stocks(Stock stock, Controller controller, Transform canvas, LandStock.Land land)
    {
        stock.controller = controller;
        stock.crystalCameraObject = Make("KameraKrysztalow", root);
        // Six objects, each made under root with its own model, named by their index.
        stock.crystalObject = Enumerable.Range(0, 6).Select(i => Model(Make("Krysztal" + i, root), Vector3.one).gameObject).ToArray();
        stock.moneta = Pickup(root, "Moneta", "Star");
        stock.tekstInfoObiekt = Make("TekstInfo", root);
        stock.usedTeleport = Make("TeleportUzyty", root);
        stock.drewnoCheckpointRozpadanie = Debris("DrewnoCheckpointRozpadanie");
        stock.drewnoRozpadanie = Debris("DrewnoRozpadanie");
        stock.drewnoZnakZapytaniaRozpadanie = Debris("DrewnoZnakZapytaniaRozpadanie");
        stock.mieszanaRozpadanie = Debris("MieszanaRozpadanie");
        // Crate tags the object "Crate"; the next line clears that again. An empty action and no
        // ids are passed on to Interaction.
        stock.metal = Crate("Metal", "", new int[0], false, false);
        stock.metal.tag = "Untagged";
        stock.metalZielony = Crate("MetalZielony", "", new int[0], false, false);
        stock.metalZielony.tag = "Untagged";
        stock.nitroEkspozja = Debris("NitroEksplozja");
        stock.tntEkspozja = Debris("TntEksplozja");
        stock.pylObiekt = Debris("Pyl");
        stock.pusta = Make("Pusta", root);
        stock.tntGameObject = new[] { Make("Zegar1", root), Make("Zegar2", root), Make("Zegar3", root) };
        stock.checkpointText = Label(canvas, "Checkpoint");
        stock.audioCoin = new[] { Clip("coin0"), Clip("coin1") };
        stock.audioCountdown = Clip("countdown");
        stock.audioCrate = Clip("crate");
        stock.audioDiament = Clip("diament");
        stock.audioExplosion = Clip("explosion");
        stock.audioLife = Clip("life");
        stock.audioTeleport = Clip("teleport");
        stock.audioBigRabbit = Clip("bigrabbit");
        // Game ids 0 to 9 of the land, in order. Nitro (id 8) and the question-mark crate (id 4)
        // are the same objects again, not copies.
        stock.skrzynki = land.array.Take(10).ToArray();
        stock.nitro = land.array[8];
        stock.znakZapytania = land.array[4];
    }

    /// <summary>
    /// Land 0's prefabs by game id (README's table).
    /// </summary>
    public static LandStock.Land Land(Transform prefabRoot)
    {
        // Every helper called below now creates under prefabRoot.
        root = prefabRoot;
        int[] all = { 0, 1, 2, 3, 4 };
        // Slots 0 to 32 are the game ids. Ground is kept outside the array.
        GameObject[] array = new GameObject[33];
        // The int arrays become Interaction.actionId. The two flags become Interaction.destruction
        // and Interaction.bounce.
        array[0] = Crate("BoxCommon", "BoxCommon", new[] { 1, 2, 3, 4 }, true, true);
        array[1] = Crate("BoxLife", "BoxLife", new[] { 1, 2, 3, 4 }, false, true);
        array[2] = Crate("BoxMixed", "BoxMixed", new[] { 1, 2, 3, 4 }, true, true);
        array[3] = Crate("BoxMouse", "BoxMouse", new[] { 1, 2, 3, 4 }, true, true);
        array[4] = Crate("BoxQuestionMark", "BoxQuestionMark", new[] { 1, 2, 3, 4 }, true, true);
        array[5] = Crate("CheckpointWood", "CheckpointWood", new[] { 1, 2, 3, 4 }, true, true);
        array[6] = Crate("CheckpointMetal", "CheckpointMetal", new[] { 1, 2, 3, 4 }, true, true);
        array[7] = Crate("Detonator", "Detonator", new[] { 2, 4 }, true, true);
        array[8] = Crate("Nitro", "Nitro", all, false, false);
        array[9] = Crate("TNT", "TNT", new[] { 1, 2, 3, 4 }, false, true);
        // Moved to sibling index 0 so it comes before the Model child that Crate added.
        Make("Zegar", array[9].transform).transform.SetSiblingIndex(0);
        array[10] = Crate("Arrow", "Arrow", new[] { 2 }, false, true);
        // Crate's "Crate" tag is cleared, as it also is for Activator below.
        array[10].tag = "Untagged";
        // Activator is created first, so its component is added before Crate adds the collider,
        // model and Interaction through the GameObject overload.
        array[11] = Make("Activator", root);
        array[11].AddComponent<Activator>();
        Crate(array[11], "Activator", new[] { 2, 4 }, true, true).tag = "Untagged";
        array[12] = Make("Empty", root);
        Model(array[12], Vector3.one);
        array[12].AddComponent<Empty>();
        array[13] = Pickup(root, "Star", "Star");
        array[14] = Make("Bush", root);
        Model(array[14], Vector3.one, Vector3.forward * .5f);
        string[] terrain = { "Grass", "Stone", "Dirt", "Wood" };
        // (id - 15) / 3 groups the ids in threes: 15–17 Grass, 18–20 Stone, 21–23 Dirt, 24–26
        // Wood. The id is appended to the name, e.g. id 19 gives "Stone19".
        for (int id = 15; id <= 26; id++)
        {
            array[id] = Make(terrain[(id - 15) / 3] + id, root);
            array[id].layer = 9;
            array[id].AddComponent<BoxCollider2D>();
            Model(array[id], Vector3.one);
        }
        array[27] = Make("Elevator", root);
        array[27].layer = 9;
        array[27].AddComponent<BoxCollider2D>().size = new Vector2(3, .5f);
        // The Elevator component's transform field is set to its own object's transform.
        array[27].AddComponent<Elevator>().transform = array[27].transform;
        // The model size matches the 3 by 0.5 collider.
        Model(array[27], new Vector3(3, .5f, 1));
        array[28] = Make("BigRabbit", root);
        array[28].tag = "Enemy";
        array[28].layer = 11;
        array[28].AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
        array[28].AddComponent<BigRabbit>();
        // Act is used instead of Crate, so the rabbit keeps its "Enemy" tag and layer 11 and has
        // no gravity set.
        Interaction rabbit = Act(array[28], "BigRabbit", new[] { 1, 2, 3, 4 }, true, false);
        rabbit.damageId = new[] { 0 };
        rabbit.enemy = true;
        // The clips go on the model child, not on the rabbit object.
        Clips(Model(array[28], new Vector3(1.5f, 1.5f, 1)).gameObject, ("attack", 1), ("death", 1), ("bounce", .5f));
        array[29] = Make("LevelCrack", root);
        Model(Make("Boiling", array[29].transform), Vector3.one);
        array[29].layer = 8;
        array[29].AddComponent<BoxCollider2D>().size = new Vector2(2, .5f);
        // Crate layer 8, but not tagged "Crate" and without gravity.
        Act(array[29], "LevelCrack", new[] { 2, 4 }, false, false);
        array[30] = Pickup(root, "Trapdoor", "Trapdoor");
        // Pickup gave ids 0 to 4; these are narrowed to 2 and 4.
        array[30].GetComponent<Interaction>().actionId = new[] { 2, 4 };
        // Child 0 is the Model that Pickup created, because it was the first child added.
        Clips(array[30].transform.GetChild(0).gameObject, ("begin", 1), ("end", 1));
        array[31] = Make("RailHorizontal", root);
        Model(array[31], Vector3.one, Vector3.forward * .5f);
        array[32] = Make("RailVertical", root);
        Model(array[32], Vector3.one, Vector3.forward * .5f);
        GameObject ground = Make("Ground", root);
        Model(ground, Vector3.one);
        return new LandStock.Land { array = array, ground = ground };
    }

    /// <summary>
    /// Element 0 is the fox and element 1 is the roll form. RoomScene instantiates element 0.
    /// </summary>
    public static GameObject[] Players(Transform prefabRoot)
    {
        root = prefabRoot;
        GameObject fox = Player<Fox>("Fox", 6, ("stand", 1), ("walk", 1), ("crouch", 1), ("jump0", .5f), ("jump1", .5f),
            ("attack", .4f), ("slam", .3f), ("slamend", .3f), ("slide", .5f), ("death", 1));
        GameObject roll = Player<FoxRoll>("FoxRoll", 4, ("normal", 1), ("slow", 1), ("fast", 1), ("attack", .4f),
            ("crouchstart", .3f), ("crouchend", .3f), ("drill", .5f), ("jump0", .5f), ("jump1", .5f), ("death", 1));
        return new[] { fox, roll };
    }

    /// <summary>
    /// The pivot is at the feet: the collider's child sits so that its box starts there.
    /// </summary>
    static GameObject Player<T>(string name, float speed, params (string, float)[] clips) where T : Player
    {
        // Worked numbers: the Physics child sits at y 0.3 and the collider offset adds 0.5, so the
        // box is centred at 0.8. A height of 1.6 then spans 0 to 1.6 above the owner's pivot.
        GameObject owner = Make(name, root);
        T player = owner.AddComponent<T>();
        player.speed = speed;
        GameObject body = Make("Physics", owner.transform, new Vector3(0, .3f));
        body.layer = 10;
        player.collider = body.AddComponent<BoxCollider2D>();
        player.collider.size = new Vector2(.5f, 1.6f);
        player.collider.offset = new Vector2(0, .5f);
        player.physics = body.AddComponent<MyPhysics>();
        // The owner's transform is given, not that of the Physics child the component sits on.
        player.physics.body = owner.transform;
        player.physics.collider = player.collider;
        // The model is placed and sized to the same 0 to 1.6 span as the collider.
        Transform model = Model(owner, new Vector3(.5f, 1.6f, 1), new Vector3(0, .8f)).transform;
        // Sits 1 above the model's centre, at y 1.8 from the pivot.
        Make("Glowa", model, new Vector3(0, 1));
        player.animation = Clips(model.gameObject, clips);
        // Made under root, not under the player.
        player.slamParticle = Make("SlamParticle", root);
        return owner;
    }

    static GameObject Crate(string name, string action, int[] ids, bool destruction, bool bounce)
    {
        return Crate(Make(name, root), action, ids, destruction, bounce);
    }

    /// <summary>
    /// Every crate gets a default box collider, a unit model and an Interaction with gravity
    /// switched on.
    /// </summary>
    static GameObject Crate(GameObject crate, string action, int[] ids, bool destruction, bool bounce)
    {
        crate.tag = "Crate";
        crate.layer = 8;
        crate.AddComponent<BoxCollider2D>();
        Model(crate, Vector3.one);
        Act(crate, action, ids, destruction, bounce).gravity = true;
        return crate;
    }

    static GameObject Pickup(Transform parent, string name, string action)
    {
        // A null parent makes a live scene object (crystal, finish); root makes a template.
        GameObject pickup = Make(name, parent);
        pickup.layer = 12;
        pickup.AddComponent<BoxCollider2D>().size = new Vector2(.6f, .6f);
        Model(pickup, Vector3.one * .6f);
        // Reacts to all ids 0 to 4; Trapdoor narrows this afterwards.
        Act(pickup, action, new[] { 0, 1, 2, 3, 4 }, false, false);
        return pickup;
    }

    static Interaction Act(GameObject owner, string action, int[] ids, bool destruction, bool bounce)
    {
        Interaction interaction = owner.AddComponent<Interaction>();
        interaction.action = action;
        interaction.actionId = ids;
        interaction.destruction = destruction;
        interaction.bounce = bounce;
        return interaction;
    }

    static GameObject Debris(string name)
    {
        GameObject debris = Make(name, root);
        // The animation sits on the debris object itself and has one half-second "destruction"
        // clip.
        Clips(debris, ("destruction", .5f));
        Model(debris, Vector3.one);
        return debris;
    }

    static GameObject Trigger(Transform camera, string name, Vector2 size)
    {
        // The local offset cancels the camera's own position (0, 6, -7.29). At the start the box
        // therefore sits at the world origin, and it then moves with the camera.
        GameObject trigger = Make(name, camera, new Vector3(0, -6, 7.29f));
        trigger.layer = 13;
        BoxCollider2D box = trigger.AddComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = true;
        return trigger;
    }

    public static GameObject Make(string name, Transform parent, Vector3 position = default)
    {
        GameObject made = new GameObject(name);
        // worldPositionStays is false, so the given position is taken relative to the parent. With
        // a null parent it is the world position.
        if (parent) made.transform.SetParent(parent, false);
        made.transform.localPosition = position;
        return made;
    }

    public static MeshRenderer Model(GameObject owner, Vector3 size, Vector3 position = default)
    {
        // Always a child named "Model". Callers such as Trapdoor rely on it being the first child
        // when it is added first.
        MeshRenderer renderer = Make("Model", owner.transform, position).AddComponent<MeshRenderer>();
        renderer.size = size;
        return renderer;
    }

    public static Animation Clips(GameObject owner, params (string name, float length)[] clips)
    {
        Animation animation = owner.AddComponent<Animation>();
        // Each clip is registered under its own name, which is the key callers play it by.
        foreach (var clip in clips) animation.AddClip(new AnimationClip { name = clip.name, length = clip.length }, clip.name);
        return animation;
    }

    public static Text Label(Transform parent, string name, bool active = true)
    {
        // The object's name doubles as the key Program uses when it prints changed texts.
        Text text = Make(name, parent).AddComponent<Text>();
        text.gameObject.SetActive(active);
        return text;
    }

    public static AudioClip Clip(string name)
    {
        // Every clip is half a second long, whatever its name.
        return new AudioClip { name = name, length = .5f };
    }
}
