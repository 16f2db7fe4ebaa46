// The example host plays the engine's part: it builds the scenes, runs frames, and turns typed
// lines into key presses and button clicks, then prints what a screen would show.
//   dotnet run --project examples/Host [-- DATA_FOLDER]
//   wait SECONDS | key NAME | click METHOD [N]
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Reads commands from standard input one line at a time until input ends or the game quits, and
// prints a one-line status after every non-blank line, failed ones too. An exception from parsing
// or from an invoked script becomes an "error:" line and does not end the loop. Scenes must be
// built first so that click and Status find objects.
if (args.Length > 0) Application.persistentDataPath = args[0];
Console.WriteLine("data folder: " + Application.persistentDataPath);
Scenes.Start();

string line;
// hasQuit is checked before reading, so a quit stops the loop without consuming another line.
while (!EngineLoop.hasQuit && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    try
    {
        Run(words);
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + e.Message);
    }
    Console.WriteLine(Status());
}

static void Run(string[] words)
{
    switch (words[0])
    {
        case "wait":
            // Invariant culture keeps "0.5" parsing in any locale; Wait turns it into round(0.5 ×
            // 60) = 30 frames.
            Scenes.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
            break;

        case "key":
            // The name is matched ignoring case, and the key counts only during this one frame,
            // since Frame clears held keys.
            EngineLoop.PressKey(Enum.Parse<KeyCode>(words[1], true));
            EngineLoop.Frame(Scenes.FRAME_STEP);
            break;

        case "click":
            // Each word after the method name becomes an int argument, so "click Buy 2" passes one
            // argument, 2.
            object[] arguments = words.Skip(2).Select(word => (object)int.Parse(word)).ToArray();
            foreach (MonoBehaviour script in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            {
                MethodInfo method = script.GetType().GetMethod(words[1], BindingFlags.Public | BindingFlags.Instance);
                if (method != null && method.GetParameters().Length == arguments.Length)
                {
                    // The first active script with a public method of that name and parameter
                    // count wins; unwrapped exceptions keep the script's own message.
                    method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, arguments, null);
                    return;
                }
            }
            Console.WriteLine("no button calls " + words[1]);
            break;

        default:
            Console.WriteLine("commands: wait SECONDS | key NAME | click METHOD [N]");
            break;
    }
}

/// The open popup's texts, the shop's coin text, the worn outfit and ball, and the ranking's names.
static string Status()
{
    List<string> parts = new List<string> { "[" + Scenes.current + "]" };
    foreach (LogoSceneChange logo in UnityEngine.Object.FindObjectsOfType<LogoSceneChange>())
    {
        PopupTextManager popup = logo.exitPopupTextManager;
        if (popup.gameObject.activeSelf)
        {
            parts.Add("popup: " + string.Join(" | ", popup.titleText.text, popup.contentText.text, popup.button1Text.text, popup.button2Text.text));
        }
    }
    ShopManager shop = ShopManager.instance;
    if (shop != null)
    {
        bool isSpecial = shop.costumeType == ShopManager.COSTUME_TYPE.SPECIAL;
        string[] outfits = isSpecial ? shop.specialPlayerStates : shop.normalPlayerStates;
        parts.Add("coin text: " + shop.coinText.text);
        parts.Add("outfit: " + (isSpecial ? "special " : "uniform ") + outfits[shop.curCostume]);
        parts.Add("ball: " + shop.ballStates[shop.curBall]);
    }
    RankingManager ranking = RankingManager.instance;
    if (ranking != null)
    {
        // Empty slots are left out.
        parts.Add("ranking: " + string.Join(" | ", ranking.idTexts.Select(idText => idText.text).Where(text => text.Length > 0)));
    }
    return string.Join("  ", parts);
}
