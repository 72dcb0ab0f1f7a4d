/*
 * Gives a character a passive that raises health and speed once, and an F-key active that trades
 * extra damage taken for speed and firepower. When the active ends, the character is briefly
 * stunned. Weapon stats come back through the weapon's own Recover. Speed and injury values come
 * back from attrBackup in Recover1, which then chains Recover2 for the one-second stun.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Character2Skill :UseSkills {
    bool passiveOnUsing = false;

    private void Update() {        

        // This runs on the first Update only. The flag keeps the passive multipliers from
        // compounding every frame.
        if(!passiveOnUsing) {
            Skill1();
            passiveOnUsing = true;
        }

        if(attr.cwp.weaponBackup == null) {
            attr.cwp.weaponBackup = attr.cwp.weapon.Clone();
        }

        if(Input.GetKeyDown(KeyCode.F) && timer2 <= 0 && attr.canUseSkills == true) {
            Skill2();
        }
    }

    private void Skill1() {
        attr.maxHealth *= 1.5f;
        // Scaling current health by the same factor keeps the health fraction unchanged. For
        // example, 80/100 becomes 120/150.
        attr.curHealth *= 1.5f;
        attr.moveSpeed *= 1.2f;

        // The backup includes the passive boosts, so Recover1 restores the boosted moveSpeed and
        // not the original one.
        attrBackup = attr.Clone();
    }

    private void Skill2() {

        attr.moveSpeed *= 1.2f;
        attr.injuredMagnification *= 1.2f;
        attr.injuredEnhance += 5;
        attr.cwp.weapon.fireInterval *= 0.8f;
        attr.cwp.weapon.damageMagnification *= 1.2f;
        attr.cwp.weapon.damageEnhance += 10;

        StartCoroutine(attr.cwp.Recover(skill[1].actime));
        StartCoroutine(Recover1());
        timer2 = skill[1].cd;
    }

    IEnumerator Recover1() {
        yield return new WaitForSeconds(skill[1].actime);

        attr.moveSpeed = attrBackup.moveSpeed;
        attr.injuredMagnification = attrBackup.injuredMagnification;
        attr.injuredEnhance = attrBackup.injuredEnhance;
        // After the buff ends, firing and movement are blocked for one second by Recover2.
        attr.canFire = false;
        attr.canMove = false;
        StartCoroutine(Recover2());
    }
    IEnumerator Recover2() {
        yield return new WaitForSeconds(1);
        attr.canFire = true;
        attr.canMove = true;
    }
}
