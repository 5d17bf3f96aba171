// The start: does Unity's part. It builds the scene in code, as loading it would, then reads one
// line at a time: a button's handler, "drag A B" for the mouse, or "wait S"; after each it runs one
// second of frames and prints the screen.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static GameObject root;

    static void Main()
    {
        BuildScene();
        Run(1);
        Print(root.transform, "");
        string line;
        while (!Application.quit && (line = Console.ReadLine()) != null)
        {
            if (!Do(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
            {
                Console.WriteLine("未知命令：" + line);
                continue;
            }
            Run(1);
            Print(root.transform, "");
        }
    }

    /// <summary>
    /// Builds the scene, wires every public field as the editor would, then activates the root, so
    /// OnEnable runs now and Start on the first frame. Any earlier scene is unloaded.
    /// </summary>
    public static GameObject BuildScene()
    {
        Player.Unload();
        root = new GameObject("Canvas");
        root.SetActive(false);
        MainUI mainUI = root.AddComponent<MainUI>();
        mainUI.userProPanel = Add(root, "userProPanel", "请阅读并同意《用户协议》和《隐私政策》");
        Add(mainUI.userProPanel, "tipsText", "同意用户协议后才能使用").SetActive(false);
        mainUI.mainUI = Add(root, "mainUI", "图片拼图：开始 / 记录");
        mainUI.random = Add(root, "random", null);
        mainUI.record = Add(root, "record", null);
        mainUI.game = Add(root, "game", null);

        RandomPanel randomPanel = mainUI.random.AddComponent<RandomPanel>();
        randomPanel.arrow = Image(mainUI.random, "arrow").transform;
        randomPanel.text = new Text[8];
        for (int i = 0; i < 8; i++)
        {
            randomPanel.text[i] = Label(mainUI.random, "text" + i);
        }
        randomPanel.timesTips = Add(mainUI.random, "timesTips", "今天的次数已用完，明天再来吧");
        randomPanel.videoIcon = Image(mainUI.random, "videoIcon").gameObject;
        randomPanel.removeAds = Add(mainUI.random, "removeAds", "去广告");

        RecordPanel recordPanel = mainUI.record.AddComponent<RecordPanel>();
        recordPanel.noText = Add(mainUI.record, "noText", "暂无记录");
        recordPanel.item = Add(Add(mainUI.record, "list", null), "item", null);
        RecordItem recordItem = recordPanel.item.AddComponent<RecordItem>();
        recordItem.icon = Image(recordPanel.item, "icon");
        recordItem.text = Label(recordPanel.item, "text");

        Game game = mainUI.game.AddComponent<Game>();
        game.nameTxt = Label(mainUI.game, "nameTxt");
        game.descTxt = Label(mainUI.game, "descTxt");
        game.icon = Image(mainUI.game, "icon");
        game.restartBtn = Add(mainUI.game, "restartBtn", "重新开始");
        game.currTimeTxt = Label(mainUI.game, "currTimeTxt");
        game.minTimeTxt = Label(mainUI.game, "minTimeTxt");
        game.result = Add(mainUI.game, "result", "拼图完成");
        game.resultTxt = Label(game.result, "resultTxt");
        GameObject grid = Add(mainUI.game, "grid", null);
        game.gridList = new RawImage[9];
        for (int i = 0; i < 9; i++)
        {
            game.gridList[i] = Image(grid, "grid" + i);
            game.gridList[i].transform.localPosition = Slot(i);
            game.gridList[i].rectTransform.sizeDelta = new Vector2(100, 100);
        }
        game.selectIcon = new[] { Image(grid, "selectIcon0").gameObject, Image(grid, "selectIcon1").gameObject };

        mainUI.random.SetActive(false);
        mainUI.record.SetActive(false);
        mainUI.game.SetActive(false);
        root.SetActive(true);
        return root;
    }

    // Slot i sits at column i%3 and row i/3, rows counted upward from the bottom one.
    static Vector3 Slot(int i)
    {
        return new Vector3((i % 3 - 1) * 100, (i / 3 - 1) * 100, 0);
    }

    static GameObject Add(GameObject parent, string name, string text)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent.transform;
        if (text != null)
        {
            gameObject.AddComponent<Text>().text = text;
        }
        return gameObject;
    }

    static Text Label(GameObject parent, string name)
    {
        return Add(parent, name, "").GetComponent<Text>();
    }

    static RawImage Image(GameObject parent, string name)
    {
        return Add(parent, name, null).AddComponent<RawImage>();
    }

    /// <summary>
    /// Presses on slot a in one frame and releases on slot b in the next.
    /// </summary>
    public static void Drag(int a, int b)
    {
        Input.mousePosition = Slot(a);
        Input.buttonDown = true;
        Player.Frame(1 / 30f);
        Input.mousePosition = Slot(b);
        Input.buttonUp = true;
        Player.Frame(1 / 30f);
    }

    /// <summary>
    /// Runs the given seconds of frames of 1/30 s.
    /// </summary>
    public static void Run(float seconds)
    {
        for (int i = 0; i < seconds * 30; i++)
        {
            Player.Frame(1 / 30f);
        }
    }

    // Carries out one line; false when the line is unknown.
    static bool Do(string[] words)
    {
        MainUI mainUI = root.GetComponent<MainUI>();
        if (words.Length == 3 && words[0] == "drag" && int.TryParse(words[1], out int a) && int.TryParse(words[2], out int b))
        {
            Drag(a, b);
            return true;
        }
        if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], out float seconds))
        {
            Run(seconds);
            return true;
        }
        if (words.Length == 2 && words[0] == "clickFuncHandler" && int.TryParse(words[1], out int n))
        {
            Transform list = mainUI.record.transform.Find("list");
            if (n < 0 || n >= list.children.Count)
            {
                return false;
            }
            list.children[n].GetComponent<RecordItem>().clickFuncHandler();
            return true;
        }
        foreach (Component component in new Component[] { mainUI, mainUI.random.GetComponent<RandomPanel>(), mainUI.game.GetComponent<Game>() })
        {
            MethodInfo handler = words.Length == 1 ? component.GetType().GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, Type.EmptyTypes) : null;
            if (handler != null)
            {
                handler.Invoke(component, null);
                return true;
            }
        }
        return false;
    }

    // Prints each object active in the hierarchy that shows something, indented by its depth.
    static void Print(Transform transform, string indent)
    {
        if (!transform.gameObject.activeSelf)
        {
            return;
        }
        Text text = transform.GetComponent<Text>();
        RawImage image = transform.GetComponent<RawImage>();
        if (text != null)
        {
            Console.WriteLine(indent + transform.gameObject.name + "：" + text.text);
        }
        else if (image != null)
        {
            string angle = transform.localEulerAngles.z != 0 ? " 角度 " + transform.localEulerAngles.z : "";
            Console.WriteLine(indent + transform.gameObject.name + "：[" + image.texture?.name + "] uv " + image.uvRect + " 位置 " + transform.localPosition + angle);
        }
        foreach (Transform child in transform.children)
        {
            Print(child, indent + "  ");
        }
    }
}
