/*
 * A pooled healing drone using skill slot 1 from the player's UseSkills. It pushes toward a point
 * one unit above the player whenever it is farther than the skill range. Within range it heals 1
 * health every 0.2 s and multiplies the player's injuredMagnification by 0.8. flag records whether
 * that cut is applied, so leaving range divides it back out. While Character3Skill.onHealing is
 * true the cut is not applied. The drone is recycled after the skill time or five enemy bullets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DroneController : MonoBehaviour
{
    private GameObject Player;
    private SkillInfo skill;
    [Header("无人机移动速度")]
    public float flySpeed;
    private Rigidbody rig;
    private Attributes attr;
    private float dis;
    private float timer;
    private bool flag;
    private int health;

    private void OnEnable()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
        skill = Player.GetComponent<UseSkills>().skill[1];
        rig = GetComponent<Rigidbody>();
        attr = Player.GetComponent<Attributes>();
        timer = Time.time;
        flag = true;
        health = 5;
        StartCoroutine(SkillOver());
    }

    void Update()
    {
        // 保持在玩家身边漂浮
        Follow();
        if (dis <= skill.actrange)
        {
            Heal();
            if (!Player.GetComponent<Character3Skill>().onHealing && flag)
            {
                // Multiplying by 0.8 and later dividing by 0.8 round-trips the value: 1 becomes
                // 0.8 and then 1 again.
                attr.injuredMagnification *= 0.8f;
                flag = false;
            }
        }
        else if (!Player.GetComponent<Character3Skill>().onHealing && !flag)
        {
            attr.injuredMagnification /= 0.8f;
            flag = true;
        }
        // 处于回血状态则不更新
        if (Player.GetComponent<Character3Skill>().onHealing)
        {
            // Forcing flag true while onHealing means the 0.8 cut is applied again on the first
            // in-range frame after healing ends.
            flag = true;
        }
    }
    private void Follow()
    {
        Vector3 dTrans = transform.position;
        Vector3 pTrans = Player.transform.position + Vector3.up;
        dis = Vector3.Distance(dTrans, pTrans);
        // 保持与玩家小于设置的技能距离，若小于则自由漂浮，否则向玩家移动
        if (dis > skill.actrange)
        {
            // The force grows with the distance vector, so the drone is pulled harder the farther
            // it drifts.
            rig.AddForce((pTrans - dTrans) * flySpeed);
        }
    }
    // 技能结束回复周围受伤增强系数
    private void Recycle()
    {
        // Restores the magnification when the drone ends within range, where the cut was last
        // applied.
        if (dis <= skill.actrange)
        {
            attr.injuredMagnification /= 0.8f;
        }
        ObjectPool.Instance.Recycle(gameObject);
    }
    private IEnumerator SkillOver()
    {
        yield return new WaitForSeconds(skill.actime);
        Recycle();
    }

    // 增加玩家血量
    private void Heal()
    {
        // 如果计时大于0.2就生命值加1
        if (Time.time - timer > 0.2f)
        {
            attr.curHealth++;
            timer = Time.time;
        }
        // Clamping after every call keeps health between 0 and maxHealth even when healing
        // overshoots.
        attr.curHealth = Mathf.Clamp(attr.curHealth, 0, attr.maxHealth);
    }
    private void OnTriggerEnter(Collider other)
    {
        // 如果碰到了子弹，子弹必须是敌人发出的，就将子弹回收减少自身血量
        if (other.gameObject.CompareTag("Bullet") && other.gameObject.GetComponent<Bullet>().belongTo == "Enemy")
        {
            // The enemy bullet is recycled here so it cannot go on to hit anything else.
            ObjectPool.Instance.Recycle(other.gameObject);
            health--;
            if (health <= 0)
            {
                Recycle();
            }
        }
    }
}
