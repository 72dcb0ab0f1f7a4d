/*
 * Shared base for characters: it holds health, movement, weapon slots and the flags that gate
 * firing, reloading and skills, and subclasses call its protected helpers from their own Update.
 * Damage is never applied at impact; a bullet writes getInjured and the subclass later calls
 * GetHurt.
 */
using UnityEngine;

public class Attributes : MonoBehaviour
{
    [Header("最大血量")]
    public float maxHealth;
    [HideInInspector]
    public float curHealth;
    [HideInInspector]
    public bool canMove;
    [Header("移动速度")]
    public float moveSpeed;
    [Header("武器位置")]
    public Transform weapon;
    // 当前携带武器
    [HideInInspector]
    public GameObject[] Weapons;
    [HideInInspector]
    public int curWeapon;
    [HideInInspector]
    public int WeaponNum;
    [HideInInspector]
    public bool canFire;
    [HideInInspector]
    public bool canReload;
    [HideInInspector]
    public Animator anim;
    [HideInInspector]
    public bool canUseSkills;
    [HideInInspector]
    public Weapon cwp;
    [HideInInspector]
    public float getInjured;
    [Header("受伤增强系数")]
    public float injuredMagnification;
    [Header("受伤增强值")]
    public float injuredEnhance;
    // 角色开火
    protected void CharacterFire()
    {
        cwp.Fire();
    }
    // 角色重新装弹
    protected void CharacterReload()
    {
        cwp.Reload();
    }
    // 角色死亡
    protected void CharacterDeath()
    {
        // 无法移动、动作、换弹、开火
        canMove = false;
        canFire = false;
        canReload = false;
        canUseSkills = false;
        // Death returns the character to the object pool rather than destroying it.
        ObjectPool.Instance.Recycle(gameObject);
    }
    // 角色受伤
    protected void GetHurt()
    {
        // Example: getInjured 5, magnification 0.8 and bonus 1 give 5 × 0.8 + 1 = 5 health lost.
        // Zeroing getInjured afterwards stops the same hit from being applied again next frame.
        curHealth -= getInjured * injuredMagnification + injuredEnhance;
        getInjured = 0;
        anim.SetTrigger("GetHurt");
    }
    // 复制角色属性
    public Attributes Clone()
    {
        // MemberwiseClone is shallow, so the copy shares references such as cwp, anim and the
        // Weapons array with the original.
        return this.MemberwiseClone() as Attributes;
    }
}
