// The player: the host's part. Opens the Menu (or the scene named), then runs the commands read from standard
// input, one a line; each but `wait` runs one frame after it.
using System;
using UnityEngine;
using UnityEngine.UI;

Scenes.Register();
Runtime.Open(args.Length > 0 ? args[0] : "Menu");
Runtime.Step();
string line;
while ((line = Console.ReadLine()) != null)
{
    var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    switch (w.Length > 0 ? w[0] : "")
    {
        case "mouse" when w.Length == 3 && float.TryParse(w[1], out var x) && float.TryParse(w[2], out var y):
            Input.mousePosition = new Vector3(x, y, 0);
            break;
        case "key" when w.Length == 2 && Enum.TryParse<KeyCode>(w[1], out var key):
            Input.keys.Add(key);
            break;
        case "click":
            Input.click = true;
            break;
        case "tap" when w.Length == 2 && Scenes.taps.TryGetValue(w[1], out var tap):
            tap();
            break;
        case "wait" when w.Length == 2 && int.TryParse(w[1], out var frames):
            for (int i = 0; i < frames; i++) Runtime.Step();
            continue;
        case "look":
            foreach (var root in Runtime.roots.ToArray()) Look(root, "");
            break;
        default:
            Console.WriteLine("unknown command: " + line + " (mouse X Y, key NAME, click, tap NAME, wait N, look)");
            continue;
    }
    Runtime.Step();
}

// An active object under its parent: name, world x y, scale, then what it shows.
static void Look(Transform t, string indent)
{
    var g = t.gameObject;
    if (!g.activeSelf) return;
    var line = $"{indent}{g.name} {t.position.x:0.##} {t.position.y:0.##} scale {t.lossyScale.x:0.##}";
    if (g.GetComponent<SpriteRenderer>() is { } r) line += $" sprite {r.sprite?.name ?? "none"} {r.color} {(r.enabled ? "shown" : "hidden")}";
    if (g.GetComponent<Image>() is { } image) line += " " + image.color;
    if (g.GetComponent<Text>() is { } text) line += $" \"{text.text}\" {text.color}";
    if (g.GetComponent<CanvasGroup>() is { } canvas) line += $" alpha {canvas.alpha:0.##}";
    Console.WriteLine(line);
    foreach (Transform child in t) Look(child, indent + "  ");
}
