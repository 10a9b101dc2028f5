// The start: does the engine's part. It builds StartScene and GameScene in code, loads StartScene,
// then takes one typed command a line (a button's name, or trace R,C R,C ...) and prints the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Console.WriteLine(Start());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Command(line));
        }
    }

    /// <summary>
    /// Starts the game afresh: no object is left of an earlier start, and StartScene is loaded.
    /// </summary>
    public static string Start()
    {
        foreach (GameObject go in GameObject.live.ToArray())
        {
            UnityEngine.Object.Destroy(go);
        }
        Screen.width = 750;
        Screen.height = 1334;
        SceneManager.builders["StartScene"] = BuildStartScene;
        SceneManager.builders["GameScene"] = BuildGameScene;
        SceneManager.LoadScene("StartScene");
        Frames(60);
        return Show();
    }

    /// <summary>
    /// Presses a button by its method's name, or traces cells, then runs one second of frames.
    /// </summary>
    public static string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length > 0 && words[0] == "trace" && Grid().Count == 16)
        {
            Trace(words.Skip(1));
        }
        else
        {
            Action button = Buttons().FirstOrDefault(b => words.Length > 0 && b.Method.Name == words[0]);
            if (button == null)
            {
                return "buttons: " + string.Join(" ", Buttons().Select(b => b.Method.Name)) + ", or trace R,C R,C ...";
            }
            button();
        }
        Frames(60);
        return Show();
    }

    /// <summary>
    /// The public methods of the scene's scripts, as its buttons call them; kept objects are in no scene.
    /// </summary>
    private static IEnumerable<Action> Buttons()
    {
        return UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.gameObject.kept)
            .SelectMany(b => b.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .Where(m => m.ReturnType == typeof(void) && m.GetParameters().Length == 0 && !m.IsSpecialName)
                .Select(m => (Action)Delegate.CreateDelegate(typeof(Action), b, m)));
    }

    /// <summary>
    /// Mouse down on the first cell, dragged over the others for two frames each, then released.
    /// </summary>
    private static void Trace(IEnumerable<string> cells)
    {
        List<SpriteRenderer> grid = Grid();
        foreach (int[] cell in cells.Select(c => c.Split(',').Select(int.Parse).ToArray()))
        {
            Input.mousePosition = Camera.main.WorldToScreenPoint(grid[(cell[0] - 1) * 4 + cell[1] - 1].transform.position);
            Input.mouseButton = true;
            Frames(2);
        }
        Input.mouseButton = false;
    }

    /// <summary>
    /// The letters as they stand on the screen: top row first, each row from the left.
    /// </summary>
    private static List<SpriteRenderer> Grid()
    {
        return UnityEngine.Object.FindObjectsOfType<SpriteRenderer>()
            .OrderByDescending(s => s.transform.position.y).ThenBy(s => s.transform.position.x).ToList();
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// The screen: the scene's name, each shown text with its object's name, then the grid.
    /// </summary>
    private static string Show()
    {
        StringBuilder screen = new StringBuilder("[" + SceneManager.GetActiveScene().name + "]\n");
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            screen.AppendLine(text.gameObject.name + ": " + text.text);
        }
        List<SpriteRenderer> grid = Grid();
        for (int i = 0; i < grid.Count; i++)
        {
            screen.Append(grid[i].gameObject.GetComponentInChildren<TextMeshPro>().text + (i % 4 == 3 ? "\n" : " "));
        }
        return screen.ToString();
    }

    private static void BuildStartScene()
    {
        new GameObject("StartController").AddComponent<StartController>();
        new GameObject("Ads").AddComponent<Ads>();
        new GameObject("RewardAds").AddComponent<RewardAds>();
        GameObject audio = new GameObject("AudioPlay");
        audio.AddComponent<AudioSource>();
        AudioPlay audioPlay = audio.AddComponent<AudioPlay>();
        audioPlay.clickClip = new AudioClip { name = "click" };
        audioPlay.touchClip = new AudioClip { name = "touch" };
    }

    private static void BuildGameScene()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        GameObject controller = new GameObject("GameController");
        controller.AddComponent<LineRenderer>();
        GameController game = controller.AddComponent<GameController>();
        game.textGameLevel = AddText("textGameLevel");
        game.textFill = AddText("textFill");
        game.textModel = AddText("textModel");
        game.textSearch = AddText("textSearch");
        game.textAnswerAvail = AddText("textAnswerAvail");
        game.imgFill = new GameObject("imgFill").AddComponent<Image>();
        game.canvasGuide = new GameObject("canvasGuide");
        game.canvasGuide.SetActive(false);
        AddText("textGuide", game.canvasGuide).text = "TRACE THE OPPOSITE WORD OVER THE LETTERS";
        game.canvasGS = new GameObject("canvasGS");
        game.canvasGS.SetActive(false);
        game.textWords = AddText("textWords", game.canvasGS);
        game.textLevel = AddText("textLevel", game.canvasGS);
        game.letterPrefab = Prefab("letter");
        game.letterFocusPrefab = Prefab("letterFocus");
        game.texAsset = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "levels.txt")));
    }

    private static Text AddText(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        return go.AddComponent<Text>();
    }

    /// <summary>
    /// A prefab is an asset, not an object of the scene: a blank 128x128 sprite with a TextMeshPro child.
    /// </summary>
    private static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        prefab.AddComponent<SpriteRenderer>().sprite = new Sprite(new Rect(0, 0, 128, 128));
        GameObject label = new GameObject("label");
        label.transform.parent = prefab.transform;
        label.AddComponent<TextMeshPro>();
        GameObject.live.Remove(prefab);
        GameObject.live.Remove(label);
        return prefab;
    }
}
