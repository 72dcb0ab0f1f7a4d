/*
 * Runs the in-game HUD and the pause menu. Every frame it switches between the player and menu
 * cameras and the menu UI according to Inmenu, enables or disables the PlayerController to match,
 * and refreshes the ammo text and health bar. UseSkills pushes cooldowns into SetMask each physics
 * step. SetMask relies on the skills array that SetIcon fills in Start. PlotManager calls Unlock
 * to show a five-second unlock notice.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class UIController : MonoBehaviour
{
    public GameObject Character;             //角色

    public Image Skill1_icon;      //技能1的图标
    public Image Skill2_icon;      //技能2的图标
    public Image Skill1_cd;        //技能1的冷却缓存
    public Image Skill2_cd;        //技能2的冷却缓存


    [SerializeField] private Text CD1;          //技能1的倒计时
    [SerializeField] private Text CD2;          //技能2的倒计时
    [SerializeField] private Text wname;        //武器名字
    [SerializeField] private Text bltandres;    //子弹弹夹和备弹数

    
    public GameObject playerCam;            //角色的相机
    public GameObject MenuCam;              //菜单位置的相机

    public bool Inmenu;
    public PlayerController pc;
    public GameObject Ui;                   //UI界面
    public GameObject unlock;               //剧情解锁提示
    public GameObject BossHealth;           //Boss血量
    public GameObject PlayerHealth;         //角色血量

    /// <summary>
    /// This holds the player's two skills. It is filled by SetIcon and read by SetMask for each
    /// skill's full cooldown.
    /// </summary>
    SkillInfo[] skills;

    // Start is called before the first frame update
    void Start()
    {
        Character = GameObject.FindGameObjectWithTag("Player");
        SetIcon();
    }

    /// <summary>
    /// 设置游戏是否暂停
    /// </summary>
    /// <param name="_in"></param>
    public void changeInmenu(bool _in) {
        // The value is applied by the next Update, which reapplies cameras, UI and player control
        // from Inmenu.
        Inmenu = _in;
    }

    /// <summary>
    /// 设置技能冷却UI
    /// </summary>
    /// <param name="cd1">技能1剩余冷却时间</param>
    /// <param name="cd2">技能2剩余冷却时间</param>
    public void SetMask(float cd1, float cd2) {
        // The countdown text is shown with two decimals only while time remains.
        if(cd1 > 0) {
            CD1.text = cd1.ToString("f2");
        }
        else {
            CD1.text = string.Empty;
        }
        if(cd2 > 0) {
            CD2.text = cd2.ToString("f2");
        }
        else {
            CD2.text = string.Empty;
        }

        // The fill is the fraction of cooldown remaining. For example, 3 s left of a 10 s cooldown
        // gives 0.3. The check on cd > 0 avoids dividing by zero.
        if(skills[0].cd > 0) {
            Skill1_cd.fillAmount = Mathf.Clamp(cd1 / skills[0].cd, 0, 1);
        }
        else {
            Skill1_cd.fillAmount = 0;
        }
        if(skills[1].cd > 0) {
            Skill2_cd.fillAmount = Mathf.Clamp(cd2 / skills[1].cd, 0, 1);
        }
        else {
            Skill2_cd.fillAmount = 0;
        }
    }

    // Update is called once per frame
    void Update()
    {
        //ESC暂停游戏
        if(Input.GetKeyDown(KeyCode.Escape)) {
            // Escape toggles the menu. The camera and UI states below follow this flag in the same
            // frame.
            Inmenu = !Inmenu;
        }

        //相机、UI界面设置
        MenuCam.SetActive(Inmenu);
        playerCam.SetActive(!Inmenu);
        Ui.SetActive(Inmenu);

        if (pc == null)                 //获取角色控制
            pc = Character.GetComponent<PlayerController>();
        pc.enabled = !Inmenu;           //是否处于暂停
        
        SetBullet();
        SetPlayerHealth();
    }

    /// <summary>
    /// 返回主界面
    /// </summary>
    public void returnMainScene() {
        // Build index 0 is loaded as the main scene.
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// 设置技能图标
    /// </summary>
    void SetIcon() {
        // GetSkills rebuilds the skill array on the player's UseSkills and returns it, so the
        // icons and SetMask use the same skill ids.
        skills = Character.GetComponent<UseSkills>().GetSkills();
        Skill1_icon.sprite = (Sprite)Resources.Load(skills[0].icon, typeof(Sprite));
        Skill2_icon.sprite = (Sprite)Resources.Load(skills[1].icon, typeof(Sprite));
    }

    /// <summary>
    /// 检查玩家是否可控制 转换控制状全部状态
    /// </summary>
    public void PlayerCanControl() {
        Attributes attr = GameObject.FindGameObjectWithTag("Player").GetComponent<Attributes>();
        // Each flag is flipped rather than set. A second call therefore restores the previous
        // state.
        attr.canFire = !attr.canFire;
        attr.canReload = !attr.canReload;
        attr.canUseSkills = !attr.canUseSkills;
    }

    /// <summary>
    /// 显示剧情解锁
    /// </summary>
    public void Unlock() {
        unlock.SetActive(true);
        StartCoroutine(Disappear());
    }

    /// <summary>
    /// 5s后消失
    /// </summary>
    /// <returns></returns>
    IEnumerator Disappear() {
        yield return new WaitForSeconds(5);
        unlock.SetActive(false);
    }

    /// <summary>
    /// 设置武器的弹夹和备弹UI
    /// </summary>
    void SetBullet() {
        Weapon wp = Character.GetComponent<Attributes>().cwp;
        wname.text = wp.weapon.name;
        bltandres.text = wp.curBullets + "   /   ";
        // A maxReserve of −1 means unlimited reserve ammo.
        if (wp.weapon.maxReserve == -1)     //备弹无限则显示无限符号
            bltandres.text += "∞";
        else
            bltandres.text += wp.curReserve;
    }

    void SetPlayerHealth(){
        RectTransform rt = PlayerHealth.transform.GetChild(0).GetComponent<RectTransform>();
        Image img = PlayerHealth.transform.GetChild(0).GetComponent<Image>();
        // The bar's width is the health fraction times the frame's width. For example, 50/100
        // health in a 200-wide frame gives 100.
        rt.sizeDelta = new Vector2(pc.curHealth / pc.maxHealth * PlayerHealth.GetComponent<RectTransform>().rect.width, rt.rect.height);
    }
}
