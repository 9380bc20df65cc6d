using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The debug console: commands registered by name (App registers its cheats), a command line that is typed
/// while the console is visible (the back quote key shows and hides it, Return runs the line) and the log of
/// what was run and answered.
/// A command gets the words of its line, the command's name first, and answers a line of text.
/// </summary>
public class Console : MonoBehaviour {

    private static Dictionary<string, Func<string[], string>> s_commands = new Dictionary<string, Func<string[], string>>();
    private static List<string> s_lines = new List<string>();
    private static bool s_visible = false;
    private static string s_input = string.Empty;

    public static bool visible {
        get { return s_visible; }
        set { s_visible = value; }
    }

    /// <summary>
    /// The log: every line run and every answer, oldest first.
    /// </summary>
    public static List<string> lines {
        get { return s_lines; }
    }

    /// <summary>
    /// The command line being typed.
    /// </summary>
    public static string input {
        get { return s_input; }
    }

    public static void Show() {
        s_visible = true;
    }

    public static void RegisterCommand(string name, Func<string[], string> command) {
        s_commands[name.ToLowerInvariant()] = command;
    }

    public static void LOG(string line) {
        s_lines.Add(line);
    }

    /// <summary>
    /// Runs a command line ("setstate 01_prison_visited true") and answers what the command answered.
    /// </summary>
    public static string Execute(string commandLine) {
        LOG("> " + commandLine);

        string[] words = commandLine.Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
        if(words.Length == 0) {
            return string.Empty;
        }

        Func<string[], string> command;
        string answer;
        if(s_commands.TryGetValue(words[0].ToLowerInvariant(), out command)) {
            answer = command(words);
        } else {
            answer = "unknown command " + words[0];
        }

        if(!string.IsNullOrEmpty(answer)) {
            LOG(answer);
        }
        return answer;
    }

    /// <summary>
    /// Draws the upper half of the screen: the last lines of the log that fit, then the command line being typed.
    /// </summary>
    private void Draw() {
        const float lineHeight = 20.0f;
        float width = UnityEngine.Screen.width;
        float height = UnityEngine.Screen.height / 2;
        GUI.Box(new Rect(0, 0, width, height), string.Empty);

        int count = Mathf.Min(s_lines.Count, (int)(height / lineHeight) - 2);
        for(int i = 0; i < count; ++i) {
            GUI.Label(new Rect(10, 5 + i * lineHeight, width - 20, lineHeight), s_lines[s_lines.Count - count + i]);
        }
        GUI.Label(new Rect(10, height - lineHeight - 5, width - 20, lineHeight), "> " + s_input + "_");
    }

    private void OnGUI() {
        Event e = Event.current;
        if(e != null && e.type == EventType.Repaint && s_visible) {
            Draw();
        }
        if(e == null || e.type != EventType.KeyDown) {
            return;
        }

        // the console is a cheat: it opens only when App.CHEATS_ENABLED
        if(e.keyCode == KeyCode.BackQuote && App.CHEATS_ENABLED) {
            s_visible = !s_visible;
            s_input = string.Empty;
            return;
        }

        if(!s_visible || e.keyCode == KeyCode.BackQuote) {
            return;
        }

        switch(e.keyCode) {
        case KeyCode.Return:
        case KeyCode.KeypadEnter:
            Execute(s_input);
            s_input = string.Empty;
            break;
        case KeyCode.Backspace:
            if(s_input.Length > 0) {
                s_input = s_input.Substring(0, s_input.Length - 1);
            }
            break;
        case KeyCode.Escape:
            s_visible = false;
            s_input = string.Empty;
            break;
        default:
            if(e.character != '\0' && !char.IsControl(e.character)) {
                s_input += e.character;
            }
            break;
        }
    }
}
