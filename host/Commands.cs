// The host's typed commands: what a player's taps, toggles, swipes and waiting do, and `show`,
// which prints the active objects with their texts and pictures.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>Runs one command line; false when it ends the session.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "quit":
                return false;
            case "wait":
                StubEngine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                Console.Write(Show(words.Length > 1 ? words[1] : "Canvas"));
                break;
            case "tap" when words.Length == 3:
                At(words[1], go => go.SendMessage(words[2]));
                break;
            case "toggle" when words.Length == 2:
                At(words[1], go => go.GetComponent<Toggle>().isOn = true);
                break;
            case "drag" when words.Length == 3:
                At(words[1], go => Drag(go, float.Parse(words[2], CultureInfo.InvariantCulture)));
                break;
            default:
                Console.WriteLine("commands: tap <path> <method> | toggle <path> | drag <path> <dx> | wait <seconds> | show [path] | quit");
                break;
        }
        return true;
    }

    static void At(string path, Action<GameObject> action)
    {
        GameObject go = GameObject.Find(path);
        if (go == null) Console.WriteLine("no active object at " + path);
        else StubEngine.Call(() => action(go));
        StubEngine.RunPosted();
        StubEngine.StartPass();
    }

    /// <summary>A swipe: begin drag, move the scroll position by dx, end drag.</summary>
    static void Drag(GameObject go, float dx)
    {
        var data = new PointerEventData(null);
        foreach (IBeginDragHandler h in go.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(data);
        go.GetComponent<ScrollRect>().horizontalNormalizedPosition += dx;
        foreach (IEndDragHandler h in go.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
    }

    /// <summary>Each active object under path, indented by depth, with its text or its picture's name.</summary>
    public static string Show(string path)
    {
        GameObject root = GameObject.Find(path);
        if (root == null) return "no active object at " + path + "\n";
        var sb = new StringBuilder();
        Print(root.transform, 0, sb);
        return sb.ToString();
    }

    static void Print(Transform t, int depth, StringBuilder sb)
    {
        if (!t.gameObject.activeSelf) return;
        sb.Append(' ', depth * 2).Append(t.name);
        Text text = t.GetComponent<Text>();
        Image image = t.GetComponent<Image>();
        if (text != null) sb.Append(" \"").Append(text.text).Append('"');
        else if (image != null && (image.overrideSprite ?? image.sprite) != null) sb.Append(" [").Append((image.overrideSprite ?? image.sprite).name).Append(']');
        sb.Append('\n');
        foreach (Transform child in t) Print(child, depth + 1, sb);
    }
}
