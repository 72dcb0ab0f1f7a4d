/*
 * Gives a character an automatic emergency skill and an F-key mine throw. When a hostile bullet
 * hits the character at low health, incoming damage is nulled for skill[0].actime and a heal of 30
 * ticks starts. Update drives the heal, one tick per 0.1 s, while onHealing is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Character3Skill : UseSkills {
    [HideInInspector]
    public bool onHealing = false;
    int count = 0;
    float timer = 0f;

    private void Update() {

        // The heal ticks at most every 0.1 s whatever the frame rate. That gives 30 points over
        // about 3 seconds.
        if(onHealing && Time.time - timer >= 0.1f) {
            Heal();
        }

        if(Input.GetKeyDown(KeyCode.F) && timer2 <= 0 && attr.canUseSkills == true) {
            Skill2();
        }
    }

    private void OnTriggerEnter(Collider other) {
        // The skill triggers only for a bullet owned by another tag, with health below 20% of max
        // and skill 1 off cooldown. For example, at max 100 it needs under 20 health.
        if(other.gameObject.CompareTag("Bullet") && other.gameObject.GetComponent<Bullet>().belongTo != gameObject.tag
            && attr.curHealth<(attr.maxHealth*0.2f) && timer1 <= 0 && attr.canUseSkills == true) {
            Skill1();
        }
    }

    private void Skill1() {
        timer1 = skill[0].cd;
        // Zeroing both damage factors nulls incoming damage until Recover restores them from
        // attrBackup.
        attr.injuredMagnification = 0;
        attr.injuredEnhance = 0;
        StartCoroutine(Recover());

        // Resetting the tick count and the last-tick time restarts a full 30-point heal.
        count = 0;
        timer = Time.time;
        onHealing = true;
    }
    IEnumerator Recover() {
        yield return new WaitForSeconds(skill[0].actime);

        attr.injuredMagnification = attrBackup.injuredMagnification;
        attr.injuredEnhance = attrBackup.injuredEnhance;
    }
    void Heal() {
        timer = Time.time;
        count++;
        attr.curHealth++;
        if(count >= 30) {
            onHealing = false;
        }
    }

    private void Skill2() {
        GameObject mine = ObjectPool.Instance.CreateObj(skill[1].obj, attr.weapon.position, Quaternion.identity);

        // The mine is pushed forward with a slight upward lift so that it arcs away from the
        // character.
        mine.GetComponent<Rigidbody>().AddForce((attr.weapon.forward + Vector3.up * 0.3f) * 500f);
        timer2 = skill[1].cd;

    }
}
