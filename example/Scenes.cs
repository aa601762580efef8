// The host's scenes: each builder creates the objects that the scene and prefab files would, with
// the names the scripts look up, and fills the public fields that the inspector would.
using System;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Builders run once per scene load and create every object anew; objects that several scripts
/// share, such as the top bar, an AudioSource or a skeleton, are made once and handed to each field
/// that needs them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The marker server stand-in's addresses.
    /// </summary>
    const string WebService = "http://localhost/ZIRA/markers.json";
    const string ServerFolderFsets = "http://localhost/ZIRA/fsets/";

    public static void Build(string scene)
    {
        // Names must match exactly; any other name prints a notice and creates nothing.
        Action build = scene switch
        {
            "MainMenu" => MainMenu,
            "GameRA" => GameRA,
            "MinigameWolf" => MinigameWolf,
            "MinigameZombief" => MinigameZombief,
            "MinigameRaybolt" => MinigameRaybolt,
            "Tests" => Tests,
            _ => () => Console.WriteLine("No scene " + scene)
        };
        build();
    }

    /// <summary>
    /// With no parent the object stays at the root; an object created inactive is skipped by the
    /// host's lookups for send and enter, but show still finds it.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Each component gets its own object of the given name, so the host reaches it by that name.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    static RectTransform Rect(string name, GameObject parent = null)
    {
        return (RectTransform)Obj(name, parent).transform;
    }

    /// <summary>
    /// A clip is only a name; the host's show prints it as an AudioSource's lastOneShot.
    /// </summary>
    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    /// <summary>
    /// One bar per scene, with its Siren and Fill as children; each minigame scene hands the same
    /// bar to all its controllers.
    /// </summary>
    static TopBarController TopBar()
    {
        var bar = Add<TopBarController>("TopBar");
        bar.animatorSiren = Add<Animator>("Siren", bar.gameObject);
        bar.imgFill = Add<Image>("Fill", bar.gameObject);
        return bar;
    }

    static void MainMenu()
    {
        var markers = Add<MarkersController>("MarkersController");
        markers.webService = WebService;
        markers.serverFolderFsets = ServerFolderFsets;
        // A child, so the debug field stays with the controller across scenes.
        markers.txtDebug = Add<InputField>("txtDebug", markers.gameObject);
        Add<MainMenuController>("MainMenuController");
        var ui = Add<MainUI>("MainUI");
        var loading = Add<PnlLoading>("PnlLoading");
        // The loading panel holds the MainUI object itself, not its component.
        loading.UI = ui.gameObject;
        loading.TxtLoading = Add<Text>("TxtLoading", loading.gameObject);
        var message = Add<PnlMessage>("PnlMessage");
        message.txtMessage = Add<Text>("txtMessage", message.gameObject);
    }

    static void GameRA()
    {
        var ar = Add<ARController>("ARController");
        GameObject root = Obj("SceneRoot");
        // The prefab carries the tracked object, the marker script and a child named Video, which
        // host paths such as "Marker_CARD_01/Video" reach.
        GameObject prefab = Obj("MarkerPrefab");
        prefab.AddComponent<ARTrackedObject>();
        prefab.AddComponent<MarkerController>();
        Add<VideoPlayer>("Video", prefab);
        Engine.Prefab(prefab);
        var events = Add<MarkerEvents>("MarkerEvents");
        Add<AudioSource>("MarkerSound", events.gameObject);
        GameObject ui = Obj("PnlUIGame");
        ui.AddComponent<UIGame>();
        var instructions = ui.AddComponent<PnlInstructionsEvents>();
        // Scanner lives under the game UI panel, so it follows that panel's active state.
        events.Scanner = Obj("Scanner", ui);
        // Both buttons start inactive.
        instructions.btnInstructions = Obj("btnInstructions", ui, false);
        instructions.btnSalir = Obj("btnSalir", ui, false);
        // The instructions panel is a root object, not under PnlUIGame; of its three pages only
        // Page1 starts active.
        GameObject panel = instructions.pnlInstructions = Obj("PnlInstructions");
        instructions.pnls = new[] { Obj("Page1", panel), Obj("Page2", panel, false), Obj("Page3", panel, false) };
        instructions.tgl0 = Add<Toggle>("Tgl1", panel);
        // Only Tgl1 is wired to a field; Tgl2 and Tgl3 exist as named children of the panel.
        Add<Toggle>("Tgl2", panel);
        Add<Toggle>("Tgl3", panel);
        var game = Add<GameController>("GameController");
        game.pnlInstrucciones = panel;
        game.pnlLoading = Obj("PnlLoading");
        game.pnlUIGame = ui;
        game.ArController = ar;
        game.SceneRoot = root;
        game.MarkerPrefab = prefab;
        game.videoDownloadManager = Add<VideoDownloadManager>("VideoDownloadManager");
        game.markerEvents = events;
    }

    static void MinigameWolf()
    {
        // The only Camera in any of these scenes, so Camera.main, which takes the first Camera
        // found, is null in the others.
        Add<Camera>("Main Camera");
        TopBarController bar = TopBar();
        // One skeleton, shared by the fleas and brush games.
        var wolf = Add<SkeletonAnimation>("Wolf");
        var sound = Add<AudioSource>("WolfSound");
        var fleas = Add<FleasMinigame>("FleasMinigame");
        fleas.TopBar = bar;
        fleas.Skeleton = wolf;
        fleas.panelScore = Obj("PanelScore");
        fleas.txtScore = Add<Text>("TxtScore", fleas.panelScore);
        fleas.panelHighScore = Obj("PanelHighScore");
        fleas.txtHighScore = Add<Text>("TxtHighScore", fleas.panelHighScore);
        fleas.FleaContainer = Obj("FleaContainer").transform;
        var fleaSound = Add<AudioSource>("FleaSound");
        // Nine fleas, Flea0 to Flea8, under FleaContainer, at x from 300 to 1500 in steps of 150
        // and y 200; all share the FleaSound source.
        fleas.Fleas = Enumerable.Range(0, 9).Select(i =>
        {
            var flea = Add<FleaController>("Flea" + i, fleas.FleaContainer.gameObject);
            flea.transform.position = new Vector3(300 + 150 * i, 200, 0);
            // Rises to 1 at half time and falls back to 0; evaluated straight between keys, so
            // time 0.25 gives 0.5.
            flea.jumpCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
            flea.audioSource = fleaSound;
            flea.sndJump = Clip("sndJump");
            // The "Splash" clip calls KillFlea at its end.
            flea.gameObject.AddComponent<Animator>().AddClip("Splash", 0.5f, null, "KillFlea");
            return flea;
        }).ToArray();
        var brush = Add<BrushMinigame>("BrushMinigame");
        brush.Skeleton = wolf;
        brush.TopBar = bar;
        brush.Brush = Rect("Brush");
        brush.BrushInitPosition = Rect("BrushStart");
        brush.BrushInitPosition.position = new Vector3(1500, 300, 0);
        brush.ParticleShining = Add<ParticleSystem>("Shine");
        brush.sprMugre = Add<SpriteRenderer>("Mugre");
        brush.MugreController = brush.sprMugre.gameObject.AddComponent<MugreController>();
        // Mugre1 to Mugre4, children of the Mugre sprite.
        brush.MugreController.Mugres = Enumerable.Range(1, 4).Select(i => Add<SpriteRenderer>("Mugre" + i, brush.sprMugre.gameObject)).ToArray();
        brush.audioSource = sound;
        brush.audioSourceCepillo = Add<AudioSource>("BrushSound");
        brush.sndAttack = Clip("sndAttack");
        brush.sndWin = Clip("sndWin");
        // This Collider2D is what the host's enter and exit pass to the Mouth's OnTriggerEnter2D
        // and OnTriggerExit2D.
        Add<BrushReciever>("Mouth").gameObject.AddComponent<Collider2D>();
        var controller = Add<WolfMinigameController>("WolfMinigameController");
        controller.TopBarController = bar;
        // Starts inactive.
        controller.Persiana = Obj("Persiana", null, false);
        controller.FleasMinigame = fleas;
        controller.BrushMinigame = brush;
        Add<WolfUIController>("WolfUI");
    }

    static void MinigameZombief()
    {
        TopBarController bar = TopBar();
        var zombie = Add<SkeletonAnimation>("Zombie");
        // The skeleton's skin is made from this name on first access, so it must be set before any
        // script reads the skeleton.
        zombie.initialSkinName = "ZB";
        var sound = Add<AudioSource>("ZombieSound");
        // The acid fill starts inactive, and with it its mask, image and bubbles children.
        var acidFill = Add<AcidFillController>("AcidFill", null, false);
        acidFill.imgMask = Add<Image>("AcidMask", acidFill.gameObject);
        acidFill.imgFill = Rect("AcidImage", acidFill.gameObject);
        acidFill.imgBurbujas = Rect("AcidBubbles", acidFill.gameObject);
        // The plate game sits on the Zombie object itself, so messages sent to Zombie reach it as
        // well as the skeleton.
        var plate = zombie.gameObject.AddComponent<EatingBrainsMinigame>();
        plate.TopBar = bar;
        plate.AcidFillController = acidFill;
        plate.txtBrains = Add<Text>("TxtBrains");
        var brains = Add<MinigameEatingBrainsController>("BrainsGame");
        brains.brainToDrag = Rect("Brain");
        brains.Skeleton = zombie;
        brains.TopBarController = bar;
        brains.ParticleBlurp = Add<ParticleSystem>("Blurp");
        // ZombieSound is shared by the brains game, the acid game and the controller.
        brains.audioSource = sound;
        brains.sndMunch = Clip("sndMunch");
        brains.sndBurp = Clip("sndBurp");
        brains.sndOpen = Clip("sndOpen");
        var acid = Add<MinigameAcidController>("AcidGame");
        acid.ImgWater = Add<Image>("Water");
        acid.ImgWaterBubbles = Add<Image>("WaterBubbles");
        acid.ParticleTransform = Add<ParticleSystem>("Smoke");
        acid.Skeleton = zombie;
        acid.audioSource = sound;
        acid.sndWater = Clip("sndWater");
        acid.sndWheel = Clip("sndWheel");
        acid.sndZombie = Clip("sndZombie");
        acid.sndSmoke = Clip("sndSmoke");
        // The "ActivateWater" clip raises WaterLevel from 0 to 1, then calls ActivateUltraZombieTransform.
        acid.AnimatorController = acid.gameObject.AddComponent<Animator>();
        // A 2 s clip is 60 host frames; WaterLevel gets elapsed time over length, so it is 0.5
        // after 30 frames and 1 when the clip ends.
        acid.AnimatorController.AddClip("ActivateWater", 2, level => acid.WaterLevel = level, "ActivateUltraZombieTransform");
        // As in the wolf scene, the Mouth's Collider2D is what enter and exit pass.
        Add<BrainReciever>("Mouth").gameObject.AddComponent<Collider2D>();
        var controller = Add<ZombieffGameController>("ZombieffGameController");
        controller.TopBarController = bar;
        controller.EatingBrainsMinigame = plate;
        controller.EatingBrainsMinigameController = brains;
        controller.AcidMinigameController = acid;
        controller.Skeleton = zombie;
        controller.Persiana = Obj("Persiana", null, false);
        controller.audioSource = sound;
        Add<ZombieffUIController>("ZombieffUI").AnimatorWheel = Add<Animator>("Wheel");
    }

    static void MinigameRaybolt()
    {
        TopBarController bar = TopBar();
        var franky = Add<FrankyGameController>("FrankyGameController");
        franky.Skeleton = new[] { Add<SkeletonAnimation>("Franky0"), Add<SkeletonAnimation>("Franky1") };
        // Both Franky skeletons start with skin "ZA".
        franky.Skeleton[0].initialSkinName = franky.Skeleton[1].initialSkinName = "ZA";
        franky.BorneDerecho = Add<Animator>("BorneDerecho");
        franky.BorneIzquierdo = Add<Animator>("BorneIzquierdo");
        franky.Persiana = Obj("Persiana", null, false);
        franky.TopBar = bar;
        franky.imgSpine = Add<RawImage>("ImgSpine");
        franky.animatorScanner = Add<Animator>("Scanner");
        franky.audioSource = Add<AudioSource>("FrankySound");
        franky.sndElectro = Clip("sndElectro");
        franky.sndAshes = Clip("sndAshes");
        franky.sndScanner = Clip("sndScanner");
        Add<FrankyUIController>("FrankyUI").AnimatorPalanca = Add<Animator>("Palanca");
    }

    static void Tests()
    {
        // Here txtDebug is a root object of its own, not the MarkersController child built in
        // MainMenu.
        Add<InputField>("txtDebug");
        Add<TestAppFirstInstallation>("TestAppFirstInstallation");
        Add<TestAddNewMarker>("TestAddNewMarker");
        Add<TestCheckInconsistentsFiles>("TestCheckInconsistentsFiles");
        Add<TestMarkerRemovedOnServer>("TestMarkerRemovedOnServer");
    }
}
