// A plain stand-in for the game engine's API, not the engine: only the members that the scripts,
// the weapon framework's replacement (stubs/) and the example host (example/) call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine;

public class Object { public string name; }

public class GameObject : Object {
    readonly List<Component> m_Components = new List<Component>();
    public Transform transform;
    public GameObject(string name) { this.name = name; transform = AddComponent<Transform>(); }
    /// <summary>
    /// Unity calls a script's Start itself before its first frame; this stub never does, so the
    /// host calls it.
    /// </summary>
    public T AddComponent<T>() where T : Component, new() {
        T component = new T { gameObject = this };
        m_Components.Add(component);
        return component;
    }
    public T GetComponent<T>() => m_Components.OfType<T>().FirstOrDefault();
    // Its own components, then its children's, depth first.
    internal IEnumerable<Component> Tree => m_Components.Concat(transform.m_Children.SelectMany(child => child.gameObject.Tree));
}

public class Component : Object {
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => gameObject.Tree.OfType<T>().FirstOrDefault();
}

public class Transform : Component {
    internal readonly List<Transform> m_Children = new List<Transform>();
    public Transform parent;
    public Transform root => (parent == null) ? this : parent.root;
    /// <summary>
    /// Unity removes the child from its old parent and accepts null; this stub only adds it to the
    /// new parent's list and fails on null.
    /// </summary>
    public void SetParent(Transform parent) { this.parent = parent; parent.m_Children.Add(this); }
}

public class Behaviour : Component { public bool enabled = true; }
public class MonoBehaviour : Behaviour { }
public class Texture2D : Object { }
public class AudioClip : Object { }

public class AudioSource : Behaviour {
    public void PlayOneShot(AudioClip clip) => Debug.Log("sound " + clip.name);
}

// The host advances the clock.
public static class Time { public static float time; }

public static class Debug {
    public static void Log(object message) => Console.WriteLine($"[{Time.time.ToString("0.##", CultureInfo.InvariantCulture)}] {message}");
}

public enum WrapMode { Once, Loop }

public class AnimationClip : Object {
    public float length;
    public WrapMode wrapMode;
}

public class AnimationState { public AnimationClip clip; }

public class Animation : Behaviour {
    readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
    AnimationClip m_Playing, m_Queued;
    float m_StartTime;
    public AnimationClip clip;
    public AnimationState this[string name] => m_States.GetValueOrDefault(name);
    public void AddClip(AnimationClip clip, string name) => m_States[name] = new AnimationState { clip = clip };
    bool Playing => (m_Playing != null) && ((m_Playing.wrapMode == WrapMode.Loop) || (Time.time < m_StartTime + m_Playing.length));
    public bool IsPlaying(string name) => Playing && (m_Playing.name == name);
    public void Play() => Begin(clip);
    public void Play(string name) => Begin(this[name].clip);
    /// <summary>
    /// Unity fades the clip in over time; here it switches at once, as Play does.
    /// </summary>
    public void CrossFade(string name) => Play(name);
    public void PlayQueued(string name) {
        if (Playing && (m_Playing.wrapMode != WrapMode.Loop)) {
            m_Queued = this[name].clip;
        } else {
            Play(name);
        }
    }
    // Run by the host every frame: a queued clip starts once the clip before it has ended.
    public void Update() {
        if ((m_Queued != null) && !Playing) {
            Begin(m_Queued);
        }
    }
    void Begin(AnimationClip clip) {
        m_Playing = clip;
        m_Queued = null;
        m_StartTime = Time.time;
        Debug.Log("play " + clip.name);
    }
    public void Rewind() => m_StartTime = Time.time;
    public void Sample() => Debug.Log("pose " + m_Playing.name + " at " + (Time.time - m_StartTime));
    public void Stop() => m_Playing = m_Queued = null;
}

public struct Rect(float x, float y, float width, float height) {
    public float x = x, y = y, width = width, height = height;
    public override string ToString() => $"({x}, {y}, {width}, {height})";
}

// The host sets the screen's width and this frame's typed text.
public static class Screen { public static int width; }
public static class Input { public static string inputString = ""; }

public static class GUI {
    public static void Label(Rect position, string text) => Debug.Log($"label {position} {text}");
    public static string TextField(Rect position, string text) {
        text += Input.inputString;
        Debug.Log($"field {position} {text}");
        return text;
    }
}
