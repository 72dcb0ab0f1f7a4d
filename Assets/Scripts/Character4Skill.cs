/*
 * Gives a character an F-key skill that launches a turret from the pooled objects. The skill's
 * cooldown is cleared after every ten recorded kills, counted by KillEnemy.
 */
using UnityEngine;

public class Character4Skill : UseSkills {
    int count = 0;

    private void Update() {
        // Ten kills reset skill 2's cooldown and start the count again.
        if(count >= 10) {
            timer2 = 0;
            count = 0;
        }

        if(Input.GetKeyDown(KeyCode.F) && timer2 <= 0 && attr.canUseSkills == true) {
            Skill2();
        }
    }

    private void KillEnemy() {
        count++;
    }

    private void Skill2() {
        GameObject turret = ObjectPool.Instance.CreateObj(skill[1].obj, attr.weapon.position + attr.weapon.forward * 2, Quaternion.identity);

        // The turret gets a small forward-and-up push from two units in front of the weapon.
        turret.GetComponent<Rigidbody>().AddForce((attr.weapon.forward + Vector3.up) * 10);
        timer2 = skill[1].cd;
    }
}
