/*
 * Gives a character an F-key area skill that stops enemies within skill[1].actrange from firing
 * and makes them take more damage for skill[1].actime. The skill costs 30% of current health. Each
 * kill refills part of the magazine. The targets list carries the affected enemies from Skill2 to
 * Recover, which undoes the changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Character5Skill : UseSkills {
    List<GameObject> targets = new List<GameObject>();

    private void Update() {
        if(Input.GetKeyDown(KeyCode.F) && timer2 <= 0 && attr.canUseSkills == true) {
            Skill2();
        }
    }

    private void KillEnemy() {
        // The refill is 5% of the magazine, truncated. For example, a max of 30 gives 1.5, which
        // becomes 1. The clamp keeps the count within 0 to max.
        attr.cwp.curBullets += (int)(attr.cwp.weapon.maxBullets * 0.05f);
        attr.cwp.curBullets = Mathf.Clamp(attr.cwp.curBullets, 0, attr.cwp.weapon.maxBullets);
    }

    private void Skill2() {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        // Both positions are flattened to y = 0, so the range check measures horizontal distance
        // only.
        Vector3 pos = transform.position - Vector3.up * transform.position.y;
        foreach(GameObject enemy in enemies) {
            Vector3 newpos = enemy.transform.position - Vector3.up * enemy.transform.position.y;

            if(Vector3.Distance(pos,newpos) <= skill[1].actrange) {
                enemy.GetComponent<Attributes>().canFire = false;
                // This +0.5 is matched by the −0.5 in Recover, so an enemy returns to its previous
                // value.
                enemy.GetComponent<Attributes>().injuredMagnification += 0.5f;
                targets.Add(enemy);
            }
        }

        // The cost is a fraction of current health, so it never reaches zero by itself. For
        // example, 50 becomes 35.
        attr.curHealth *= 0.7f;
        timer2 = skill[1].cd;
        StartCoroutine(Recover());
    }

    IEnumerator Recover() {
        yield return new WaitForSeconds(skill[1].actime);
        foreach(GameObject item in targets) {
            item.GetComponent<Attributes>().injuredMagnification -= 0.5f;
            item.GetComponent<Attributes>().canFire = true;
        }
        // Clearing the list keeps the next cast from undoing its effects on enemies twice.
        targets.Clear();
    }
}
