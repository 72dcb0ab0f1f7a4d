/*
 * Provides the base that each character's skill script extends. At Start it loads the two skills
 * named by skill1 and skill2 from SkillsInfo, takes the character's Attributes (adding one if
 * missing) and snapshots them into attrBackup. timer1 and timer2 count down each fixed step, and
 * the remaining times are sent to the UIController on every step. Subclasses start a skill by
 * setting its timer to the skill's cd, and allow casting only while the timer is at or below zero.
 */
using UnityEngine;

public enum SkillMode {
    initiative,
    passive
}

public class UseSkills : MonoBehaviour
{

    [Header("角色的技能ID")]
    public int skill1;
    [Header("角色的技能ID")]
    public int skill2;

    [HideInInspector]
    public SkillInfo[] skill;
    protected Attributes attr;            //角色属性
    protected Attributes attrBackup;      //角色属性的备份

    protected float timer1;               //技能1的冷却时间
    protected float timer2;               //技能2的冷却时间

    UIController ui;                      //UI界面

    private void Start() {
        GetSkills();
        ui = FindObjectOfType<UIController>();
        attr = GetComponent<Attributes>();
        if(attr == null) {
            attr = gameObject.AddComponent<Attributes>();
        }

        // Subclasses restore buffed values from this snapshot and may replace it after applying a
        // passive.
        attrBackup = attr.Clone();

        timer1 = timer2 = 0.0f;
    }

    /// <summary>
    /// 通过技能信息读取所有技能，用于其他调用
    /// </summary>
    /// <returns>返回技能</returns>
    public SkillInfo[] GetSkills() {
        skill = new SkillInfo[2];
        skill[0] = SkillsInfo.Instance.GetSkillInfo(skill1);
        skill[1] = SkillsInfo.Instance.GetSkillInfo(skill2);
        return skill;
    }

    //用于技能计时
    private void FixedUpdate() {
        if(timer1 > 0) {
            // The fixed 0.02 decrement matches seconds only at a 0.02 s fixed timestep. At that
            // rate a 10 s cooldown takes 500 steps.
            timer1 -= 0.02f;
        }
        if(timer2 > 0) {
            timer2 -= 0.02f;
        }

        ui.SetMask(timer1, timer2);

    }

}
