// Stand-in for TextMeshPro, which can't be had here: what a text shows is printed to the console
// when it changes, in place of the screen.
using System;
using UnityEngine;

namespace TMPro;

/// <summary>
/// A text on the screen or in the world.
/// </summary>
public class TMP_Text : Behaviour
{
    private string _text = "";

    public string text
    {
        get => _text;
        set
        {
            if (value != _text)
            {
                _text = value;
                Console.WriteLine($"[{gameObject.name}] {value}");
            }
        }
    }
}

/// <summary>
/// A text placed in the world.
/// </summary>
public class TextMeshPro : TMP_Text
{
}

/// <summary>
/// A text on the screen's canvas.
/// </summary>
public class TextMeshProUGUI : TMP_Text
{
}
