/*
 * Serializable attack settings naming object pools for projectiles or beams and the firing point.
 */
using System;

[System.Serializable]
public class Attack {

    public AttackType type;

    public AttackStyle style;

    public string projectilePoolName;

    public string laserBeamPoolName;

    public UnityEngine.Transform firingTransform;

    public Attack () {}
}
