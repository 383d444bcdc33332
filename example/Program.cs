using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The host's part: builds the scene, runs its first frame, then plays the commands read from
/// standard input, one a line, until the input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Player player = GameScene.Build().Player;
        Engine.Frame();
        string line;
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            Execute(player, line);
        }
    }

    /// <summary>
    /// Routes one command to the player's input actions and runs one frame, or runs the frames of a
    /// wait. A command it doesn't know is said to be unknown and skipped.
    /// </summary>
    public static void Execute(Player player, string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float[] numbers = new float[words.Length];
        bool numeric = words.Skip(1).Select((word, i) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i])).All(ok => ok);
        switch ((words.FirstOrDefault(), numeric ? words.Length - 1 : -1))
        {
            case ("move", 2):
                player.OnMove(Context(InputActionPhase.Performed, new Vector2(numbers[0], numbers[1])));
                break;
            case ("up", 0):
                player.OnUp(Context(InputActionPhase.Started));
                break;
            case ("down", 0):
                player.OnDown(Context(InputActionPhase.Started));
                break;
            case ("stop", 0):
                player.OnUp(Context(InputActionPhase.Canceled));
                player.OnDown(Context(InputActionPhase.Canceled));
                player.OnMove(Context(InputActionPhase.Performed, new Vector2(0f, 0f)));
                break;
            case ("look", 2):
                player.OnLook(Context(InputActionPhase.Performed, new Vector2(numbers[0], numbers[1])));
                break;
            case ("interact", 0):
                player.OnInteract(Context(InputActionPhase.Started));
                break;
            case ("wait", 1):
                Engine.Run(numbers[0]);
                return;
            default:
                Console.WriteLine($"Unknown command: {line}");
                return;
        }
        Engine.Frame();
    }

    private static InputAction.CallbackContext Context(InputActionPhase phase, object value = null)
    {
        return new InputAction.CallbackContext(phase, value);
    }
}
