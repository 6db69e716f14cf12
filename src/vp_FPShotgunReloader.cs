/*
 * Runs shotgun reloading one shell at a time on top of the base weapon reloader. Each reload start
 * plays a fade-in and then the looping reload clip, and each reload stop adds one round and tries
 * to start the next cycle, until a start fails and a fade-out ends the sequence. An empty weapon
 * with the second clip set uses a longer first cycle; m_ComingFromReload2 then lets the next cycle
 * cross-fade straight into the normal clip. Failed attack or zoom requests set abort flags that
 * the next reload stop reads. Two timer handles keep the animation steps and the repeating reload
 * sound apart so each can be cancelled on its own.
 */
using UnityEngine;

public class vp_FPShotgunReloader : vp_FPWeaponReloader {
    
    protected vp_FPWeaponShooter m_Shooter = null;
    
    public AnimationClip AnimationReloadFadeIn = null;
    public AnimationClip AnimationReloadFadeOut = null;
    public AnimationClip AnimationReload2 = null;
    public AnimationClip AnimationReloadFadeIn2 = null;
    public AnimationClip AnimationReloadFadeOut2 = null;
    
    protected vp_Timer.Handle m_AnimationTimer = new vp_Timer.Handle();
    protected vp_Timer.Handle m_ReloadSoundTimer = new vp_Timer.Handle();
    
    /// <summary>
    /// Each flag is true only when all three clips of its set are assigned, so later code can use
    /// that set's clips without null checks.
    /// </summary>
    protected bool m_HaveReload1Anims = false;
    protected bool m_HaveReload2Anims = false;
    protected bool m_HaveInventory = false;
    
    /// <summary>
    /// Set by a failed attack or zoom, read at the next reload stop, and cleared in the delayed
    /// callback of DoAbortReload.
    /// </summary>
    protected bool m_AbortReload = false;
    protected bool m_FireWhenDoneReloading= false;
    /// <summary>
    /// Set after the long fade-out so the next OnStart_Reload skips the fade-in and cross-fades
    /// directly into AnimationReload.
    /// </summary>
    protected bool m_ComingFromReload2 = false;
    
    protected override void Start() {
        
        base.Start();
        
        if ((AnimationReloadFadeIn != null) && (AnimationReload != null) && (AnimationReloadFadeOut != null)) {
            m_HaveReload1Anims = true;
        }
        
        if ((AnimationReloadFadeIn2 != null) && (AnimationReload2 != null) && (AnimationReloadFadeOut2 != null)) {
            m_HaveReload2Anims = true;
        }

        m_Shooter = this.transform.GetComponent<vp_FPWeaponShooter>();
        
        if (m_HaveReload1Anims || m_HaveReload2Anims) {
            // With clip-driven reloading the fixed duration is zeroed, and each cycle's length is
            // set through Reload.AutoDuration from the clip length instead.
            ReloadDuration = 0.0f;
        }
        
        var Inventory = this.transform.root.GetComponentInChildren<vp_SimpleInventory>();
        // Disables this component when no enabled vp_SimpleInventory is found under the root,
        // after base.Start has run.
        this.enabled = (Inventory != null) && Inventory.enabled;
    }
    
    protected override void OnStart_Reload() {
        
        if(!m_Weapon.Wielded) {
            return;
        }
        
        // check if we should use long or short reloading
        if ((m_Player.CurrentWeaponAmmoCount.Get() == 0) && m_HaveReload2Anims) {
            
            // With fade-in2 at 0.4 s and reload2 at 1.2 s, reload2 is queued at 0.4 s and the
            // reload activity's AutoDuration becomes 1.2 s.
            m_Weapon.WeaponModel.GetComponent<Animation>().Play(AnimationReloadFadeIn2.name);
            vp_Timer.In(AnimationReloadFadeIn2.length, delegate() { 
                    
                m_Player.Reload.AutoDuration = AnimationReload2.length;
                m_Weapon.WeaponModel.GetComponent<Animation>().PlayQueued(AnimationReload2.name);
                
                PlayReloadSound(AnimationReload2);
                
            }, m_AnimationTimer);
            
        } else if (m_HaveReload1Anims) {
            
            if (m_ComingFromReload2) {
                m_Player.Reload.AutoDuration = AnimationReload.length;
                m_Weapon.WeaponModel.GetComponent<Animation>().CrossFade(AnimationReload.name);
                PlayReloadSound(AnimationReload);
                m_ComingFromReload2 =false;
            }
            else if (!m_Weapon.WeaponModel.GetComponent<Animation>().IsPlaying(AnimationReload.name)) {
                m_Weapon.WeaponModel.GetComponent<Animation>().Play(AnimationReloadFadeIn.name);
            
                vp_Timer.In(AnimationReloadFadeIn.length, delegate() { 
                        
                    m_Player.Reload.AutoDuration = AnimationReload.length;
                    m_Weapon.WeaponModel.GetComponent<Animation>().CrossFade(AnimationReload.name);
                    PlayReloadSound(AnimationReload);
                    
                }, m_AnimationTimer);
            }
        }
    }
    
    protected virtual void PlayReloadSound(AnimationClip anim) {
            
        if(!m_Weapon.Wielded) {
            return;
        }
        
        m_Audio.PlayOneShot(SoundReload);

        // The sound reschedules itself every clip length on m_ReloadSoundTimer until cancelled.
        // For a 0.5 s clip it plays at 0, 0.5, 1.0 s and so on. For AnimationReload2 it plays
        // once.
        if(anim != AnimationReload2) {
            vp_Timer.In(anim.length, delegate() { 
                    
                PlayReloadSound(anim);
                
            }, m_ReloadSoundTimer);
        }
    }

    protected override void OnStop_Reload() {
        
        if(!m_Weapon.Wielded) {
            return;
        }
        
        string WeaponName = m_Player.CurrentWeaponName.Get();

        // add one ammo
        if(!string.IsNullOrEmpty(WeaponName)) {
            // One round is added per completed cycle.
            m_Player.AddAmmo.Try(new object[] {WeaponName, 1});
        }
        
        // play finishing shell reload fade out if we are in reload2
        if ((m_Player.CurrentWeaponAmmoCount.Get() == 1)  && m_HaveReload2Anims && m_Weapon.WeaponModel.GetComponent<Animation>().IsPlaying(AnimationReload2.name)) {
            
            m_Weapon.WeaponModel.GetComponent<Animation>().PlayQueued(AnimationReloadFadeOut2.name);
            vp_Timer.In(AnimationReloadFadeOut2.length, delegate() { 
                    
                if (m_AbortReload) {
                    DoAbortReload();
                } else {
                    
                    // Set before TryStart so the OnStart_Reload that TryStart may trigger takes
                    // the direct cross-fade branch.
                    m_ComingFromReload2 = true;

                    // continue reloading
                    if (!m_Player.Reload.TryStart()) {
                        if (m_HaveReload1Anims) {
                            m_Weapon.WeaponModel.GetComponent<Animation>().PlayQueued(AnimationReloadFadeOut.name);
                            // The flag is reset only when the sequence ends here. Without the
                            // normal set it stays true for a later reload.
                            m_ComingFromReload2 = false;
                        }
                    }
                }
            }, m_AnimationTimer);
            
        } else if (m_AbortReload) {
            DoAbortReload();
        } else {
            // continue reloading
            if (!m_Player.Reload.TryStart() ) {
                if(m_HaveReload1Anims) {
                    m_Weapon.WeaponModel.GetComponent<Animation>().CrossFade(AnimationReloadFadeOut.name);
                    // Cancelling the sound timer stops the repeating reload sound once no further
                    // cycle starts.
                    this.m_ReloadSoundTimer.Cancel();
                }
            } 
        }
    }
    
    protected virtual void DoAbortReload() {
        
        if(!m_Weapon.Wielded) {
            return;
        }

        m_ReloadSoundTimer.Cancel();
        
        if (m_HaveReload1Anims) {
            m_Weapon.WeaponModel.GetComponent<Animation>().CrossFade(AnimationReloadFadeOut.name);
        }
        // The delay matches the fade-out, or is zero without the normal set, so firing waits until
        // the weapon has left the reload pose.
        vp_Timer.In(m_HaveReload1Anims ? AnimationReloadFadeOut.length : 0, delegate() { 
                
            if (m_FireWhenDoneReloading) {
                if (m_Player.Attack.TryStart()) {
                    m_Player.Attack.Start(0.1f);  
                }
            }
            // The flags are cleared only once the fade-out, if any, has finished, so a fire request
            // made during the fade-out is still honoured.
            m_AbortReload = false;
            m_FireWhenDoneReloading = false;
        });  
    }
    
    protected virtual bool CanStart_Attack() {
        
        // Each set is checked only when all of its clips exist. The IsPlaying calls match clips by
        // name on the weapon model's Animation.
        if (m_HaveReload1Anims) {
            if (m_Weapon.WeaponModel.GetComponent<Animation>().IsPlaying(AnimationReload.name) ||
                m_Weapon.WeaponModel.GetComponent<Animation>().IsPlaying(AnimationReloadFadeIn.name) ||
                 m_Weapon.WeaponModel.GetComponent<Animation>().IsPlaying(AnimationReloadFadeOut.name)) {
                 
                return false;
            }
        }
        if (m_HaveReload2Anims) {
            if (m_Weapon.WeaponModel.GetComponent<Animation>().IsPlaying(AnimationReload2.name) ||
                m_Weapon.WeaponModel.GetComponent<Animation>().IsPlaying(AnimationReloadFadeIn2.name) ||
                 m_Weapon.WeaponModel.GetComponent<Animation>().IsPlaying(AnimationReloadFadeOut2.name)) {
                 
                return false;
            }
        }

        return true;
    }
    
    protected virtual bool CanStart_Zoom() {
        
        // Zoom is refused for as long as the reload activity is active, not only while a reload
        // clip plays.
        return !(m_Player.Reload.Active);
    }
    
    protected virtual void OnFailStart_Attack() {
        
        Debug.Log(Time.time);
        if(!m_Weapon.Wielded) {
            return;
        }
            
        // We are reloading, abort it first
        m_AbortReload = true;
        // The abort takes effect at the end of the current shell, when OnStop_Reload sees the
        // flag, and the fire follows after the fade-out.
        m_FireWhenDoneReloading = true;
    }
    
    protected virtual void OnFailStart_Zoom() {
        
        if(!m_Weapon.Wielded) {
            return;
        }
        
        // Zoom only aborts; unlike a failed attack it requests no fire afterwards.
        m_AbortReload = true;
    }

    protected virtual void OnStop_SetWeapon() {
        
        AnimationClip tmp = m_Weapon.WeaponModel.GetComponent<Animation>().clip;
        // The default clip is swapped for the "firepump" state's clip, which is null if no such
        // state exists, so the null check skips sampling.
        m_Weapon.WeaponModel.GetComponent<Animation>().clip = m_Weapon.WeaponModel.GetComponent<Animation>()["firepump"]?.clip;
        
        if (m_Weapon.WeaponModel.GetComponent<Animation>().clip != null) {
            // Rewind, Play and Sample pose the model at the first frame of the pump clip, and Stop
            // halts it there. The default clip is then restored.
            m_Weapon.WeaponModel.GetComponent<Animation>().Rewind();
            m_Weapon.WeaponModel.GetComponent<Animation>().Play();
            m_Weapon.WeaponModel.GetComponent<Animation>().Sample();
            m_Weapon.WeaponModel.GetComponent<Animation>().Stop();
        }
        
        m_Weapon.WeaponModel.GetComponent<Animation>().clip = tmp;
    }
}
