// The engine's part for the three scripts, as one short host and not the engine: it builds the
// scene, calls Start and OnGUI, runs the frames and turns commands on standard input into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Holds one scene in static fields: Build fills them, and Wait, Main and the tests drive it; each
/// Build replaces the scene.
/// </summary>
public static class Program {
    public static vp_FPPlayerEventHandler Player;
    public static vp_SimpleInventory Inventory;
    public static ExampleBoo Boo;
    static Animation m_Model;
    static List<Component> m_Components;

    /// <summary>
    /// loaded is the shells already in the gun; inventory false disables the inventory, so events
    /// skip its methods; shortClips false leaves the three single-shell reload clips null.
    /// </summary>
    public static void Build(int loaded, bool inventory, bool shortClips = true) {
        Time.time = 0;
        // Timers are static, so any left from an earlier scene would otherwise fire in this one.
        vp_Timer.Clear();
        Screen.width = 800;
        m_Components = new List<Component>();
        GameObject player = new GameObject("Player"), shotgun = new GameObject("Shotgun"), model = new GameObject("Model");
        // Player above Shotgun above Model, so the shotgun's components reach the player's handler
        // through transform.root.
        shotgun.transform.SetParent(player.transform);
        model.transform.SetParent(shotgun.transform);
        // Components start in the order they are added here and join events in their Start, so
        // this is also the order in which an event calls their methods.
        Player = Add<vp_FPPlayerEventHandler>(player);
        Inventory = Add<vp_SimpleInventory>(player);
        Inventory.Capacity = 6;
        Inventory.Spare = 10;
        Inventory.Loaded = loaded;
        Inventory.enabled = inventory;
        Add<vp_FPWeapon>(shotgun).WeaponModel = model;
        Add<AudioSource>(shotgun);
        Add<vp_FPWeaponShooter>(shotgun);
        // m_Model must be set before the first Clip call, which adds each clip to it.
        m_Model = Add<Animation>(model);
        m_Model.clip = Clip("idle", 1);
        Clip("firepump", 0.5f);
        vp_FPShotgunReloader reloader = Add<vp_FPShotgunReloader>(shotgun);
        reloader.SoundReload = new AudioClip { name = "shell" };
        if (shortClips) {
            reloader.AnimationReloadFadeIn = Clip("reload_in", 0.3f);
            reloader.AnimationReload = Clip("reload", 0.5f, WrapMode.Loop);
            reloader.AnimationReloadFadeOut = Clip("reload_out", 0.3f);
        }
        reloader.AnimationReloadFadeIn2 = Clip("reload2_in", 0.4f);
        reloader.AnimationReload2 = Clip("reload2", 0.6f, WrapMode.Loop);
        reloader.AnimationReloadFadeOut2 = Clip("reload2_out", 0.4f);
        Boo = Add<ExampleBoo>(new GameObject("Boo"));
        // Start runs only after every component exists, so each can look up the others; only a
        // non-public instance Start is found, and components without one are skipped by the null
        // check.
        foreach (Component component in m_Components) {
            component.GetType().GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(component, null);
        }
    }

    static T Add<T>(GameObject owner) where T : Component, new() {
        T component = owner.AddComponent<T>();
        m_Components.Add(component);
        return component;
    }

    static AnimationClip Clip(string name, float length, WrapMode wrapMode = WrapMode.Once) {
        AnimationClip clip = new AnimationClip { name = name, length = length, wrapMode = wrapMode };
        m_Model.AddClip(clip, name);
        return clip;
    }

    // Frame by frame, 1/64 s each: the model's clips, then the due timers.
    public static void Wait(float seconds) {
        for (float end = Time.time + seconds; Time.time < end; ) {
            Time.time += 1 / 64f;
            m_Model.Update();
            vp_Timer.Update();
        }
    }

    // A press and release: what started is stopped again.
    static void Press(vp_FPPlayerEventHandler.Activity activity) {
        if (activity.TryStart()) activity.Stop();
    }

    public static void Main(string[] args) {
        // The first argument is the loaded shell count, 2 if absent; a second argument of
        // noinventory or longonly turns off the inventory or the single-shell clips.
        string option = (args.Length > 1) ? args[1] : "";
        Build((args.Length > 0) ? int.Parse(args[0]) : 2, option != "noinventory", option != "longonly");
        for (string line; (line = Console.ReadLine()) != null; ) {
            // Split at most once, so "type a b" gives the argument "a b".
            string[] words = line.Trim().Split(' ', 2);
            string argument = (words.Length > 1) ? words[1] : "";
            switch (words[0]) {
                case "reload": Player.Reload.TryStart(); break;
                case "fire": Press(Player.Attack); break;
                case "zoom": Press(Player.Zoom); break;
                // Started and stopped directly, skipping the CanStart_ checks that TryStart makes.
                case "switch": Player.SetWeapon.Start(); Player.SetWeapon.Stop(); break;
                // A number that doesn't parse fails the guard and reaches the unknown-command
                // case.
                case "wait" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds): Wait(seconds); break;
                case "type": Input.inputString = argument; Boo.OnGUI(); break;
                case "inspect":
                    raattack settings = new raattack();
                    foreach (FieldInfo field in typeof(raattack).GetFields()) {
                        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} = {1}", field.Name, field.GetValue(settings) ?? "None"));
                    }
                    break;
                default: Console.WriteLine("unknown command: " + line); break;
            }
            Debug.Log($"ammo {Inventory.Loaded}/{Inventory.Capacity}, spare {Inventory.Spare}" + (Player.Reload.Active ? ", reloading" : ""));
        }
    }
}
