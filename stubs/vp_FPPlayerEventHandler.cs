// A small working replacement of the weapon framework's player events, written from the shotgun's
// calls; not the framework. A component joins an event with methods named after it, behind a prefix.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class vp_FPPlayerEventHandler : MonoBehaviour {
    public Activity Reload = new Activity(), Attack = new Activity(), Zoom = new Activity(), SetWeapon = new Activity();
    public Value<int> CurrentWeaponAmmoCount = new Value<int>();
    public Value<string> CurrentWeaponName = new Value<string>();
    public Attempt AddAmmo = new Attempt();

    public void Register(MonoBehaviour component) {
        foreach (FieldInfo field in GetType().GetFields()) {
            (field.GetValue(this) as Event)?.Join(field.Name, component);
        }
    }

    public class Event {
        readonly List<(string Prefix, MonoBehaviour Component, MethodInfo Method)> m_Handlers = new();

        internal void Join(string name, MonoBehaviour component) {
            foreach (string prefix in new[] { "CanStart_", "OnStart_", "OnStop_", "OnFailStart_", "OnValue_", "OnAttempt_" }) {
                MethodInfo method = component.GetType().GetMethod(prefix + name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null) m_Handlers.Add((prefix, component, method));
            }
        }

        // What the enabled components' methods of that prefix return.
        protected List<object> Call(string prefix, params object[] args) =>
            m_Handlers.Where(h => (h.Prefix == prefix) && h.Component.enabled).Select(h => h.Method.Invoke(h.Component, args)).ToList();
    }

    public class Activity : Event {
        float m_AutoDuration;
        readonly vp_Timer.Handle m_StopTimer = new vp_Timer.Handle();
        public bool Active { get; private set; }

        // Set while active, it stops the activity that long after now.
        public float AutoDuration {
            get => m_AutoDuration;
            set { m_AutoDuration = value; if (Active) vp_Timer.In(value, Stop, m_StopTimer); }
        }

        public bool TryStart() {
            if (Active) return false;
            if (Call("CanStart_").Contains(false)) {
                Call("OnFailStart_");
                return false;
            }
            Start();
            return true;
        }

        public void Start(float duration = 0) {
            bool wasActive = Active;
            Active = true;
            if (duration <= 0) duration = m_AutoDuration;
            if (duration > 0) vp_Timer.In(duration, Stop, m_StopTimer);
            if (!wasActive) Call("OnStart_");
        }

        public void Stop() {
            if (!Active) return;
            Active = false;
            m_StopTimer.Cancel();
            Call("OnStop_");
        }
    }

    public class Value<T> : Event {
        public T Get() => Call("OnValue_").Cast<T>().FirstOrDefault();
    }

    public class Attempt : Event {
        public bool Try(object arg) => Call("OnAttempt_", arg).Cast<bool>().FirstOrDefault();
    }
}
