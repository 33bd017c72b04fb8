using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the program as its start does: the scenes it builds, the commands it takes.
public abstract class Play
{
    StringWriter output = new StringWriter();

    protected Play()
    {
        PlayerPrefs.path = Path.GetTempFileName();
        Engine.reset();
        Console.SetOut(output);
    }

    // Saves the given PlayerPrefs, then starts the program.
    protected void start(params (string key, int value)[] saved)
    {
        foreach ((string key, int value) in saved)
        {
            PlayerPrefs.SetInt(key, value);
        }
        Game.start();
    }

    protected void menu(params (string key, int value)[] saved)
    {
        start(saved);
        run("wait 5");
    }

    protected void begin(int mission, params (string key, int value)[] saved)
    {
        menu(saved);
        run("Menu.selectmissionpressed " + mission, "Menu.playgamepressed", "wait 8");
    }

    // Runs the commands and returns what was printed since the last run.
    protected string run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Game.run(command);
        }
        string printed = output.ToString();
        output.GetStringBuilder().Clear();
        return printed;
    }

    protected static string[] lines(string printed)
    {
        return printed.Split('\n', StringSplitOptions.RemoveEmptyEntries);
    }

    protected static GameObject[] all(string name)
    {
        return Engine.objects.Where(item => item.name == name).ToArray();
    }

    protected static T component<T>(string name)
    {
        return all(name)[0].GetComponent<T>();
    }

    protected static bool shown(string name)
    {
        return all(name).Any(item => item.activeInHierarchy);
    }
}
