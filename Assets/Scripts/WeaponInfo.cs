using UnityEngine;


public class WeaponInfo{
    public int id;                  //武器ID
    public string name;             //武器名
    public float damage;           //伤害
    public float fireInterval;      //射发间隔
    public float reloadTime;        //弹夹装填时间
    public float bulletOffset;      //子弹扩散角度

    public int maxBullets;          //最大子弹数
    /// <summary>
    /// -1 means unlimited reserve for Reload and the HUD.
    /// </summary>
    public int maxReserve;          //最大备弹数

    public float flySpeed;         //子弹飞行速度
    public float lifeTime;          //子弹寿命
    public int penetration;         //穿透值

    public float damageMagnification;//伤害倍率增益
    public float damageEnhance;     //伤害直接增益

    /// <summary>
    /// Shallow copy is enough because every field is a value or a string.
    /// </summary>
    public WeaponInfo Clone() {
        return MemberwiseClone() as WeaponInfo;
    }
}
