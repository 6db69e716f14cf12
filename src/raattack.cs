using System;
using UnityEngine;

/// <summary>
/// Serializable lets Unity save and edit these public fields wherever a raattack is a field of a
/// serialized component or asset.
/// </summary>
[Serializable]
public class raattack
{
    public Texture2D projectileDecal;
    public GameObject projectileFxPrefab;
    public GameObject projectileImpactFx;
    public GameObject projectilePrefab;
    /// <summary>
    /// These initializers only supply defaults for new instances, and serialized values replace
    /// them when loaded.
    /// </summary>
    public float decalsDestructionTime = 10f;
    public float projImpactFxDestTime = 2f;
    public float projectileDestructionTime = 2.5f;
    public float projectileLaunchTime = 0.5f;
    public float projectileVelocity = 20f;
    public float rangedAttackInterval = 1f;
    public float rangedProjectileDamage = 10f;
    public int reloadTimes = 10;
}
