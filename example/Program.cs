// The host's part: what the Unity player does for the scripts. It starts the Menu scene, runs the
// frame loop on typed commands and prints the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game from text: each command goes through the buttons, board positions and keys a
/// player would use, then frames run until the game settles and a text picture of the screen is
/// returned.
/// </summary>
public class Host
{
    public Host(int seed)
    {
        // Seeding first means runs started with the same --seed draw the same sequence from
        // UnityEngine.Random.
        UnityEngine.Random.InitState(seed);
        Engine.Reset();
        // Scene builders are registered before the first LoadScene, so "Menu" here and later loads
        // by name can find them.
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Settle();
    }

    public static void Main(string[] args)
    {
        int seed = Environment.TickCount;
        // The last "--seed N" pair wins, and a "--seed" with nothing after it is ignored because
        // the loop stops one short of the end.
        for (int i = 0; i + 1 < args.Length; i++)
            if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
        var host = new Host(seed);
        Console.Write(host.Screen());
        string line;
        // Input ends on a quit request from the game, at end of input, or on a line reading
        // "quit"; that line is neither echoed nor run.
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine("> " + line);
            Console.Write(host.Do(line));
        }
        PlayerPrefs.Save(); // as the player does when the app quits
    }

    /// <summary> Runs one command, then frames until the game is still, and gives the screen. </summary>
    public string Do(string line)
    {
        // "click Play" splits into "click" and "Play"; only the first space splits, so an argument
        // keeps its inner spaces.
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "click":
                // Names are the GameObject names Scenes gives, such as "Play" or "4x4".
                var button = Buttons().FirstOrDefault(b => b.name == arg);
                // A failed lookup returns at once: no frames run and no screen is printed.
                if (button == null) return "no button " + arg + "\n";
                button.onClick.Invoke();
                break;
            case "tap":
                // A cell needs the board to exist and an id from 0 to map.Length - 1; at size 4
                // that is 0 to 15.
                if (!int.TryParse(arg, out int id) || !Map.inst || id < 0 || id >= Map.inst.map.Length) return "no cell " + arg + "\n";
                Tap(id);
                break;
            case "key":
                if (!Enum.TryParse(arg, out KeyCode key)) return "no key " + arg + "\n";
                Engine.PressKey(key);
                break;
            case "wait":
                if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds))
                    return "no time " + arg + "\n";
                // Game time, not frame count, bounds the loop: if each frame adds 1/60 s, "wait
                // 0.5" runs about 30 frames.
                for (float t = 0; t < seconds && !Engine.quitRequested; t += Time.deltaTime) Engine.Frame();
                break;
            case "background":
                // Both messages go to every object, focus loss before pause; no command here sends
                // the opposite messages.
                Engine.SendToAll("OnApplicationFocus", false);
                Engine.SendToAll("OnApplicationPause", true);
                break;
            default:
                return "commands: click NAME, tap N, key D, key G, wait SECONDS, background, quit\n";
        }
        Settle();
        return Screen();
    }

    /// <summary> A tap on the board. While a tip shows, the background takes it, or, while the finger
    /// shows, only the finger does, as the UI would. </summary>
    void Tap(int id)
    {
        // The tile's position is an offset from the canvas, so it is added to the canvas position
        // before being turned into a screen point.
        Vector3 point = Camera.main.WorldToScreenPoint(Map.inst.canvasTrans.position + (Vector3)Map.inst.GiveMePosOfTile(id));
        Tutorial tut = Tutorial.inst;
        if (tut && tut.bg.activeInHierarchy)
        {
            // Cells 0 and 1 sit side by side in the top row, so their distance is one cell width;
            // half of it is the finger's radius.
            float cellSize = Vector2.Distance(Map.inst.GiveMePosOfTile(0), Map.inst.GiveMePosOfTile(1));
            if (!tut.finger.activeSelf)
                tut.bg.GetComponent<Button>().onClick.Invoke();
            else if (Vector2.Distance(tut.finger.transform.position, point) < cellSize / 2)
                tut.finger.GetComponent<Button>().onClick.Invoke();
        }
        Engine.Click(point);
    }

    /// <summary> Frames until the game has been still a fifth of a second, at most 10 game seconds. </summary>
    void Settle()
    {
        int still = 0;
        // Twelve still frames in a row end the loop; one busy frame resets the count, so 11 still
        // then 1 busy starts over. 600 frames cap a game that never settles.
        for (int frame = 0; frame < 600 && still < 12 && !Engine.quitRequested; frame++)
        {
            Engine.Frame();
            still = Still() ? still + 1 : 0;
        }
    }

    /// <summary> Input free, or a tip or window waiting for a click. </summary>
    static bool Still()
    {
        if (SceneManager.GetActiveScene().name != "Gameplay") return true;
        // At the end the game is still only once the death window has woken and set Death.inst.
        if (GameController.gameState == GameController.GameState.End) return Death.inst != null;
        if (Tutorial.Showing() || GameController.pause) return true;
        // Otherwise the game must be playing, with board input unblocked and Tutorial.wait false.
        return GameController.gameState == GameController.GameState.Play && !InputHandler.block && !Tutorial.wait;
    }

    static IEnumerable<Button> Buttons()
    {
        // Background and Finger are left out because Tap drives them by position, so they are
        // neither listed nor clickable by name.
        return UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.name != "Background" && b.name != "Finger");
    }

    /// <summary> The texts shown on an object and its active children. </summary>
    static IEnumerable<string> Texts(Transform t)
    {
        // An inactive object hides its whole subtree; children are read depth first, after the
        // object's own text.
        if (!t.gameObject.activeSelf) yield break;
        var text = t.GetComponent<Text>();
        if (text && text.text != "") yield return text.text;
        for (int i = 0; i < t.childCount; i++)
            foreach (string shown in Texts(t.GetChild(i))) yield return shown;
    }

    public string Screen()
    {
        var s = new StringBuilder();
        string scene = SceneManager.GetActiveScene().name;
        s.AppendLine("=== " + scene + " ===");
        GameController gc = GameController.inst;
        string sound = Sounds.inst && Sounds.inst.GetVolume() > 0 ? "on" : "off";
        string music = Music.inst && Music.inst.GetVolume() > 0 ? "on" : "off";
        if (scene == "Menu")
        {
            // One best score is printed per GameMode value, for the current size, from
            // IO_Controller.
            s.AppendLine("size " + GameController.mapSize + "x" + GameController.mapSize + " | mode " + gc.gameMode + " | best: "
                + string.Join(", ", Enum.GetValues<GameController.GameMode>().Select(m => m + " " + IO_Controller.GiveHiSc(GameController.mapSize, m))));
            s.AppendLine("sound " + sound + " | music " + music + " | language " + (Languages.inst.GetCurLangId() == 0 ? "English" : "Russian"));
        }
        else if (UI_Controller.inst)
        {
            UI_Controller ui = UI_Controller.inst;
            // The counter follows the mode: in Timer, a bar three-quarters full with startTime 60
            // prints "time left 45.0s".
            string counter = gc.gameMode == GameController.GameMode.Normal ? "moves " + ui.movesText.text
                : gc.gameMode == GameController.GameMode.Timer ? "time left " + (ui.timerBar.fillAmount * gc.startTime).ToString("0.0") + "s"
                : "turns left " + ui.turnsLeftText.text;
            s.AppendLine("gold " + ui.goldText.text + " | " + ui.multiplierText.text + " | " + ui.turnsToBossText.text + " | " + counter);
            Board(s);
            if (ui.pauseWindow.activeSelf) s.AppendLine("pause window | sound " + sound + " | music " + music);
            if (ui.deathWindow.activeSelf) s.AppendLine("death window: gold " + Death.inst.goldText.text + " | kills " + Death.inst.killsText.text
                + (Death.inst.timeRow.activeSelf ? " | time " + Death.inst.timeText.text : " | turns " + Death.inst.turnsText.text)
                + (Death.inst.crown.activeSelf ? " | crown" : ""));
            if (ui.newHighscore.gameObject.activeSelf) s.AppendLine("new best: " + ui.newHighscore.amount.text);
            Tutorial tut = Tutorial.inst;
            if (tut.bg.activeSelf)
            {
                if (tut.text.gameObject.activeInHierarchy) s.AppendLine("tip: " + tut.text.text);
                if (tut.finger.activeSelf) s.AppendLine("finger over cell " + CellAt(tut.finger.transform.position) + " (tap it)");
                else s.AppendLine("(tap anywhere to close the tip)");
            }
        }
        // A button with an Animator shows its "Active" bool, so toggles such as Sound print on or
        // off.
        s.AppendLine("buttons: " + string.Join(", ", Buttons().Select(b =>
            b.name + (b.GetComponent<Animator>() ? (b.GetComponent<Animator>().GetBool("Active") ? " (on)" : " (off)") : ""))));
        if (Engine.playedClips.Count > 0)
            s.AppendLine("sounds: " + string.Join(", ", Engine.playedClips.GroupBy(c => c).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key)));
        // Clearing here makes each screen list only the sounds played since the previous one.
        Engine.playedClips.Clear();
        return s.ToString();
    }

    static void Board(StringBuilder s)
    {
        Tile[] map = Map.inst ? Map.inst.map : null;
        if (map == null) return;
        int dim = Map.inst.dim;
        for (int row = 0; row < dim; row++)
        {
            var cells = new List<string>();
            for (int col = 0; col < dim; col++)
            {
                // Cells are row-major: at size 4, row 2 column 1 is cell 9.
                int id = row * dim + col;
                Tile tile = map[id];
                // A Gold tile with text "3" in cell 9 prints "[ 9 Gold 3]"; an empty slot prints
                // "[ 9 -]".
                cells.Add(("[" + id.ToString().PadLeft(2) + " " + (tile ? tile.GetType().Name + " " + string.Join(" ", Texts(tile.transform)) : "-")).TrimEnd() + "]");
            }
            s.AppendLine(string.Join(" ", cells.Select(c => c.PadRight(20))).TrimEnd());
        }
    }

    static int CellAt(Vector3 position)
    {
        int best = 0;
        // The nearest cell centre wins; on a tie the lower id stays, since only a strictly smaller
        // distance replaces it.
        for (int id = 1; id < Map.inst.map.Length; id++)
            if (Vector2.Distance(Map.inst.GiveMePosOfTile(id), position) < Vector2.Distance(Map.inst.GiveMePosOfTile(best), position)) best = id;
        return best;
    }
}
