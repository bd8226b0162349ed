// The host's scenes: Unity's part of the "Menu" and "Game" scenes built in code (objects, names, components, wired fields).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Keeps Register to one pass, so scenes and resources aren't registered twice.
    /// </summary>
    static bool registered;
    /// <summary>
    /// Keyed by type name plus asset name, for example "AudioClipclick". A repeated request returns
    /// the same instance, so clips and textures are shared across Common calls and both scenes.
    /// </summary>
    static readonly Dictionary<string, UnityEngine.Object> assets = new Dictionary<string, UnityEngine.Object>();
    /// <summary>
    /// Set by Common at the start of each scene build. Purchase and the scene builders read it
    /// afterwards, so Common has to run first.
    /// </summary>
    static GoogleAnalyticsV3 analytics;

    // Registers the scenes (Menu is level 0), the "MultiPlayer" prefab and the sounds MessageBox loads.
    public static void Register()
    {
        if (registered) return;
        registered = true;
        Engine.RegisterScene("Menu", BuildMenu);
        Engine.RegisterScene("Game", BuildGame);
        GameObject mp = new GameObject("MultiPlayer");
        // Five room costs. MultiMenu also builds five room rows.
        mp.AddComponent<MultiPlayer>().roomCosts = new int[] { 500, 1000, 2500, 5000, 10000 };
        Engine.RegisterResource("MultiPlayer", mp);
        foreach (string s in new[] { "click", "alert", "warning" }) Engine.RegisterResource("Sounds/" + s, Clip(s));
    }

    /// <summary>
    /// Searches direct children only, returns the first with that name, and returns null when none
    /// matches.
    /// </summary>
    static Transform Child(Transform t, string name)
    {
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).name == name) return t.GetChild(i);
        return null;
    }

    // ---- building blocks ----
    static GameObject Go(string name, GameObject parent = null)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.parent = parent.transform;
        return g;
    }

    static GameObject At(string name, float x, float y, float z, GameObject parent = null)
    {
        GameObject g = Go(name, parent);
        // Set after parenting, so the coordinates are world positions whatever the parent is.
        g.transform.position = new Vector3(x, y, z);
        return g;
    }

    // The object at a path under root, making what is missing.
    static GameObject P(GameObject root, string path)
    {
        // Each segment is looked up under the current object and made if absent. P(g,
        // "Popup/Icon") then P(g, "Popup/Text") share one Popup.
        foreach (string n in path.Split('/'))
        {
            Transform t = Child(root.transform, n);
            root = t != null ? t.gameObject : Go(n, root);
        }
        return root;
    }

    /// <summary>
    /// Takes a GameObject or a component. Anything else fails the cast.
    /// </summary>
    static GameObject Part(object o) { return o as GameObject ?? ((Component)o).gameObject; }

    static T C<T>(GameObject g) where T : Component
    {
        T c = g.GetComponent<T>();
        // Get-or-add, so repeated calls on one object reuse a component instead of stacking
        // copies.
        return c != null ? c : g.AddComponent<T>();
    }

    static T C<T>(GameObject root, string path) where T : Component { return C<T>(P(root, path)); }
    static UILabel L(GameObject root, string path) { return C<UILabel>(root, path); }

    static T Asset<T>(string name) where T : UnityEngine.Object, new()
    {
        UnityEngine.Object o;
        // A new asset is created only on first request, with its name set to the requested name.
        if (!assets.TryGetValue(typeof(T).Name + name, out o)) assets[typeof(T).Name + name] = o = new T { name = name };
        return (T)o;
    }

    static AudioClip Clip(string name) { return Asset<AudioClip>(name); }
    /// <summary>
    /// The cache key uses Texture2D, the type actually created.
    /// </summary>
    static Texture Tex(string name) { return Asset<Texture2D>(name); }

    static T Rend<T>(GameObject g, int materials = 1) where T : Renderer
    {
        T r = C<T>(g);
        // A fresh array of new materials, sized by the count asked for, for example three for the
        // menu player's skinned mesh.
        r.materials = new Material[materials];
        for (int i = 0; i < materials; i++) r.materials[i] = new Material();
        return r;
    }

    // One object per unset GameObject, Transform or engine/UI component field, named after the field, under the behaviour.
    static void Fill(MonoBehaviour mb)
    {
        // Only public instance fields are filled. Fields already set, such as ones wired just
        // before, and HideInInspector fields are left alone. Component fields are filled only for
        // UnityEngine types, types whose name begins with "UI", and TimedTrailRenderer; others
        // stay null. A field "guiBoard" becomes a child object "guiBoard".
        foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = f.FieldType;
            if (f.GetValue(mb) != null || f.IsDefined(typeof(HideInInspector), false)) continue;
            if (t == typeof(GameObject)) f.SetValue(mb, Go(f.Name, mb.gameObject));
            else if (t == typeof(Transform)) f.SetValue(mb, Go(f.Name, mb.gameObject).transform);
            else if (typeof(Component).IsAssignableFrom(t) && (t.Namespace == "UnityEngine" || t.Name.StartsWith("UI") || t == typeof(TimedTrailRenderer)))
                f.SetValue(mb, Go(f.Name, mb.gameObject).AddComponent(t));
        }
    }

    static void Effects(GameObject ball)
    {
        ball.AddComponent<Effects>();
        // One inactive child per BallEffects name except None. Effects.ChangeEffect switches on
        // the chosen one.
        foreach (string n in Enum.GetNames(typeof(BallEffects))) if (n != "None") Go(n, ball).SetActive(false);
    }

    // ---- parts of both scenes ----
    static void Common()
    {
        GameObject g = Go("SoundManager");
        // The SoundManager object carries its own AudioSource, besides the named child sources
        // below.
        C<AudioSource>(g);
        SoundManager sm = g.AddComponent<SoundManager>();
        sm.fireSound = C<AudioSource>(g, "fireSound");
        sm.ambiance = C<AudioSource>(g, "ambiance");
        sm.music = C<AudioSource>(g, "music");
        sm.coin = C<AudioSource>(g, "coin");
        // Each of these sources plays a clip named after its child, such as "music".
        foreach (AudioSource s in new[] { sm.fireSound, sm.ambiance, sm.music }) s.clip = Clip(s.name);
        List<string> clips = new List<string> { "tadaSound" };
        // Every public AudioClip field gets a clip named after the field. Its name joins the list
        // so that it also gets a child source.
        foreach (FieldInfo f in typeof(SoundManager).GetFields())
            if (f.FieldType == typeof(AudioClip)) { f.SetValue(sm, Clip(f.Name)); clips.Add(f.Name); }
        sm.targetSounds = new[] { Clip("target1"), Clip("target2"), Clip("target3") };
        sm.wallSounds = new[] { Clip("wall1"), Clip("wall2") };
        foreach (AudioClip c in sm.targetSounds) clips.Add(c.name);
        foreach (AudioClip c in sm.wallSounds) clips.Add(c.name);
        // One child AudioSource "<clip>_clip" per clip, for example "tadaSound_clip" and
        // "wall1_clip".
        foreach (string c in clips) C<AudioSource>(g, c + "_clip");

        g = Go("MessageBox");
        C<Animation>(g);
        C<AnimatedAlpha>(g);
        g.AddComponent<MessageBox>();
        L(g, "Popup/ButtonOk/Text");
        L(g, "Popup/ButtonCancel/Text");
        P(g, "Popup/Waiting");
        L(g, "Popup/Text");
        C<UISprite>(g, "Popup/Icon");

        analytics = Go("GoogleAnalytics").AddComponent<GoogleAnalyticsV3>();
        Go("HUDFPS").AddComponent<GUIText>().gameObject.AddComponent<HUDFPS>();
    }

    static PurchaseScript Purchase(MenuScript ms, StoreScript store)
    {
        GameObject g = Go("Purchase");
        C<Animation>(g);
        PurchaseScript ps = g.AddComponent<PurchaseScript>();
        ps.menuScript = ms;
        ps.storeScript = store;
        ps.googleAnalytics = analytics;
        ps.beepSound = Clip("beepSound");
        // Fill runs after the explicit wiring so that those fields are kept. It creates buyList
        // and freeList, which the next lines fill.
        Fill(ps);
        foreach (string n in new[] { "free-coin", "mp100000", "mp250000", "mp500000", "mp1000000", "mp5000000" }) Go(n, ps.buyList);
        foreach (string n in new[] { "watch", "watch2", "rate-us", "like-us", "login-facebook", "login-google" })
        {
            // Each free offer gets a clickable button with a label, for example
            // "watch/button/Label".
            C<BoxCollider>(ps.freeList, n + "/button");
            L(ps.freeList, n + "/button/Label");
        }
        g = Go("Ticket");
        C<Animation>(g);
        TicketWidow tw = g.AddComponent<TicketWidow>();
        foreach (string n in new[] { "ticket5", "ticket20", "ticket50", "ticket100" }) Go(n, g);
        // The Game scene passes no MenuScript, so the ticket window is wired only in the Menu
        // scene.
        if (ms != null) ms.ticketScript = tw;
        return ps;
    }

    static MultiPlayerMenu MultiMenu(MenuScript ms)
    {
        MultiPlayerMenu mm = Go("MultiPlayerMenu").AddComponent<MultiPlayerMenu>();
        mm.menuScript = ms;
        // Fill creates roomsMenu, the profiles and the coin fields used below, so it has to come
        // first.
        Fill(mm);
        for (int i = 0; i < 5; i++)
        {
            // Room rows are named "0" to "4" under RoomScroll/Grid.
            GameObject r = P(mm.roomsMenu, "RoomScroll/Grid/" + i);
            foreach (string s in new[] { "EntryFeeLabel/PriceLabel", "PrizeText/PrizeLabel", "OnlinePlayerLabel", "GameTypeLabel/BallCountLabel" }) L(r, s);
            Go("Button", r);
        }
        L(mm.searchingMenu, "Header/CoinLabel");
        foreach (GameObject p in new[] { mm.playerProfile, mm.opponentProfile })
        {
            L(p, "PlayerName");
            L(p, "LevelStar/LevelNo");
            C<UISprite>(p, "XpBar");
            C<UITexture>(p, "Flag");
            C<UITexture>(p, "ProfilePhoto");
            L(p, "RoomCostLabel").text = "0";
        }
        // These pieces go under totalCoin, so deactivating totalCoin at the end hides them too.
        foreach (Component c in new Component[] { mm.totalCoinLabel, mm.totalCoinIcon.transform, mm.totalCoinBGNormal.transform, mm.totalCoinBGYellow.transform })
            c.transform.parent = mm.totalCoin.transform;
        // The chain puts the header label, then the header sprite, under the searching menu's
        // "Header".
        mm.headerSprite.transform.parent = mm.headerLabel.transform.parent = P(mm.searchingMenu, "Header").transform;
        // Because C is get-or-add, this returns the label made in the profile loop above. The
        // field and the tree share that object.
        mm.playerRoomCostLabel = L(mm.playerProfile, "RoomCostLabel");
        mm.opponentRoomCostLabel = L(mm.opponentProfile, "RoomCostLabel");
        mm.totalCoinLabel.text = "0";
        C<UITexture>(mm.searchAnimProfile, "Texture");
        C<UISprite>(mm.totalCoinBGNormal);
        // The yellow background starts fully transparent. The normal one shows.
        C<UISprite>(mm.totalCoinBGYellow).alpha = 0f;
        // Five coin sprites per profile, all starting hidden.
        for (int i = 0; i < 5; i++)
        {
            mm.playerCoinSprites.Add(C<UISprite>(mm.playerProfile, "Coin" + i).gameObject);
            mm.opponentCoinSprites.Add(C<UISprite>(mm.opponentProfile, "Coin" + i).gameObject);
            mm.playerCoinSprites[i].SetActive(false);
            mm.opponentCoinSprites[i].SetActive(false);
        }
        // The opponent's profile and the coin total start hidden.
        mm.opponentProfile.SetActive(false);
        mm.totalCoin.SetActive(false);
        return mm;
    }

    // ---- the Menu scene ----
    static void BuildMenu()
    {
        Common();
        Go("WebSettings").AddComponent<WebSettings>();

        GameObject ball = At("Ball", 0.8584835f, 0.6570168f, 0.4740155f);
        C<Animation>(ball);
        Rend<Renderer>(ball);
        Effects(ball);
        C<ParticleSystem>(ball, "particle");
        GameObject player = At("Player", 1.654424f, 0.0125f, 0.4757463f);
        C<Animation>(player);
        Rend<SkinnedMeshRenderer>(player, 3);
        At("Crampon", 1.654424f, 0.05f, 0.4757463f, player);
        MenuPlayer mp = player.AddComponent<MenuPlayer>();
        mp.ball = ball;
        // The kick clip slows to a stop before its kick; its event calls MenuPlayer.KickBall once kickBall speeds it up again.
        mp.curve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.6f, 0.001f), new Keyframe(0.61f, -1f));
        // With the event at 0.8 s in a 1.5 s clip, KickBall fires partway through the clip.
        AnimationClip kick = new AnimationClip { length = 1.5f };
        kick.AddEvent(new AnimationEvent { time = 0.8f, functionName = "KickBall" });
        player.GetComponent<Animation>().AddClip(kick, "SP Menu Sut Edited");
        GameObject stadium = At("Stadium", 0f, 0f, 8f);
        Rend<Renderer>(stadium);

        GameObject cam = At("Camera", 0f, 1.5f, -6f);
        cam.tag = "MainCamera";
        C<Camera>(cam);
        StoreScript store = cam.AddComponent<StoreScript>();
        GameObject menu = Go("Menu");
        MenuScript ms = menu.AddComponent<MenuScript>();

        store.menuScript = ms;
        store.player = ms.player = player;
        store.ball = ms.ball = ball;
        store.stadium = ms.stadium = stadium;
        store.playerAnim = player.GetComponent<Animation>();
        store.beepSound = Clip("beepSound");
        store.shotSound = Clip("shotSound");
        store.cramponMaterial = new Material();
        store.camSpeed = 2f;
        GameObject views = Go("StoreViews");
        // Six numbers per view: the camera position x, y, z, then the look target x, y, z. There
        // are 7 views × 6 = 42 numbers. For i = 1, "store", the position is pos[6..8] = (0, 1.2,
        // -4) and the target is pos[9..11] = (0, 0.5, 0).
        float[] pos = { 0, 1.5f, -6, 0, 0.5f, 0, 0, 1.2f, -4, 0, 0.5f, 0, 1.65f, 1.2f, -2, 1.65f, 1, 0.5f, 1.65f, 0.3f, -1.5f, 1.65f, 0, 0.5f,
            0.86f, 0.8f, -1, 0.86f, 0.66f, 0.47f, 0, 3, -8, 0, 0, 8, -3, 1, -3, -3, 1, 0 };
        string[] vn = { "start", "store", "jersey", "crampon", "ball", "stadium", "cups" };
        for (int i = 0; i < vn.Length; i++)
        {
            // StoreScript's fields are looked up by name, such as "storePos" and "storeTarget".
            // Each gets a marker object under StoreViews.
            typeof(StoreScript).GetField(vn[i] + "Pos").SetValue(store, At(vn[i] + "Pos", pos[i * 6], pos[i * 6 + 1], pos[i * 6 + 2], views).transform);
            typeof(StoreScript).GetField(vn[i] + "Target").SetValue(store, At(vn[i] + "Target", pos[i * 6 + 3], pos[i * 6 + 4], pos[i * 6 + 5], views).transform);
        }

        MultiPlayerMenu mm = MultiMenu(ms);
        MenuFooter footer = Go("MenuFooter").AddComponent<MenuFooter>();
        // Purchase needs both the menu and the store, and it sets ms.ticketScript.
        PurchaseScript ps = Purchase(ms, store);
        store.purchaseScript = ms.purchaseScript = ps;
        ms.multiMenu = mm;
        ms.menuFooter = footer;
        ms.storeScript = store;
        ms.googleAnalytics = analytics;
        ms.playerPhoto = new Material();
        ms.roomPanel = Go("roomPanel", menu);
        ms.roomItem = Go("RoomItem", ms.roomPanel);
        ms.friendPanel = Go("friendPanel", menu);
        ms.friendItem = Go("FriendItem", ms.friendPanel);
        L(ms.friendItem, "Name");
        L(ms.friendItem, "Price");
        C<UISprite>(ms.friendItem, "Status");
        C<UISprite>(ms.friendItem, "Rank");
        Rend<Renderer>(P(ms.friendItem, "Photo"));
        // The room and friend items are hidden and serve only as patterns under their panels.
        ms.roomItem.SetActive(false);
        ms.friendItem.SetActive(false);
        // Fill comes after the explicit fields so that they survive. It makes playerMenu and
        // toplistPage, which the next two lines use.
        Fill(ms);
        store.achievementScript = ms.achievementScript = C<Achievement>(ms.playerMenu);
        ms.toplistScript = C<TopListScript>(ms.toplistPage);
        Fill(store);
        // The store's widgets sit in their view's panel: the labels on their buttons, the buttons in "<item>Buttons".
        foreach (string item in new[] { "stadium", "ball", "jersey", "crampon", "skin" })
            foreach (string pair in new[] { "GetLabel>Get", "GetBg>Get", "Label>Pen", "NewLabel>New", "ExtraLabel>Extra", "Help>Info",
                "Get>Buttons", "Pen>Buttons", "Lock>Buttons", "New>Buttons", "Left>Buttons", "Right>Buttons", "Icon>Buttons", "Extra>Buttons" })
            {
                // "GetLabel>Get" for "ball" moves the field ballGetLabel under ballGet. Pairs
                // whose fields StoreScript lacks for an item are skipped. Labels move under their
                // buttons before the buttons move under "<item>Buttons", so a label ends up two
                // levels down.
                FieldInfo kid = typeof(StoreScript).GetField(item + pair.Split('>')[0]), box = typeof(StoreScript).GetField(item + pair.Split('>')[1]);
                if (kid != null && box != null) Part(kid.GetValue(store)).transform.parent = Part(box.GetValue(store)).transform;
            }
        // Shared before Fill, so the footer uses the menu's back button instead of getting a new
        // one.
        footer.backButton = ms.backButton;
        Fill(footer);
        P(footer.homeButtons.gameObject, "Button01Rate/Sprite");

        // The music and sound buttons and the language list are moved under the settings page.
        foreach (Component c in new Component[] { ms.musicButton.transform, ms.soundButton.transform, ms.languageList }) c.transform.parent = ms.settingPage.transform;
        C<ParticleSystem>(ms.playerRank.gameObject);
        C<UISprite>(ms.loading, "Foreground");
        L(ms.cupsNew, "Label");
        foreach (GameObject g in new[] { ms.musicButton, ms.soundButton }) { Go("On", g); Go("Off", g); }
        foreach (GameObject g in new[] { ms.login, ms.missions, ms.settingPage }) C<Animation>(g);
        P(ms.login, "Popup/facebook-button/Sprite");
        P(ms.login, "Popup/google-button/Sprite");
        // Choosing a language sends ToggleLang to the Menu object.
        ms.languageList.eventReceiver = menu;
        ms.languageList.functionName = "ToggleLang";
        GameObject grid = P(ms.missions, "Scroll View/UIGrid");
        C<UIGrid>(grid);
        C<ScrollViewScale>(ms.missions, "Scroll View");
        C<ParticleSystem>(ms.missions, "Scroll View/particle");
        // Five mission items, each with labels, a cup sprite and three buttons.
        for (int i = 1; i <= 5; i++)
        {
            GameObject item = Go("Item-" + i, grid);
            C<UIDragDropItem>(item);
            foreach (string s in new[] { "title", "text", "xp", "mp" }) L(item, s);
            C<UISprite>(item, "cup");
            foreach (string s in new[] { "button-play", "button-skip", "button-reward" }) Go(s, item);
        }
        foreach (string n in new[] { "Arcade", "TimeAttack", "NotMiss", "Challange", "Dribbling", "Practice" })
        {
            GameObject tile = Go(n, ms.gameModes);
            C<UISprite>(tile);
            MenuMode mode = tile.AddComponent<MenuMode>();
            // Each tile name has to be a GameModes member, or Enum.Parse throws while the scene is
            // built.
            mode.modeName = (GameModes)Enum.Parse(typeof(GameModes), n);
            C<UISprite>(tile, "Icon");
            L(tile, "HScore");
            // Only these two modes get "Lock" and "Sprite" children.
            if (n == "Dribbling" || n == "Practice") { Go("Lock", tile); Go("Sprite", tile); }
        }
        foreach (GameObject g in new[] { store.ballButtons, store.cramponButtons })
            C<UISlider>(g, g == store.ballButtons ? "Curve" : "Speed");

        ReplaysScript rs = Go("Replays").AddComponent<ReplaysScript>();
        rs.menuScript = ms;
        rs.listOffset = Go("listOffset", rs.gameObject);
        rs.listItem = Go("listItem", rs.listOffset);
        L(rs.listItem, "Text");
        rs.listItem.SetActive(false);
        Fill(rs);

        RankUp ru = Go("RankUp").AddComponent<RankUp>();
        ru.tadaSound = Clip("tadaSound");
        Fill(ru);
        PracticeGUI pg = Go("PracticeGUI").AddComponent<PracticeGUI>();
        pg.size = 3;
        pg.index = 2;
        pg.grey = new Color(0.5f, 0.5f, 0.5f, 1f);
        pg.yellow = Color.yellow;
        // Labels "0" to "5" (size + 3 of them) sit 100 units apart, at x = 0 to 500.
        for (int i = 0; i <= pg.size + 2; i++) L(pg.gameObject, "Container/" + i).transform.localPosition = new Vector3(i * 100, 0, 0);
        GameObject vp = Go("Viewport");
        C<Camera>(vp);
        Fill(vp.AddComponent<UIViewport>());
        GameObject sensor = Go("CamSensor");
        C<Camera>(sensor);
        sensor.AddComponent<CamSensor>();
    }

    // ---- the Game scene ----
    static void BuildGame()
    {
        Common();
        GameObject rig = At("CameraRig", 0f, 1f, -6f);
        GameObject cam = Go("Camera", rig);
        cam.tag = "MainCamera";
        C<Camera>(cam);
        C<Animation>(cam);
        cam.AddComponent<CamSensor>();
        GameObject goal = At("Goal", 0f, 1f, 10f);
        // Four colliders share the goal's position.
        foreach (string n in new[] { "GK", "reklam_collider", "file_collider", "direk_collider" }) C<BoxCollider>(At(n, 0f, 1f, 10f));

        TargetWave wave = Go("TargetWave").AddComponent<TargetWave>();
        GameScript gs = Go("GameScript").AddComponent<GameScript>();
        gs.googleAnalytics = analytics;
        // The Game scene gets its own match menu without a MenuScript. GameScript.CupControl reads
        // its isWinnerMe.
        gs.multiMenu = MultiMenu(null);
        Fill(gs);
        // Of the match board's labels, only "score" and "point" start visible.
        // GameScript.ShowTheLead and CupControl switch on the others.
        foreach (string n in new[] { "score", "lead", "point", "win", "lost" }) L(gs.multiBoard, n).gameObject.SetActive(n == "score" || n == "point");
        // GameScript.ServerMessage writes to this label.
        C<UILabel>(gs.introMessage);

        GameObject ball = At("Ball", 0f, 0.11f, 0f);
        C<Rigidbody>(ball);
        C<BoxCollider>(ball);
        Rend<Renderer>(ball);
        ball.AddComponent<BallRotate>();
        BallScript bs = ball.AddComponent<BallScript>();
        bs.gameScript = gs;
        bs.targetWave = wave;
        bs.fire = C<ParticleEmitter>(ball, "Fire");
        bs.sparks = C<ParticleEmitter>(ball, "Electric");
        bs.stars = C<ParticleEmitter>(ball, "Stars");
        // "Electric" and "Stars" are the same children as the emitters above, because P and C
        // reuse existing objects and components.
        bs.sparksAnimator = C<ParticleAnimator>(ball, "Electric");
        bs.starsAnimator = C<ParticleAnimator>(ball, "Stars");
        bs.trail = C<TimedTrailRenderer>(ball, "Trail0");
        bs.fire.emit = bs.sparks.emit = bs.stars.emit = bs.trail.emit = false; // BallScript switches them by the ball
        // Fill comes after the explicit effect fields, so they stay as wired.
        Fill(bs);
        GameObject shadow = Go("Shadow", ball);
        Rend<Renderer>(shadow);
        shadow.AddComponent<BallShadow>();
        // The rig carries BallFollow, which is given the ball and the goal.
        BallFollow follow = rig.AddComponent<BallFollow>();
        follow.ball = ball.transform;
        follow.target = goal.transform;

        GameObject wall = At("Wall", 0f, 0f, 9f);
        for (int i = 0; i < 4; i++)
        {
            // Four wall players at x = -0.9, -0.3, 0.3 and 0.9, numbered 0 to 3.
            GameObject wp = At("WP", i * 0.6f - 0.9f, 0f, 9f, wall);
            C<Animation>(wp);
            C<BoxCollider>(wp);
            WallPlayer w = wp.AddComponent<WallPlayer>();
            w.playerNo = i;
            w.skinRenderer = Rend<SkinnedMeshRenderer>(wp, 2);
            w.ballTransform = ball.transform;
            w.ballRigidBody = ball.GetComponent<Rigidbody>();
        }
        Go("Ads").AddComponent<AdsScript>().adsMaterial = new Material();
        Go("ButtonScript").AddComponent<GameButton>();
        // Without a menu or store, the Game scene still gets the purchase and ticket windows.
        Purchase(null, null);
        GameObject cups = Go("Cups");
        cups.AddComponent<rename>();
        // Three children named "cup", each tagged "Cups".
        for (int i = 0; i < 3; i++) Go("cup", cups).tag = "Cups";

        BonusGame bg = Go("BonusGame").AddComponent<BonusGame>();
        bg.gameScript = gs;
        bg.textures = new Texture[6];
        // Six textures, "bonus_color0" to "bonus_color5".
        for (int i = 0; i < 6; i++) bg.textures[i] = Tex("bonus_color" + i);
        bg.question = Tex("bonus_question");
        bg.coinTexture = Tex("bonus_coin");
        bg.ticketTexture = Tex("bonus_ticket");
        Fill(bg);
        Go("FireworksEffect", bg.gameObject).SetActive(false);
        for (int j = 1; j <= 12; j++)
        {
            // Twelve items in 4 columns and 3 rows. x = (j-1)%4 - 1.5 gives -1.5 to 1.5, and
            // integer division makes y = 2.5, 1.5 or 0.5. For j = 6: x = 1 - 1.5 = -0.5 and y =
            // 2.5 - 1 = 1.5.
            GameObject item = At("item-" + j, (j - 1) % 4 - 1.5f, 2.5f - (j - 1) / 4, 10f, bg.gameObject);
            Rend<Renderer>(item);
            C<BoxCollider>(item);
            item.AddComponent<BonusItem>();
            Rend<Renderer>(P(item, "item"));
            Rend<Renderer>(P(item, "item/icon"));
            C<TextMesh>(item, "item/text");
        }
        // bonusGUI was made by Fill(bg) above.
        GameObject gui = bg.bonusGUI;
        foreach (string s in new[] { "win/win-table/coin-icon", "win/win-table/ticket-icon", "win/gunes", "ticket-button/Label", "Buttons" }) P(gui, s);
        foreach (string s in new[] { "win/win-table/title", "win/win-table/Label", "ticket-button/ticket-button/Label", "ticket-button/coin-button/Label" }) L(gui, s);
        C<ParticleSystem>(gui, "win/coin_particle");
        // The bonus GUI starts hidden after its tree is built.
        gui.SetActive(false);
    }
}
