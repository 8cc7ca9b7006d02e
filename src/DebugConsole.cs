/*
 * An in-game command console toggled with the backquote key. Typed text is watched through the
 * input field's change event, and when it ends in a newline the line is echoed, cleared and passed
 * to ExecuteCommand. ExecuteCommand splits the line into a function, a command and options,
 * answers help requests from a fixed table, and routes pref commands to
 * StatisticsManager.PlayerPrefs and scene commands to FadeControl. All output is appended to one
 * text component through DebugConsolePrint. A static reference lets other code print or run
 * commands.
 */
using TMPro;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class DebugConsole : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points to whichever instance woke last.
    /// </summary>
    public static DebugConsole current;

    public TextMeshProUGUI consoleText;
    public TextMeshProUGUI coolFakeLine;
    public TMP_InputField consoleInputField;

    string lineCurrentlyWorkingOn;

    /// <summary>
    /// Keyed by function name; ExecuteCommand falls back to the general entry when a function has
    /// no entry of its own.
    /// </summary>
    Dictionary<string, string> helpCommands = new Dictionary<string, string>()
    {
        { "general","\n" +
                    "Synchronous Debug Console\n" +
                    "Useage:\n" +
                    "  <function> <command> <commandOptions>\n" +
                    "\n" +
                    "Functions:\n" +
                    "  pref\tManipulate StatisticsManager.PlayerPrefs.\n" +
                    "  scene\tLoad scenes.\n" +
                    "  clear\tClear the console.\n" +
                    "\n" +
                    "Use \"<function> help\" for help.\n"
        },
        { "pref", "\n" +
                    "Useage:\n" +
                    "  pref <command> <type> <prefName> [<value>]\n" +
                    "\n" +
                    "Commands:\n" +
                    "  set\tSets <prefName> of <type> to <value>.\n" +
                    "  get\tGets the value of a <type> <prefName>.\n" +
                    "  delete\tDeletes the key <prefName>.\n"
        },
        { "scene", "\n" +
                     "Useage:\n" +
                     "  scene <command> <nameOrIndex>\n" +
                     "\n" +
                     "Commands:\n" +
                     "  load\tLoads the scene <nameOrIndex>.\n" +
                     "\n"
        }
    };

    bool active;

    private void Awake()
    {
        current = this;
    }

    void Start()
    {
        consoleInputField.onValueChanged.AddListener(ThingsToDoOnValueChanged);
    }

    void Update()
    {
        // The underscore shows whenever the rounded unscaled time is even, so the cursor blinks
        // about once a second and keeps blinking while time scale is zero.
        coolFakeLine.text = ">" + consoleInputField.text + ((Mathf.Round(Time.unscaledTime) % 2) == 0 ? "_" : "");

        if (Input.GetKeyDown(KeyCode.BackQuote))
        {
            active = !active;         

            if (active)
            {
                // Focuses the input field so typing goes straight to it once the console opens.
                FindFirstObjectByType<EventSystem>().SetSelectedGameObject(consoleInputField.gameObject);
            }
        }
        
        GetComponent<Animator>().SetBool("active", active);
    }

    private void ThingsToDoOnValueChanged(string submittedString)
    {
        // A trailing newline marks a submitted line; clearing the field fires this handler again
        // with an empty string, which matches neither check.
        if (submittedString.EndsWith("\n"))
        {
            DebugConsolePrint(">" + submittedString);
            consoleInputField.text = "";
            coolFakeLine.text = "";

            print("executing: " + submittedString);
            ExecuteCommand(submittedString);
        }

        if (submittedString.EndsWith("`"))
        {
            // Drops the backquote that the toggle key types into the field.
            consoleInputField.text = consoleInputField.text.Substring(0, consoleInputField.text.Length - 1);
        }
    }

    public void ExecuteCommand(string rawCommand)
    {
        // Split with no arguments breaks on whitespace, and the newline a submitted line ends with
        // leaves an empty last element.
        var rawCommandSplit = rawCommand.Split();

        string primaryGoal = rawCommandSplit[0];
        string command = rawCommandSplit.Length >= 2 ? rawCommandSplit[1] : "";
        // Options are the words after the command, minus that empty last element. For the line
        // pref get int score plus its newline, Split gives five parts, and Skip(2).Take(2) yields
        // int and score.
        string[] options = rawCommandSplit.Length >= 2 ? rawCommandSplit.Skip(2).Take(rawCommandSplit.Length - 3).ToArray() : new string[0];
        
        print(rawCommandSplit.Length);

        // Handled before the help check because clear takes no command and would otherwise print
        // the general help.
        if (primaryGoal == "clear" || primaryGoal == "cls")
        {
            consoleText.text = "";
            DebugConsolePrint("\n ");
            return;
        }

        // A bare function name or help prints that function's help, or the general help when the
        // name is unknown.
        if (command.Length == 0 || command == "help")
        {
            if (helpCommands.ContainsKey(primaryGoal))
            {
                DebugConsolePrint(helpCommands[primaryGoal]);
                return;
            }
            else
            {
                DebugConsolePrint(helpCommands["general"]);
                return;
            }
        }

        if (primaryGoal == "pref")
        {
            PrefCommand(command, options);
        }
        else if (primaryGoal == "clear" || primaryGoal == "cls")
        {
            consoleText.text = "";
        }
        else if (primaryGoal == "scene")
        {
            SceneCommand(command, options);
        }
        else
        {
            DebugConsolePrint(helpCommands["general"]);
        }

        // Leaves a spacer line after every routed command.
        DebugConsolePrint("\n ");
    }

    #region Scene

    /// <summary>
    /// Rejoins the options with single spaces so names or paths containing spaces survive the
    /// split. A string that parses as an integer is treated as a build index and range-checked
    /// against the build settings. Anything else is looked up with
    /// SceneUtility.GetBuildIndexByScenePath, which returns -1 when it finds nothing. Loading goes
    /// through FadeControl, setting the exit target before starting the fade.
    /// </summary>
    void SceneCommand(string subCommand, string[] args)
    {
        if (subCommand == "load")
        {
            int buildIndex;
            string inputStr = "";
            foreach (var thing in args)
            {
                inputStr += thing + " ";
            }
            inputStr = inputStr.Trim();

            if (int.TryParse(inputStr, out buildIndex))
            {
                if (buildIndex < 0 || buildIndex >= SceneManager.sceneCountInBuildSettings)
                {
                    DebugConsolePrint("No such scene. [Build index: " + buildIndex + "]");
                    return;
                }
                else
                {
                    DebugConsolePrint("Loading scene " + buildIndex + ": " + NameFromIndex(buildIndex) + ".");
                    FindFirstObjectByType<FadeControl>().SetExitToSpecified(buildIndex);
                    FindFirstObjectByType<FadeControl>().FadeOut();
                }
            }
            else
            {
                if (SceneUtility.GetBuildIndexByScenePath(inputStr) != -1)
                {
                    DebugConsolePrint("Loading scene " + SceneUtility.GetBuildIndexByScenePath(inputStr) + ": \"" + inputStr + "\".");
                    FindFirstObjectByType<FadeControl>().SetExitToSpecified(SceneUtility.GetBuildIndexByScenePath(inputStr));
                    FindFirstObjectByType<FadeControl>().FadeOut();
                }
                else
                {
                    DebugConsolePrint("No such scene. [Name: " + inputStr + "]");
                }           
            }
        }
    }

    #endregion Scene

    #region PlayerPrefs

    /// <summary>
    /// The arguments are type, key and, for set, a value. Set needs at least three, get exactly two
    /// and delete exactly one; any other count prints the pref help.
    /// </summary>
    void PrefCommand(string subCommand, string[] args)
    {
        if (subCommand == "set")
        {
            if (args.Length > 2)
            {
                string prefValueStr = "";
                int prefValueInt;
                float prefValueFloat;

                // Value words are rejoined, so a string pref can hold spaces: pref set string
                // greeting hello world stores hello world.
                for (int i = 2; i < args.Length; i++)
                {
                    prefValueStr += args[i] + " ";
                }
                prefValueStr = prefValueStr.Trim();

                // Both the parse and the type word must match. With int and a value like 2.5, this
                // check fails, the float and string branches fail on their type checks, and it
                // ends at the format error.
                if (int.TryParse(prefValueStr, out prefValueInt) && args[0] == "int")
                {
                    try
                    {
                        // This one key is refused from the console.
                        if (args[1] != "fullGameAccess")
                        {
                            StatisticsManager.PlayerPrefs.SetInt(args[1], prefValueInt);
                        }
                        else
                        {
                            DebugConsolePrint("Nice try ;)");
                        }
                    }
                    catch (Exception except)
                    {
                        DebugConsolePrint("Unity Error:\n" + except.Message);
                    }
                }
                else if (float.TryParse(prefValueStr, out prefValueFloat) && args[0] == "float")
                {
                    try
                    {
                        StatisticsManager.PlayerPrefs.SetFloat(args[1], prefValueFloat);
                    }
                    catch (Exception except)
                    {
                        DebugConsolePrint("Unity Error:\n" + except.Message);
                    }
                }
                else if (args[0] == "string")
                {
                    try
                    {
                        StatisticsManager.PlayerPrefs.SetString(args[1], prefValueStr);
                    }
                    catch (Exception except)
                    {
                        DebugConsolePrint("Unity Error:\n" + except.ToString());
                    }
                }
                else
                {
                    DebugConsolePrint("Unknown pref type or incorrect format.");
                }
            }
            else
            {
                DebugConsolePrint(helpCommands["pref"]);
            }
        }
        else if (subCommand == "get")
        {
            if (args.Length == 2)
            {
                // A missing key is reported here, before any typed read.
                if (!StatisticsManager.PlayerPrefs.HasKey(args[1]))
                {
                    DebugConsolePrint("Pref " + args[1] + " does not exist");
                    return;
                }

                if (args[0] == "int")
                {
                    try
                    {
                        DebugConsolePrint(StatisticsManager.PlayerPrefs.GetInt(args[1]).ToString());
                    }
                    catch
                    {
                        DebugConsolePrint("Pref " + args[1] + " does not exist.");
                    }
                }
                else if (args[0] == "float")
                {
                    try
                    {
                        DebugConsolePrint(StatisticsManager.PlayerPrefs.GetFloat(args[1]).ToString());
                    }
                    catch
                    {
                        DebugConsolePrint("Pref " + args[1] + " does not exist.");
                    }
                }
                else if (args[0] == "string")
                {
                    try
                    {
                        DebugConsolePrint(StatisticsManager.PlayerPrefs.GetString(args[1]).ToString());
                    }
                    catch
                    {
                        DebugConsolePrint("Pref " + args[1] + " does not exist.");
                    }
                }
                else
                {
                    DebugConsolePrint("Pref type " + args[0] + " does not exist.");
                }
            }
            else
            {
                DebugConsolePrint(helpCommands["pref"]);
            }
        }
        else if (subCommand == "delete")
        {
            if (args.Length == 1)
            {
                // The wildcard calls DeleteAll and then still falls through to the single-key
                // check below.
                if (args[0] == "*")
                {
                    StatisticsManager.PlayerPrefs.DeleteAll();
                }
                if (!StatisticsManager.PlayerPrefs.HasKey(args[0]))
                {
                    DebugConsolePrint("Pref " + args[0] + " does not exist");
                    return;
                }

                StatisticsManager.PlayerPrefs.DeleteKey(args[0]);
            }
            else
            {
                DebugConsolePrint(helpCommands["pref"]);
            }
        }
    }

    #endregion PlayerPrefs  

    public void DebugConsolePrint(string msg)
    {
        // A newline is added only when the message lacks one, so multi-line help text is not
        // followed by an extra blank line.
        consoleText.text += msg + (msg.EndsWith("\n") ? "" : "\n");
    }

    /// <summary>
    /// Strips folder and extension from the scene's build path: Assets/Scenes/Level 1.unity becomes
    /// Level 1.
    /// </summary>
    private static string NameFromIndex(int BuildIndex)
    {
        string path = SceneUtility.GetScenePathByBuildIndex(BuildIndex);
        int slash = path.LastIndexOf('/');
        string name = path.Substring(slash + 1);
        int dot = name.LastIndexOf('.');
        return name.Substring(0, dot);
    }
}
