/*
 * Gives one character a one-time passive that tightens bullet spread and shortens reload, and an
 * F-key active that temporarily boosts the current weapon's bullets until a saved copy of the
 * weapon is restored.
 */
using UnityEngine;

public class Character1Skill :UseSkills {
    private void Update() {
        // A null backup means the passive has not been applied yet. Skill1 fills the backup, so
        // the passive runs only once.
        if(attr.cwp.weaponBackup == null) {
            Skill1();
        }
        if(Input.GetKeyDown(KeyCode.F) && timer2 <= 0 && attr.canUseSkills==true) {
            Skill2();
        }
    }

    private void Skill1() {
        attr.cwp.weapon.bulletOffset *= 0.8f;
        attr.cwp.weapon.reloadTime *= 0.8f;

        // The snapshot is taken after the 0.8 scaling, so Recover restores the boosted values
        // rather than the base ones.
        attr.cwp.weaponBackup = attr.cwp.weapon.Clone();
    }

    private void Skill2() {
        //使用F技能

        attr.cwp.weapon.flySpeed *= 1.5f;
        attr.cwp.weapon.lifeTime *= 1.2f;
        // For example, a penetration of 4 becomes 6 and is clamped to 5.
        attr.cwp.weapon.penetration = Mathf.Clamp(attr.cwp.weapon.penetration + 2,1,5);
        attr.cwp.weapon.damageMagnification *= 1.5f;

        StartCoroutine(attr.cwp.Recover(skill[1].actime));

        timer2 = skill[1].cd;
    }
}
