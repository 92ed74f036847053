using System;
using System.Linq;
using ElmeLor.Doggone;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The start: registers the scenes, loads the menu and runs the frame loop, with a short script
/// standing in for the player's clicks, throws and buttons.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        bool answered = false;
        Application.logMessageReceived += (message, stack, type) => answered |= message.Contains("response", StringComparison.OrdinalIgnoreCase);
        Engine.Start(0);
        // The update check is a real request: frames run until its answer or error has come.
        for (var clock = System.Diagnostics.Stopwatch.StartNew(); !answered && clock.ElapsedMilliseconds < 5000;) Engine.Frame();
        var ui = Object.FindObjectsOfType<StartUI>()[0];

        Step("Menu: open Settings", ui.ShowSettings);
        Step("Settings: music off", () => ui.PanelSettings.GetComponentsInChildren<ButtonSetting>().First(b => b.DataType == Enums.DataTypes.MusicOff).ToggleSetting());
        Step("Settings: apply", ui.ApplySettings);
        Step("Menu: start the game", ui.StartGame);

        var dog = Object.FindObjectsOfType<DogCycle>()[0];
        var animator = dog.GetComponent<Animator>();
        var bone = GameObject.Find("Bone");
        Step("Yard: the player throws the bone", () =>
        {
            bone.transform.position = new Vector3(0, 0.05f, 6);
            dog.BeginChase(bone);
        });
        Engine.RunUntil(() => animator.GetBool("Idle") || animator.GetBool("Playing"), 20);
        if (animator.GetBool("Playing"))
        {
            Step("Yard: the dog wants to tug; the player grabs the bone and pulls it free", () => dog.GrabbingToy(bone));
            Step("Yard: pull", () => bone.transform.position += new Vector3(0, 0, 5));
        }
        var hand = GameObject.Find("RightHandAlias").transform;
        Step("Yard: the hand pets the dog", () => hand.position = GameObject.Find("DogHead").transform.position);
        Step("Yard: the hand leaves", () => hand.position = new Vector3(0.3f, 1, 0.2f));

        var tools = Object.FindObjectsOfType<PointerToggle>()[0];
        Step("Yard: the menu button opens the in-game menu", () => tools.LeftMenu.Receive(true));
        Step("In-game menu: End Game", () => tools.MenuUI.GetComponent<GameMenuUI>().EndGame());
        Step("Menu: Quit", () => Object.FindObjectsOfType<StartUI>()[0].Quit());
        Console.WriteLine(Engine.QuitRequested ? "> The application quit." : "> The script is done.");
    }

    private static void Step(string name, Action action)
    {
        Console.WriteLine("> " + name);
        action();
        Engine.Run(1f);
    }
}
