// The start: registers the scenes, loads MainMenu and runs frames with stdin as keyboard and mouse.
// A line is "[N] [words]": N frames (default 1) with the words held; a word is a key or button name,
// or a UI event click:NAME, enter:NAME or exit:NAME, sent on the line's first frame. A line "?"
// prints what the screen would show, as nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

Scenes.RegisterAll();
Host.LoadScene("MainMenu");
string line;
while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
{
    if (line.Trim() == "?") { Show(); continue; }
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
    int frames = 1;
    if (words.Count > 0 && int.TryParse(words[0], out var n)) { frames = n; words.RemoveAt(0); }
    var events = words.Where(w => w.Contains(':')).ToList();
    var keys = words.Except(events).ToList();
    for (int i = 0; i < frames && !Host.QuitRequested; i++)
        Host.Frame(keys, i == 0 && events.Count > 0 ? () => Scenes.Send(events) : null);
}

static void Show()
{
    Console.WriteLine($"== scene {Host.Scene}, time scale {Time.timeScale}");
    foreach (var g in Host.live.Where(g => g.activeInHierarchy))
    {
        var shown = new List<string>();
        foreach (var c in g.components)
        {
            switch (c)
            {
                case SpriteRenderer s when s.enabled && s.sprite != null: shown.Add($"sprite {s.sprite.name} alpha {s.color.a:F2}"); break;
                case Animator a when a.state != null: shown.Add("animation " + a.state); break;
                case Image i: shown.Add($"image {i.sprite?.name} alpha {i.color.a:F2}"); break;
                case TextMeshProUGUI t: shown.Add($"text \"{t.text}\" alpha {t.color.a:F2}" + (t.fontMaterial.GetFloat(ShaderUtilities.ID_FaceDilate) > 0 ? " highlighted" : "")); break;
                case UnityEngine.Video.VideoPlayer v: shown.Add($"video {v.clip.name} at {v.time:F2} s"); break;
                case AudioSource a when a.isPlaying: shown.Add("playing " + a.clip.name); break;
            }
        }
        if (shown.Count > 0) Console.WriteLine($"{g.name} at {(Vector2)g.transform.position}: {string.Join(", ", shown)}");
    }
}
