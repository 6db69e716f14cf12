// A small working replacement of the weapon framework's timer, written from the shotgun's calls; not
// the framework. The host runs Update every frame and Clear for a new scene.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class vp_Timer {
    internal class Event {
        public float Due;
        public Action Callback;
        public bool Cancelled;
    }

    // Holds one event: setting a new one on it cancels the one it held.
    public class Handle {
        internal Event m_Event;
        public void Cancel() { if (m_Event != null) m_Event.Cancelled = true; }
    }

    static readonly List<Event> m_Events = new List<Event>();

    public static void In(float delay, Action callback, Handle handle = null) {
        Event e = new Event { Due = Time.time + delay, Callback = callback };
        if (handle != null) {
            handle.Cancel();
            handle.m_Event = e;
        }
        m_Events.Add(e);
    }

    // Runs the events that are due, in the order they were set.
    public static void Update() {
        for (int i = 0; i < m_Events.Count; i++) {
            Event e = m_Events[i];
            if (e.Cancelled || (e.Due <= Time.time)) {
                m_Events.RemoveAt(i--);
                if (!e.Cancelled) e.Callback();
            }
        }
    }

    public static void Clear() => m_Events.Clear();
}
