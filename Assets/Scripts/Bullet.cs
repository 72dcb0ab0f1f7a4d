/*
 * A pooled projectile. BulletInit must run after each spawn to set its stats, restart its lifetime
 * timer, clear the old trail and randomise its sound. The bullet moves forward in local space
 * every frame. Hitting an Obstacle1–Obstacle5 tag either lets it pass with less damage or recycles
 * it. Any other collider on layer 10 whose tag differs from belongTo receives the damage, and the
 * bullet is recycled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 子弹脚本
public class Bullet : MonoBehaviour
{
    float flySpeed; // 子弹飞行速度
    float lifeTime; // 子弹存在时间
    int penetration; // 子弹穿透力
    float damage; //子弹伤害
    float damageMagnification;// 子弹伤害增强系数
    float damageEnhance; // 子弹伤害提升值
    // 子弹说明
    [HideInInspector] public string belongTo;
    [HideInInspector] public AudioSource audioSource;
    // 初始化子弹
    public void BulletInit(float fS, float lT, int pe, float da, float dM, float dE, string bT)
    {
        flySpeed = fS;
        lifeTime = lT;
        penetration = pe;
        damage = da;
        damageMagnification = dM;
        damageEnhance = dE;
        belongTo = bT;
        // 子弹寿命到结束其生命
        StartCoroutine("KeepFlying");
        // 子弹初始化，之前的轨迹就不要了。
        GetComponent<TrailRenderer>().Clear();
        audioSource = GetComponent<AudioSource>();
        // 没有收音机就创建一个添加上
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        // Seeding with the frame count gives every bullet started in the same frame the same
        // volume and pitch.
        Random.InitState(Time.frameCount);
        audioSource.volume = Random.Range(0.5f, 1f);
        audioSource.pitch = Random.Range(0.8f, 1.2f);
    }
    IEnumerator KeepFlying()
    {
        yield return new WaitForSeconds(lifeTime);
        BulletDestory();
    }
    public virtual void BulletDestory()
    {
        ObjectPool.Instance.Recycle(gameObject);
    }
    // Update is called once per frame
    void Update()
    {
        Move();
    }
    // 子弹飞行
    public virtual void Move()
    {
        transform.Translate(Vector3.forward * flySpeed * Time.deltaTime, Space.Self);
    }
    // 穿透力判断
    private bool Penetrate(int penetration_other)
    {
        bool result = false;
        Random.InitState(Time.frameCount);
        float roll = Random.Range(0f, 10f);
        // The roll runs from 0 to 10 and passes when it is at most twice the penetration margin.
        // Penetration 5 against level 1 gives a threshold of 8, about an 80% chance. Penetration 1
        // against level 1 gives 0, so only an exact 0 roll passes. A negative margin never passes.
        if (roll <= (penetration - penetration_other) * 2)
        {
            result = true;
        }

        return result;
    }
    // 穿透减伤
    private void DamageReduce(int penetration_other)
    {
        // Scales damage by 0.2 per point of margin: penetration 5 against level 1 keeps 0.8 of the
        // damage, and 3 against 1 keeps 0.4. Each obstacle passed compounds the cut.
        damage *= (penetration - penetration_other) * 0.2f;
    }
    private void OnTriggerEnter(Collider other)
    {
        bool hitWall = true;
        int obstacleLevel = 0;
        // 触碰到遮挡物，判断子弹穿透力，不造成伤害
        switch (other.gameObject.tag)
        {
            case "Obstacle1":
                obstacleLevel = 1;
                break;
            case "Obstacle2":
                obstacleLevel = 2;
                break;
            case "Obstacle3":
                obstacleLevel = 3;
                break;
            case "Obstacle4":
                obstacleLevel = 4;
                break;
            case "Obstacle5":
                obstacleLevel = 5;
                break;
            default:
                hitWall = false;
                break;
        }
        if (hitWall)
        {
            if (Penetrate(obstacleLevel))
            {
                DamageReduce(obstacleLevel);
            }
            else
            {
                BulletDestory();
            }
        }
        // 如果子弹碰到的是除遮挡物、本体外、碰撞层为敌人，且该对象有脚本，则受伤
        else if (other.gameObject.tag != this.belongTo && other.gameObject.layer == 10)
        {
            // This assigns instead of adding, so if two bullets hit before the target's Update,
            // only the last value is applied.
            other.gameObject.GetComponent<Attributes>().getInjured = this.damageMagnification * this.damage + damageEnhance;
            BulletDestory();
        }
    }
}
