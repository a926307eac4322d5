// The host's part: the scenes "Menu" and "Gameplay" and their prefabs, as the Unity editor holds
// them, with blank placeholders for art and named blank clips.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds both scenes in code: shared service objects and a canvas, the menu buttons, then the
/// board with its card prefabs, bars, windows and tutorial overlay, wiring each button's listener
/// to the game call it makes.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // These names must match those passed to SceneManager.LoadScene by Host and by the Menu
        // buttons.
        Engine.RegisterScene("Menu", Menu);
        Engine.RegisterScene("Gameplay", Gameplay);
    }

    /// <summary> An object with a RectTransform at pos under parent, with these components. </summary>
    static GameObject Make(string name, Transform parent, Vector2 pos, params Type[] components)
    {
        var go = new GameObject(name);
        // The RectTransform comes first so SetParent keeps local layout (worldPositionStays
        // false); a null parent leaves the object at the root.
        go.AddComponent<RectTransform>().SetParent(parent, false);
        ((RectTransform)go.transform).anchoredPosition = pos;
        foreach (var type in components) go.AddComponent(type);
        return go;
    }

    static T Add<T>(string name, Transform parent, Vector2 pos = default, params Type[] more) where T : Component
    {
        // T is added last, after the listed extras, and is what gets returned.
        return Make(name, parent, pos, more).AddComponent<T>();
    }

    static Button Button(string name, Transform parent, UnityAction onClick, params Type[] more)
    {
        // The Image goes on before the Button; extra components follow once the Button and its
        // listener exist.
        var button = Add<Button>(name, parent, default, typeof(Image));
        button.onClick.AddListener(onClick);
        foreach (var type in more) button.gameObject.AddComponent(type);
        return button;
    }

    /// <summary>
    /// Returns the same object so it can be switched off inside an assignment.
    /// </summary>
    static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }

    /// <summary> What both scenes hold; returns the Canvas. </summary>
    static Transform Common()
    {
        var gc = Add<GameController>("GameController", null);
        // startTime also scales the timer bar in Host.Screen: 60 seconds when the bar is full.
        gc.startTurns = 30;
        gc.startTime = 60;
        Add<Languages>("Languages", null);
        var sounds = Add<Sounds>("Sounds", null);
        // Every public field of type AudioClip gets a blank clip named after the field, so the
        // host's sound list prints field names.
        foreach (var f in typeof(Sounds).GetFields())
            if (f.FieldType == typeof(AudioClip)) f.SetValue(sounds, Clip(f.Name));
        // hits is an array, which the field loop skips, so it is filled by hand.
        sounds.hits = new[] { Clip("hit1"), Clip("hit2"), Clip("hit3") };
        Add<Music>("Music", null, default, typeof(AudioSource)).GetComponent<AudioSource>().clip = Clip("music");
        Add<TorchSoundSource>("TorchSoundSource", null, default, typeof(AudioSource)).GetComponent<AudioSource>().clip = Clip("torch");
        Add<Camera>("Main Camera", null);
        var canvas = Add<Canvas>("Canvas", null);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        return canvas.transform;
    }

    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    static void SoundButtons(Transform parent)
    {
        // state is declared before the call so the lambda can read the SoundButton assigned once
        // Button returns; clicks come later, when it is set.
        SoundButton state = null;
        state = Button("Sound", parent, () => { Sounds.inst.SwitchVolume(); TorchSoundSource.CheckVolume(); state.UpdateState(); },
            typeof(ClickSound), typeof(Animator), typeof(SoundButton)).GetComponent<SoundButton>();
        Button("Music", parent, () => Music.inst.SwitchVolume(), typeof(ClickSound));
    }

    static void Menu()
    {
        // mapSize is static and outlives scene loads, so the default applies only while it is
        // still 0, and returning to the menu keeps the chosen size.
        if (GameController.mapSize == 0) GameController.mapSize = 4; // the 4x4 toggle starts on
        var canvas = Common();
        for (int size = 3; size <= 5; size++)
        {
            // A copy per pass: otherwise every lambda would capture the one loop variable and,
            // clicked later, choose size 6.
            int s = size;
            Button(s + "x" + s, canvas, () => GameController.inst.ChooseSize(s), typeof(ClickSound));
        }
        // The foreach variable is fresh each pass, so each mode button keeps its own mode.
        foreach (GameController.GameMode mode in Enum.GetValues(typeof(GameController.GameMode)))
            Button(mode.ToString(), canvas, () => GameController.inst.SetGameMode(mode), typeof(ClickSound));
        Button("Play", canvas, () => { Sounds.inst.PlayNewGame(); GameController.inst.StartNewGame(); }, typeof(NextScreenSound));
        SoundButtons(canvas);
        var window = Add<LanguagesWindow>("LanguagesWindow", canvas);
        // Ids 0 and 1 line up with the language columns in BMLanguagePack and with the check in
        // Host.Screen.
        window.langButtons = new[] { LangButton("English", 0, window), LangButton("Russian", 1, window) };
        Button("Quit", canvas, () => GameController.inst.Quit(), typeof(ClickSound));
        Add<Spider>("Spider", canvas, default, typeof(Animator));
    }

    static LangButton LangButton(string name, int id, LanguagesWindow window)
    {
        LangButton lang = null;
        // Same late-bound capture as in SoundButtons: lang is set before any click can reach
        // SetLang.
        lang = Button(name, window.transform, () => lang.SetLang(), typeof(ClickSound), typeof(Animator), typeof(LangButton)).GetComponent<LangButton>();
        lang.langWin = window;
        lang.langId = id;
        return lang;
    }

    static void Gameplay()
    {
        var canvas = Common();
        var map = Add<Map>("Map", canvas);
        map.canvasTrans = canvas;
        // The two corners are 640 apart on each axis, a square area; at size 4 that is 160 per
        // cell.
        map.topLeftTrans = (RectTransform)Make("TopLeft", canvas, new Vector2(40, 1000)).transform;
        map.bottomRightTrans = (RectTransform)Make("BottomRight", canvas, new Vector2(680, 360)).transform;
        // mainBalCurve rises linearly from 50 to 100 and nrOfEnemiesCurve from 30 to 50 over 0 to
        // 100; localBalCurve dips from 1 to 0.6 at 0.5 and back.
        map.mainBalCurve = new AnimationCurve(new Keyframe(0, 50), new Keyframe(100, 100));
        map.localBalCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 0.6f), new Keyframe(1, 1));
        map.nrOfEnemiesCurve = new AnimationCurve(new Keyframe(0, 30), new Keyframe(100, 50));
        // Hourglasses have nonzero odds only in the timer weights and shoes only in the turns
        // weights, each 0.1; with item 0.45, enemy 0.4 and block 0.05, normal sums to 0.9 and the
        // other two to 1.0.
        map.prob = new Probability { normal = Odds(0, 0), timer = Odds(0.1f, 0), turns = Odds(0, 0.1f) };
        map.heroPrefab = Hero();
        Pool pool = map.pool;
        pool.meEnemyPrefab = CardPrefab<MeleeEnemy>("MeleeEnemy", "Health");
        var enemy = pool.meEnemyPrefab.GetComponent<MeleeEnemy>();
        // Looks go under the card root in argument order, so index 0 is Skeleton.
        enemy.levels = Looks(enemy.transform, "Skeleton", "Ghost", "Mummy");
        // Find looks for the "Card" and "Health" children that CardPrefab made, so those names
        // must match.
        enemy.bgCanvas = enemy.transform.Find("Card").gameObject.AddComponent<Canvas>();
        enemy.canvases = new[] { enemy.transform.Find("Health").gameObject.AddComponent<Canvas>() };
        pool.meBossPrefab = CardPrefab<MeleeBoss>("MeleeBoss", "Health");
        pool.trapPrefab = CardPrefab<Trap>("Trap", "Health");
        var ball = Make("Ball", pool.trapPrefab.transform, default).transform;
        Make("Inactive", ball, default);
        Make("Active", ball, default);
        pool.blockPrefab = CardPrefab<Blockade>("Blockade", "Turns to opening");
        pool.blockPrefab.AddComponent<Animator>();
        pool.potionPrefab = CardPrefab<Potion>("Potion", "Level");
        var potion = pool.potionPrefab.GetComponent<Potion>();
        potion.levels = Looks(potion.transform, "Small", "Medium", "Big");
        pool.shieldPrefab = CardPrefab<Shield>("Shield", "Level");
        var shield = pool.shieldPrefab.GetComponent<Shield>();
        shield.levels = Looks(shield.transform, "Round", "Rectangle", "Magic");
        pool.goldPrefab = CardPrefab<Gold>("Gold", "Level");
        var gold = pool.goldPrefab.GetComponent<Gold>();
        gold.levels = Looks(gold.transform, "OneCoin", "TwoCoins", "ThreeCoins", "Moneybag");
        pool.barrelPrefab = CardPrefab<Barrel>("Barrel", "Level");
        pool.hourglassPrefab = CardPrefab<Hourglass>("Hourglass", "Level");
        pool.shoePrefab = CardPrefab<Shoe>("Shoe", "Level");
        // Effect objects are built at the root, with a null parent, before being turned into
        // prefabs.
        pool.barrelExplPrefab = Engine.Prefab(Make("BarrelExplosion", null, default, typeof(BarrelExplosion)));
        pool.reversePrefab = Engine.Prefab(Make("Reverse", null, default, typeof(Canvas), typeof(Reverse)));
        pool.edgePrefab = Engine.Prefab(Make("Edge", null, default, typeof(Canvas), typeof(Edge)));
        pool.puffPrefab = Engine.Prefab(Make("Puff", null, default, typeof(Puff)));
        var popup = Make("PopupPoints", null, default);
        Make("Text", popup.transform, default, typeof(Text));
        var points = popup.AddComponent<PopupPoints>();
        // curve and scaleCurve hold the same AnimationCurve object, a straight rise from 0 to 1.
        points.curve = points.scaleCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        pool.popupPointsPrefab = Engine.Prefab(popup);

        var top = Add<TopBar>("TopBar", canvas, new Vector2(0, 1200));
        var ui = Add<UI_Controller>("UI_Controller", canvas);
        ui.goldText = Add<Text>("Gold", top.transform, new Vector2(660, 20));
        ui.multiplierText = Add<Text>("Multiplier", top.transform, new Vector2(560, 20));
        ui.turnsToBossText = Add<Text>("TurnsToBoss", top.transform, new Vector2(360, -60));
        var moves = Make("MovesMother", top.transform, new Vector2(120, 20));
        ui.movesText = Add<Text>("Moves", moves.transform);
        var timer = Make("TimerMother", top.transform, new Vector2(120, 20));
        ui.timerBar = Add<Image>("Bar", timer.transform);
        var turns = Make("TurnsMother", top.transform, new Vector2(120, 20));
        ui.turnsLeftText = Add<Text>("TurnsLeft", turns.transform);
        // All three counter holders share one position in the top bar.
        ui.rightMothers = new[] { moves, timer, turns };
        top.FlPoTarget = Make("FlPoTarget", top.transform, new Vector2(60, 20)).transform;
        top.FlPoTargetLeftAmount = moves.transform;
        top.FlPoTargetRight = ui.goldText.transform;
        ButtonsController buttons = null;
        // Same capture pattern: buttons is assigned before any click reaches Pause.
        buttons = Button("Pause", canvas, () => buttons.Pause(), typeof(ButtonsController)).GetComponent<ButtonsController>();

        // Host.Screen reports this window only while it is active.
        ui.pauseWindow = Inactive(Make("PauseWindow", canvas, new Vector2(360, 640)));
        Button("Resume", ui.pauseWindow.transform, () => GameController.inst.HidePause(), typeof(ClickSound));
        WindowButtons(ui.pauseWindow.transform);
        SoundButtons(ui.pauseWindow.transform);
        var death = Add<Death>("DeathWindow", canvas, new Vector2(360, 640));
        ui.deathWindow = Inactive(death.gameObject);
        death.goldText = Add<Text>("Gold", death.transform);
        death.killsText = Add<Text>("Kills", death.transform);
        death.crown = Make("Crown", death.transform, default, typeof(Image));
        death.timeRow = Make("TimeRow", death.transform, default);
        death.timeText = Add<Text>("Time", death.timeRow.transform);
        death.turnsRow = Make("TurnsRow", death.transform, default);
        death.turnsText = Add<Text>("Turns", death.turnsRow.transform);
        // The pause and death windows get the same Again, Menu and Quit buttons, so those names
        // occur twice in the scene.
        WindowButtons(death.transform);
        ui.newHighscore = Add<NewHighscore>("NewHighscore", canvas, new Vector2(360, 900));
        ui.newHighscore.amount = Add<Text>("Amount", ui.newHighscore.transform);
        Button("Close", ui.newHighscore.transform, () => ui.newHighscore.Hide(), typeof(ClickSound));
        // Switched off only after its Amount text and Close button are attached.
        Inactive(ui.newHighscore.gameObject);

        var tutorial = Add<Tutorial>("Tutorial", canvas);
        // Background is a button directly under the canvas: its click ends the current tip, and
        // Host.Tap clicks it when no finger shows.
        tutorial.bg = Button("Background", canvas, () => Tutorial.inst.EndTutorial()).gameObject;
        var panel = Add<TutorialPanel>("Panel", tutorial.bg.transform, default, typeof(Image));
        ((RectTransform)panel.transform).sizeDelta = new Vector2(600, 200);
        panel.pointer = (RectTransform)Make("Pointer", panel.transform, default, typeof(Image)).transform;
        tutorial.panel = panel.transform;
        var scroll = Make("ScrollText", panel.transform, default, typeof(GalleNo.ScrollText));
        ((RectTransform)scroll.transform).sizeDelta = new Vector2(560, 160);
        tutorial.text = Add<Text>("Text", scroll.transform);
        tutorial.text.fontSize = 30;
        // Overflow lets long tips run past the text's height instead of being cut.
        tutorial.text.verticalOverflow = VerticalWrapMode.Overflow;
        // Finger is a child of Background, so hiding Background hides it too; its click ends the
        // tip before CheckPosBelowFinger runs.
        tutorial.finger = Button("Finger", tutorial.bg.transform, () => { Tutorial.inst.EndTutorial(); Tutorial.inst.CheckPosBelowFinger(); }).gameObject;
        Button("Skip", tutorial.bg.transform, () => Tutorial.inst.Skip(), typeof(ClickSound));
    }

    static void WindowButtons(Transform window)
    {
        Button("Again", window, () => GameController.inst.StartNewGame(), typeof(NextScreenSound));
        Button("Menu", window, () => UnityEngine.SceneManagement.SceneManager.LoadScene("Menu"), typeof(NextScreenSound));
        Button("Quit", window, () => GameController.inst.Quit(), typeof(ClickSound));
    }

    /// <summary>
    /// Item weights sum to 1.0 (0.3 + 0.25 + 0.3 + 0.15), as do melee enemy weights (0.8 + 0.2).
    /// </summary>
    static Probability.Probabilities Odds(float hourglass, float shoe)
    {
        return new Probability.Probabilities
        {
            item = 0.45f, enemy = 0.4f, block = 0.05f, hourglass = hourglass, shoe = shoe,
            itemsProbs = new Probability.ItemsProbs { potion = 0.3f, shield = 0.25f, gold = 0.3f, barrel = 0.15f },
            meEnemyProbs = new Probability.MeleeEnemiesProbs { normal = 0.8f, trap = 0.2f }
        };
    }

    /// <summary> A card prefab: the script, a "Card" image and the named texts. </summary>
    static GameObject CardPrefab<T>(string name, params string[] texts) where T : Tile
    {
        var go = Make(name, null, default);
        Make("Card", go.transform, default, typeof(Image));
        // Each named text becomes a Text child, such as Blockade's "Turns to opening", whose
        // content Host.Board prints.
        foreach (string text in texts) Make(text, go.transform, default, typeof(Text));
        // The script goes on last, after its Card and text children exist.
        go.AddComponent<T>();
        return Engine.Prefab(go);
    }

    static GameObject[] Looks(Transform parent, params string[] names)
    {
        // Images are made in argument order, so index i of the result holds the i-th name.
        return Array.ConvertAll(names, n => Make(n, parent, default, typeof(Image)));
    }

    static GameObject Hero()
    {
        var go = Make("Hero", null, default, typeof(Animator), typeof(Canvas));
        Make("Card", go.transform, default, typeof(Image));
        var health = Make("Health", go.transform, default, typeof(Text), typeof(Animator), typeof(Canvas));
        var shield = Make("Shield", go.transform, default, typeof(Image), typeof(Canvas));
        Make("Level", shield.transform, default, typeof(Text));
        var anim = Make("hero anim", go.transform, default, typeof(Animator), typeof(Canvas));
        Looks(Make("Shields", anim.transform, default).transform, "Round", "Rectangle", "Magic");
        Make("glow", go.transform, default, typeof(Animator));
        var hero = go.AddComponent<Hero>();
        // maxHealthPoints and curHP both start at 10 through a chained assignment.
        hero.maxHealthPoints = hero.curHP = 10;
        hero.healthCanvas = health.GetComponent<Canvas>();
        hero.shieldCanvas = shield.GetComponent<Canvas>();
        hero.heroAnimCanvas = anim.GetComponent<Canvas>();
        hero.endParti = Engine.Prefab(Make("EndParticles", null, default));
        return Engine.Prefab(go);
    }
}
