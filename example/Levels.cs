// The host's part of Unity's scene files: each level gets just the objects, components and references its code looks up.
using System;
using UnityEngine;

/// <summary>
/// Builds each level's objects with the helpers below. A null parent puts an object at the scene
/// root. Program finds tappable objects by name first and then by tag, which is why many buttons
/// carry a tag that differs from their name.
/// </summary>
public static class Levels
{
    /// <summary>
    /// Set by Build before anything is made, so it keeps the requested name even when no case
    /// matches and nothing is built; Program.Show prints it.
    /// </summary>
    public static string current;

    public static void Build(string level)
    {
        current = level;
        Console.WriteLine("== level " + level);
        // A name with no case here only logs and sets current, and builds no objects.
        switch (level)
        {
            case "Menu": Menu(); break;
            case "Game": Game(); break;
            case "Profile": Profile(); break;
            case "Purchase": Purchase(); break;
        }
    }

    /// <summary>
    /// The parent is set before localPosition and localScale, so both are taken relative to it. The
    /// z scale is always 1, so width and height stretch only x and y.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x, float y, float z, float width = 1, float height = 1)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        go.transform.localScale = new Vector3(width, height, 1);
        return go;
    }

    static Renderer Quad(string name, Transform parent, float x, float y, float z, float width = 1, float height = 1) =>
        Make(name, parent, x, y, z, width, height).AddComponent<Renderer>();

    /// <summary>
    /// A Button is a Quad that Program.Tappable can find. It has a collider of local size 1 by 1 by
    /// 0.01, which the object's scale turns into its width and height, and it sits on layer 8. Its
    /// tag falls back to the name, so Button("Rate", ..., "Exit") is named Rate but tagged Exit.
    /// </summary>
    static GameObject Button(string name, Transform parent, float x, float y, float z, float width, float height, string tag = null)
    {
        GameObject go = Quad(name, parent, x, y, z, width, height).gameObject;
        go.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.01f);
        go.AddComponent<ClickAnimation>();
        go.layer = 8;
        go.tag = tag ?? name;
        return go;
    }

    /// <summary>
    /// Text objects always have scale 1, and their text defaults to empty, which Program.Show
    /// skips.
    /// </summary>
    static TextMesh Text(string name, Transform parent, float x, float y, float z, string text = "")
    {
        TextMesh mesh = Make(name, parent, x, y, z).AddComponent<TextMesh>();
        mesh.text = text;
        return mesh;
    }

    /// <summary>
    /// Deactivates and returns the same object, so it can wrap a creation call inline, as in
    /// Hidden(Make(...)).transform.
    /// </summary>
    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Creates an orthographic camera at height y, adds the level's scene component to the camera
    /// object itself, then gives that scene its busy indicator. The component must exist before
    /// Busy can set its busy field.
    /// </summary>
    static T Screen<T>(string camera, float y) where T : SceneBase
    {
        var cam = new GameObject(camera);
        cam.transform.position = new Vector3(0, y, 0);
        Camera gui = cam.AddComponent<Camera>();
        gui.orthographic = true;
        T scene = cam.AddComponent<T>();
        Busy(scene, cam.transform);
        return scene;
    }

    static void Busy(SceneBase scene, Transform camera)
    {
        // A hidden 0.2 by 0.2 quad half a unit in front of the camera's origin, parented to the
        // camera so it moves with it.
        scene.busy = Hidden(Quad("Busy", camera, 0, 0, 0.5f, 0.2f, 0.2f).gameObject);
        scene.busy.AddComponent<Indicator>();
    }

    static void Trophies(Transform parent)
    {
        // The 0.1 scale of this root shrinks the child spacing. Cup holders at local x of i - 4
        // (-3 to 3 for i = 1 to 7) land within 0.3 of the centre, and labels at local y -1 sit 0.1
        // below the cups.
        Transform trophies = Make("Trophies", parent, 0, 0.3f, -0.01f, 0.1f, 0.1f).transform;
        for (int i = 1; i <= 7; i++)
        {
            // Each holder is named by its number, 1 to 7, and holds one hidden quad named Cup. The
            // labels are siblings of the holders, named Label1 to Label7.
            Hidden(Quad("Cup", Make(i.ToString(), trophies, i - 4, 0, 0).transform, 0, 0, 0).gameObject);
            Quad("Label" + i, trophies, i - 4, -1, 0);
        }
    }

    static void Menu()
    {
        Menu menu = Screen<Menu>("Main Camera", 0);
        menu.menuMusic = menu.gameObject.AddComponent<AudioSource>();
        // Depth orders the menu: the backdrop at z 1 is farthest, and the title and items at 0.95
        // to 0.98 lie in front. Program.Tappable lists nearer objects first.
        Quad("Back", null, 0, 0, 1, 0.6f, 1);
        Button("Rate", null, 0, 0, 0.95f, 1, 0.3f, "Exit");
        Text("Name", null, 0, 0, 0.98f);
        Transform items = Make("MenuItems", null, 0, 0, 0.98f).transform;
        string[] buttons = { "Arcade", "TimeAttack", "Freekick", "Tournament", "Multiplayer", "Profile", "Pro" };
        // Seven buttons stand in one column, 0.2 apart, from y 0.7 (Arcade) down to -0.5 (Pro);
        // each gets a ClickSlide whose toPos is 0.1.
        for (int i = 0; i < buttons.Length; i++) Button(buttons[i], items, -0.3f, 0.7f - i * 0.2f, 0, 0.5f, 0.15f).AddComponent<ClickSlide>().toPos = 0.1f;
        Button("SoundFx", items, -0.1f, -0.85f, 0, 0.12f, 0.12f);
        Button("Restore", items, -0.3f, -0.85f, 0, 0.25f, 0.12f);

        // The multiplayer choice sits at z 0.9, in front of the menu items. Facebook and Guest
        // share one position and size, and the Ground button, tagged Bar, lies 0.02 behind them.
        menu.multiMode = Make("MultiMode", null, 0, 0, 0.9f);
        Button("Facebook", menu.multiMode.transform, 0, 0, 0, 1, 0.5f);
        Button("Guest", menu.multiMode.transform, 0, 0, 0, 1, 0.5f);
        Button("Ground", menu.multiMode.transform, 0, 0, 0.02f, 1, 0.3f, "Bar");

        // The hidden tournament panel sits at z 0.5, nearer the camera than every other menu
        // layer.
        menu.tournamentsInfo = Hidden(Make("Tournaments", null, 0, 0, 0.5f));
        Transform panel = menu.tournamentsInfo.transform;
        Button("Panel", panel, 0, 0, 0.05f, 1.2f, 2, "Bar");
        Button("Close", panel, 0.45f, 0.9f, 0, 0.15f, 0.15f);
        Trophies(panel);
        // The 71 level buttons fill an 8-column grid, with column (level - 1) % 8 and row (level -
        // 1) / 8 by integer division. Level 10 gives column 1 and row 1, so x = -0.35 and y =
        // -0.07; the ninth row holds levels 65 to 71. All are tagged Target, and each
        // ClickAnimation id is the level number as text.
        for (int level = 1; level <= 71; level++)
            Button("Level" + level, panel, -0.49f + (level - 1) % 8 * 0.14f, 0.05f - (level - 1) / 8 * 0.12f, 0, 0.12f, 0.1f, "Target")
                .GetComponent<ClickAnimation>().id = level.ToString();
    }

    static void Profile()
    {
        Profile profile = Screen<Profile>("Main Camera", 0);
        // The pack template is an ordinary scene object handed to Host.Prefab. Its name text and
        // lock quad are children so they stay with it, and its material gets a 4 by 4 texture.
        profile.packFab = Button("Pack", null, 0, 0, 0, 1, 1, "Button");
        profile.packFab.GetComponent<Renderer>().material.mainTexture = new Texture2D(4, 4);
        Text("Name", profile.packFab.transform, 0, -0.6f, 0);
        Quad("Lock", profile.packFab.transform, 0.3f, 0.3f, -0.01f, 0.3f, 0.3f);
        Host.Prefab(profile.packFab);

        // A hidden list below the centre holds an empty Themes container, a Loading... message and
        // a Bar button.
        profile.packList = Hidden(Make("PackList", null, 0, -0.6f, 0.9f)).transform;
        Make("Themes", profile.packList, 0, -0.022f, 0);
        Text("Message", profile.packList, 0, 0.2f, 0, "Loading...");
        Button("Bar", profile.packList, 0, 0, 0.05f, 1.3f, 0.4f);

        // Index 0 is the Boy model and 1 the Girl; both stand at the same spot, each with one quad
        // named polySurface32.
        profile.me = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            profile.me[i] = Make(i == 0 ? "Boy" : "Girl", null, 0, 0.3f, 1.5f);
            Quad("polySurface32", profile.me[i].transform, 0, 0, 0, 0.4f, 0.8f);
        }
        // Each theme button gets its caption as a child Text; MyTheme is tagged Me and CompTheme
        // is tagged Comp.
        Text("Name", Button("MyTheme", null, -0.3f, -0.2f, 0.95f, 0.25f, 0.25f, "Me").transform, 0, -0.6f, 0, "Soccer Girl");
        Text("Name", Button("CompTheme", null, 0.3f, -0.2f, 0.95f, 0.25f, 0.25f, "Comp").transform, 0, -0.6f, 0, "Mivalix");
        Quad("Player:greece", Make("Competitor", null, 0.4f, 0.3f, 1.5f).transform, 0, 0, 0, 0.4f, 0.8f);
        Button("Next", null, 0.25f, 0.3f, 0.95f, 0.12f, 0.12f);
        Button("Prev", null, -0.25f, 0.3f, 0.95f, 0.12f, 0.12f);
        // Here the trophy row hangs under the 0.6-wide backdrop, whose scale multiplies the row's,
        // so cups fall within 0.18 of the centre instead of 0.3. A local z of -0.01 puts them at z
        // 1.0, just in front of the backdrop at 1.01.
        Trophies(Quad("Back", null, 0, 0, 1.01f, 0.6f, 1).transform);
        Button("BackButton", null, 0, 0, 0.98f, 0.15f, 0.15f, "Back");
    }

    static void Purchase()
    {
        // The component only has to exist on the camera, so the returned reference is dropped. The
        // Purchase button is tagged Pro and carries the Price text.
        Screen<Purchase>("Main Camera", 0);
        Text("Price", Button("Purchase", null, 0, 0, 0, 1, 0.4f, "Pro").transform, 0, -0.6f, 0);
        Button("Restore", null, 0, 0, 0, 1, 0.4f);
        Text("Message", null, 0, 0, 0.98f);
        Quad("Back", null, 0, 0, 1.01f, 0.6f, 1);
        Button("BackButton", null, 0, 0, 0.98f, 0.15f, 0.15f, "Back");
    }

    static GameObject Player(string name, Transform parent, string mesh)
    {
        // Unlike the competitor, a player's Animator starts in Base.run at once. The body quad is
        // named after the given mesh. The collider and FPlayer sit on a child named Hips, the name
        // Animator.GetBoneTransform looks up.
        GameObject player = Make(name, parent, 0, 0, 0);
        player.AddComponent<PlayerHashIds>();
        player.AddComponent<Animator>().Play("Base.run");
        Quad(mesh, player.transform, 0, 1, 0, 0.5f, 1.8f);
        GameObject hips = Make("Hips", player.transform, 0, 1, 0);
        hips.AddComponent<BoxCollider>();
        hips.AddComponent<FPlayer>();
        return player;
    }

    static GameObject Competitor()
    {
        // The Animator is added but never started. Foot hangs under Hips, Spine and Leg, so its
        // height is 1 + 0 - 0.5 - 0.4 = 0.1. Its 0.3 by 0.2 box is tagged Comp, while the
        // full-height CompBody box is tagged CompBody.
        GameObject root = Make("Competitor", null, 0, 0, 0);
        root.AddComponent<PlayerHashIds>();
        root.AddComponent<Animator>();
        Competitor competitor = root.AddComponent<Competitor>();
        Quad("Player:greece_high", root.transform, 0, 1, 0, 0.5f, 1.8f);
        Quad("Player:greece_med", root.transform, 0, 1, 0, 0.5f, 1.8f);
        Transform leg = Make("Leg", Make("Spine", Make("Hips", root.transform, 0, 1, 0).transform, 0, 0, 0).transform, 0, -0.5f, 0).transform;
        Make("Foot", leg, 0, -0.4f, 0, 0.3f, 0.2f).AddComponent<BoxCollider>().gameObject.tag = "Comp";
        Quad("Player:greece_low", root.transform, 0, 1, 0, 0.5f, 1.8f);
        Quad("Shadow", root.transform, 0, 0.01f, 0);
        // The balloon quad floats at height 2.3, above the 1.8-tall body, and is kept on the
        // Competitor component.
        competitor.balloon = Quad("Balloon", root.transform, 0, 2.3f, 0, 0.5f, 0.5f);
        Make("CompBody", root.transform, 0, 1, 0, 0.5f, 1.8f).AddComponent<BoxCollider>().gameObject.tag = "CompBody";
        return root;
    }

    static GameObject Keeper(Transform parent, float z)
    {
        // The root sits at the given z inside its parent. With the stadium at z 20 and z 49, the
        // keeper stands at world z 69, one unit before the goal.
        GameObject root = Make("Keeper", parent, 0, 0, z);
        root.AddComponent<PlayerHashIds>();
        root.AddComponent<Animator>().Play("Base.keeperidle");
        Keeper keeper = root.AddComponent<Keeper>();
        Quad("SoccerPlayers:goalkeeper_high", root.transform, 0, 1, 0, 0.5f, 1.8f);
        Quad("SoccerPlayers:goalkeeper_med", root.transform, 0, 1, 0, 0.5f, 1.8f);
        Transform hips = Make("Hips", root.transform, 0, 1, 0).transform;
        // The hands hang 0.4 to each side of the hips, 1.4 above the root, and are kept on the
        // Keeper component; LeftHand gets a box tagged KeepHand.
        keeper.leftHand = Make("LeftHand", hips, -0.4f, 0.4f, 0, 0.2f, 0.2f).transform;
        keeper.leftHand.gameObject.AddComponent<BoxCollider>().gameObject.tag = "KeepHand";
        keeper.rightHand = Make("RightHand", hips, 0.4f, 0.4f, 0, 0.2f, 0.2f).transform;
        Quad("SoccerPlayers:goalkeeper_low", root.transform, 0, 1, 0, 0.5f, 1.8f);
        Quad("Shadow", root.transform, 0, 0.02f, 0);
        return root;
    }

    static GameObject Target(string name, bool cans)
    {
        // Targets are scaled to 0.8. The root's box is tagged Target and the Symbol's box, 0.05 in
        // front, is tagged HitTarget. Only the Cans variant adds a can below.
        GameObject root = Make(name, null, 0, 0, 0, 0.8f, 0.8f);
        root.AddComponent<BoxCollider>().gameObject.tag = "Target";
        Quad("Symbol", root.transform, 0, 0, -0.05f).gameObject.AddComponent<BoxCollider>().gameObject.tag = "HitTarget";
        if (cans) Quad("Can", root.transform, 0, -0.6f, 0, 0.3f, 0.5f);
        return root;
    }

    /// <summary>
    /// Registers the template with Host.Prefab and returns it, so the call can sit inside an
    /// assignment.
    /// </summary>
    static GameObject Prefab(GameObject template)
    {
        Host.Prefab(template);
        return template;
    }

    static void Digits(string name, Transform parent, int count)
    {
        Transform digits = Make(name, parent, 0, 0, 0).transform;
        // Digits step 0.1 to the left, so Digit0 is rightmost; with count 3 they sit at x 0, -0.1
        // and -0.2.
        for (int i = 0; i < count; i++) Quad("Digit" + i, digits, -0.1f * i, 0, 0, 0.1f, 0.15f);
    }

    static void Game()
    {
        // Unlike the cameras made by Screen, this one is never set orthographic. It stands at (0,
        // 1, -2) and carries the Game component and seven AudioSources, one per sound field.
        GameObject main = Make("Main Camera", null, 0, 1, -2);
        main.tag = "MainCamera";
        Game game = main.AddComponent<Game>();
        game.mainCam = main.AddComponent<Camera>();
        // Rain hangs one unit in front of the main camera, and Lightning under it has zero width
        // and height.
        Flash flash = Quad("Lightning", Quad("Rain", main.transform, 0, 0, 1).transform, 0, 0, 0, 0, 0).gameObject.AddComponent<Flash>();
        flash.flashRate = 5;
        flash.flashRandom = 2;
        game.missed = main.AddComponent<AudioSource>();
        game.goal = main.AddComponent<AudioSource>();
        game.faul = main.AddComponent<AudioSource>();
        game.whistle = main.AddComponent<AudioSource>();
        game.samba = main.AddComponent<AudioSource>();
        game.camerashot = main.AddComponent<AudioSource>();
        game.kicks = main.AddComponent<AudioSource>();

        // The GUI camera stands 100 units above the field. Every on-screen control below is its
        // child, placed in its local space, and it also holds the game's busy indicator.
        GameObject guiCam = Make("GUI Camera", null, 0, 100, 0);
        game.guiCam = guiCam.AddComponent<Camera>();
        game.guiCam.orthographic = true;
        Transform gui = guiCam.transform;
        Busy(game, gui);

        game.shadow = Quad("Shadow", null, 0, 0.01f, 0).transform;
        game.pShadow = Quad("PlayerShadow", null, 0, 0.01f, 0).transform;
        game.grass = Quad("Grass", null, 0, 0, 20, 30, 60);
        // The 0.22 ball rests on the ground at y 0.11 with its sphere collider disabled from the
        // start. Its children are a trail, an electric shield quad twice its size and a fireball
        // emitter.
        game.ball = Make("Ball", null, 0, 0.11f, 0.5f, 0.22f, 0.22f).transform;
        game.ball.gameObject.AddComponent<SphereCollider>().enabled = false;
        game.ball.gameObject.AddComponent<TrailRenderer>();
        Quad("Shield", game.ball, 0, 0, 0, 2, 2).gameObject.AddComponent<Electricity>();
        Make("Fireball", game.ball, 0, 0, 0).AddComponent<ParticleEmitter>();

        game.player = Make("Player", null, 0, 0, 0).transform;
        Player("Boy", game.player, "mesh_high");
        Player("Girl", game.player, "Player:greece_high");

        // Stadium children use local z from the stadium's world z of 20: the keeper is at 49 and
        // the goal at 50. The Ground box is 40 by 1 by 200, centred at y -0.5, so its top is at y
        // 0.
        game.stadium = Make("Stadium", null, 0, 0, 20).transform;
        Keeper(game.stadium, 49);
        Make("Goal", game.stadium, 0, 1.2f, 50).AddComponent<BoxCollider>().size = new Vector3(7.3f, 2.4f, 0.5f);
        // The tag is set through Find because the line above ends in an assignment to the
        // collider's size and cannot be chained further.
        game.stadium.Find("Goal").gameObject.tag = "Goal";
        Make("Ground", game.stadium, 0, -0.5f, 0).AddComponent<BoxCollider>().size = new Vector3(40, 1, 200);
        // KeepCheck is a goal-sized box one unit deep, centred on the keeper's z of 49.
        Make("KeepCheck", game.stadium, 0, 1.2f, 49).AddComponent<BoxCollider>().size = new Vector3(7.3f, 2.4f, 1);
        game.stadium.Find("KeepCheck").gameObject.tag = "KeepCheck";
        Make("Targets", game.stadium, 0, 0, 0);
        Hidden(Quad("GoalText", game.stadium, 0, 4, 50, 4, 1).gameObject);
        Quad("Tribunes", game.stadium, 0, 5, 60, 80, 10);
        Quad("Flare", Make("Spotlight1", game.stadium, -30, 20, 60).transform, 0, 0, 0);
        Quad("Flare", Make("Spotlight2", game.stadium, 30, 20, 60).transform, 0, 0, 0);

        game.competitors = Make("Competitors", null, 0, 0, 35).transform;
        // Templates are built at the scene root and registered with Host.Prefab. The keeper
        // template has no parent and z 0, apart from the stadium's own keeper.
        game.competitorFab = Prefab(Competitor());
        game.keeperFab = Prefab(Keeper(null, 0));
        game.scoreFab = Prefab(Quad("Score", null, 0, 0, 0, 1, 0.5f).gameObject);
        game.scoreFab.AddComponent<ScoreUp>();
        // Index order matters: 0 is Target, 1 Ring, 2 Cans (the only one with a can) and 3 Around,
        // which alone gets TargetAround.
        game.targetFabs = new[] { Prefab(Target("Target", false)), Prefab(Target("Ring", false)), Prefab(Target("Cans", true)), Prefab(Target("Around", false)) };
        game.targetFabs[3].AddComponent<TargetAround>();

        // The lobby is hidden, and its HighScores part is hidden again inside it, with a Spawn
        // holding one pair of Name and Score texts.
        Transform lobby = Hidden(Make("Lobby", gui, 0, 0, 0.9f)).transform;
        Button("Panel", lobby, 0, 0, 0.05f, 2, 2, "Bar");
        Transform scores = Hidden(Make("HighScores", lobby, 0, 0, -0.02f)).transform;
        Transform spawn = Make("Spawn", scores, 0, 0, 0).transform;
        Text("Name", spawn, -0.3f, 0.5f, 0);
        Text("Score", spawn, 0.3f, 0.5f, 0);
        Button("Exit", scores, 0.5f, 0.8f, -0.01f, 0.15f, 0.15f);
        Digits("Time", lobby, 3);
        // JoinNow is tagged Guest, the same tag as the menu's Guest button.
        Button("JoinNow", lobby, 0, -0.5f, 0.04f, 0.5f, 0.2f, "Guest");
        Text("WaitText", lobby, 0, 0.8f, 0, "Next round starts in");

        Transform shoot = Make("Shoot", gui, 0, 0, 1).transform;
        Make("Fireball", shoot, 0, 0, 0).AddComponent<ParticleEmitter>();
        // The football is made tappable by hand: layer 8, tag Shoot and a thin collider. Its width
        // and height are zero, so Program.Tappable leaves it out while its scale stays zero.
        GameObject football = Quad("Football", shoot, 0, 0, -0.01f, 0, 0).gameObject;
        football.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.01f);
        football.layer = 8;
        football.tag = "Shoot";
        Hidden(Quad("CountDown", gui, 0, 0, 0.9f, 0.3f, 0.3f).gameObject);

        Transform right = Make("RightPane", gui, 0, 0, 1).transform;
        Digits("Distance", right, 4);
        // The photo has a ClickAnimation but no collider and stays on the default layer, so
        // Program.Tappable never lists it.
        GameObject photo = Hidden(Make("Photo", right, -0.3f, -0.4f, 0, 0.4f, 0.3f));
        photo.AddComponent<ClickAnimation>();
        Text("Text", photo.transform, 0, 0, 0);
        Quad("Picture", photo.transform, 0, 0, 0);
        Hidden(Quad("NumberOne", right, -0.2f, 0, 0, 0.1f, 0.1f).gameObject);
        Text("Shadow", Text("HighScore", right, -0.2f, -0.15f, 0).transform, 0, 0, 0.01f);

        Transform left = Make("LeftPane", gui, 0, 0, 1).transform;
        // Time gets five digits and Lives three, and both roots share the pane's origin.
        Digits("Time", left, 5);
        Digits("Lives", left, 3);

        Transform targetMenu = Hidden(Make("TargetMenu", gui, 0, 0, 0.8f)).transform;
        Text("Target", targetMenu, 0, 0.2f, 0);
        // D1 sits right of centre and D2 to the left, the same order Digits uses.
        Quad("D1", targetMenu, 0.05f, 0, 0, 0.1f, 0.15f);
        Quad("D2", targetMenu, -0.05f, 0, 0, 0.1f, 0.15f);

        Transform finish = Hidden(Make("TargetFinish", gui, 0, 0, 0.8f)).transform;
        Transform cup = Hidden(Make("CupWon", finish, 0, 0.2f, 0)).transform;
        Quad("Cup", cup, 0, 0.1f, 0, 0.3f, 0.3f);
        Quad("CupGround", cup, 0, -0.1f, 0, 0.3f, 0.1f);
        // The Next button is tagged Restore and holds a Next label; the LEVEL COMPLETED label
        // hangs directly under TargetFinish.
        Text("Label", Button("Next", finish, 0, -0.4f, -0.01f, 0.4f, 0.15f, "Restore").transform, 0, 0, -0.01f, "Next");
        Text("Label", finish, 0, 0.6f, 0, "LEVEL COMPLETED");

        Transform menuBack = Hidden(Make("MenuBack", gui, 0, 0, 0.85f)).transform;
        // items holds the tags and names holds the button names, paired by index, so both arrays
        // must keep the same length. Resume is tagged Button and Info is tagged Profile, and the
        // buttons run 0.12 apart from x -0.24 to 0.24.
        string[] items = { "Button", "Restore", "Profile", "Scores", "Back" };
        string[] names = { "Resume", "Restore", "Info", "Scores", "Back" };
        for (int i = 0; i < items.Length; i++) Button(names[i], menuBack, -0.24f + i * 0.12f, 0, -0.01f, 0.1f, 1, items[i]);
        Hidden(Quad("Help", gui, 0, 0.3f, 0.8f, 1, 0.8f).gameObject);
        Hidden(Button("Continue", gui, 0, -0.3f, 0.8f, 0.4f, 0.15f));
        Button("Button", gui, 0.5f, 0.9f, 0.9f, 0.12f, 0.12f);
    }
}
