// A small working replacement of the weapon framework's components that the shotgun uses, written
// from its calls; not the framework.
using UnityEngine;

// Joins the events of the player under its root when it starts.
public class vp_PlayerComponent : MonoBehaviour {
    protected vp_FPPlayerEventHandler m_Player;

    protected virtual void Start() {
        m_Player = transform.root.GetComponentInChildren<vp_FPPlayerEventHandler>();
        m_Player.Register(this);
    }
}

public class vp_FPWeapon : vp_PlayerComponent {
    public bool Wielded = true;
    public GameObject WeaponModel;
    protected string OnValue_CurrentWeaponName() => gameObject.name;
}

// The wielded gun's shells.
public class vp_SimpleInventory : vp_PlayerComponent {
    public int Loaded, Capacity, Spare;
    protected bool CanStart_Reload() => (Loaded < Capacity) && (Spare > 0);
    protected int OnValue_CurrentWeaponAmmoCount() => Loaded;

    // Takes {weapon name, count} and moves that many spare shells into the gun.
    protected bool OnAttempt_AddAmmo(object arg) {
        int count = (int)((object[])arg)[1];
        Loaded += count;
        Spare -= count;
        return true;
    }
}

public class vp_FPWeaponShooter : vp_PlayerComponent {
    protected void OnStart_Attack() {
        vp_SimpleInventory inventory = transform.root.GetComponentInChildren<vp_SimpleInventory>();
        if (inventory.Loaded > 0) {
            inventory.Loaded--;
            Debug.Log("fire");
        }
    }
}

public class vp_FPWeaponReloader : vp_PlayerComponent {
    public AnimationClip AnimationReload;
    public AudioClip SoundReload;
    public float ReloadDuration;
    protected vp_FPWeapon m_Weapon;
    protected AudioSource m_Audio;

    protected override void Start() {
        m_Weapon = GetComponent<vp_FPWeapon>();
        m_Audio = GetComponent<AudioSource>();
        base.Start();
    }

    // The shotgun replaces both.
    protected virtual void OnStart_Reload() { }
    protected virtual void OnStop_Reload() { }
}
