/*
 * Holds the runtime state of one gun: stats copied from WeaponsInfo, magazine and reserve counts,
 * and the time of the last shot. WeaponInit loads the stats once and fills the ammo. Fire spawns
 * pooled bullets and configures them through BulletInit. Reload moves rounds from the reserve into
 * the magazine. Skills modify weapon directly and call Recover, which replaces weapon with a clone
 * of weaponBackup after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Weapon : MonoBehaviour
{
    [Header("武器ID")]
    public int id;

    [HideInInspector]
    public WeaponInfo weapon;              //武器信息
    [HideInInspector]
    public WeaponInfo weaponBackup;        //武器信息的备份

    [ReadOnly]
    public int curBullets;
    [ReadOnly]
    public int curReserve;

    [Header("枪口位置")]
    public Transform muzzle;
    [Header("挂载子弹")]
    public GameObject bullet;

    /// <summary>
    /// This holds the Time.time of the last shot.
    /// </summary>
    private float timer;                       //射击间隔时间

    [HideInInspector]
    public bool haveInit;                      //是否初始化过
    [HideInInspector]
    public string belongTo;                    //属于玩家还是敌人

    [HideInInspector]
    public AudioSource audioSource;

    public ParticleSystem[] particleSys;

    public LightCurves GunLight;

    public GameObject FireSound;

    //获取武器信息
    public WeaponInfo GetInfo() {
        weapon = WeaponsInfo.Instance.GetWeaponInfo(id);
        return weapon;
    }

    //武器初始化
    public void WeaponInit(string bT) {
        // The guard keeps repeated calls from refilling the ammo or changing the owner.
        if(haveInit) {
            return;
        }
        GetInfo();
        curBullets = weapon.maxBullets;
        curReserve = weapon.maxReserve;
        // Setting the last-shot time one interval into the past lets the first shot fire
        // immediately.
        timer = Time.time - weapon.fireInterval;
        belongTo = bT;
        haveInit = true;

        audioSource = GetComponent<AudioSource>();
        if(audioSource == null) {
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        foreach(var item in particleSys) {
            item.Stop();
        }
    }

    //子弹初始化
    public void BulletInit(Bullet blt) {
        blt.BulletInit(weapon.flySpeed, weapon.lifeTime, weapon.penetration, weapon.damage,
            weapon.damageMagnification, weapon.damageEnhance, belongTo);
    }

    /// <summary>
    /// 根据武器内容射击
    /// </summary>
    public virtual void Fire() {
        // A shot needs ammo in the magazine and at least fireInterval seconds since the previous
        // shot.
        if(curBullets > 0 && Time.time - timer >= weapon.fireInterval) {
            ObjectPool.Instance.CreateObj(FireSound.name, transform.position, Quaternion.identity);

            // Spread is a random yaw within ±bulletOffset degrees. For example, an offset of 2
            // gives −2° to 2°.
            Vector3 rot = muzzle.rotation.eulerAngles + new Vector3(0, Random.Range(-weapon.bulletOffset, weapon.bulletOffset));
            // Pitch is zeroed, so bullets fly level whatever the muzzle's tilt.
            rot.x = 0;
            //创建子弹，并且初始化子弹属性
            GameObject blt = ObjectPool.Instance.CreateObj(bullet.name, muzzle.position, Quaternion.Euler(rot));
            BulletInit(blt.GetComponent<Bullet>());

            foreach(var item in particleSys) {
                // The extra 90° turn about x aligns the particle effects with the bullet's
                // direction.
                item.transform.rotation = Quaternion.Euler(rot) *
                    Quaternion.AngleAxis(90, Vector3.right);
                item.Play(true);
            }

            GunLight.enableLight();

            timer = Time.time;
            curBullets--;
        }
    }

    public void Reload() {
        // A full magazine returns without touching the reserve.
        if(curBullets == weapon.maxBullets) {       //弹夹已经满了
            return;
        }
        if(weapon.maxReserve == -1) {               //备弹是无限的
            curBullets = weapon.maxBullets;
            return;
        }

        // For example, max 30, current 12 and reserve 10 need 18 rounds. The reserve is short, so
        // the magazine reaches 22 and the reserve drops to 0.
        int tobereloaded = weapon.maxBullets - curBullets;
        if(curReserve >= tobereloaded) {            //需要填满弹夹的子弹足够
            curReserve -= tobereloaded;
            curBullets += tobereloaded;
        }
        else {
            curBullets += curReserve;
            curReserve = 0;
        }
    }

    /// <summary>
    /// 变异引起的属性变化需要回复
    /// </summary>
    /// <param name="time">持续时间</param>
    /// <returns></returns>
    public IEnumerator Recover(float time) {
        yield return new WaitForSeconds(time);
        // Assigning a clone keeps later buffs on weapon from changing the backup.
        weapon = weaponBackup.Clone();
    }

}
