/*
 * Each frame this finds the nearest unheld Weapon-tagged object within 3 units and labels it on
 * screen. Pressing E slots that weapon into the PlayerController's three-slot array. GetWeapon
 * places the weapon in a slot and mounts it; SetWeapon must follow, because it uses the preWeapon
 * value recorded there to hide the old weapon. SetWeapon then shows the new weapon, switches cwp
 * and restores firing and reloading.
 */
using UnityEngine;

// 当附近有其他武器时 => 武器获取脚本 => 获取距离自身最近的武器 => 显示信息为获取该武器 => 按下E键 => 获取该武器
public class ClosestWeapon : MonoBehaviour
{
    private GameObject closestWeapon; // 最近的武器
    private PlayerController plc; // 角色开火、换弹相关属性
    private int preWeapon; // 上一把武器
    private void OnGUI()
    {
        if (closestWeapon != null)
        {
            // Places the label 4 units above and 2 units along world z from the weapon.
            Vector3 point = closestWeapon.transform.position + new Vector3(0, 4.0f, 2.0f);
            Vector3 screenPoint = Camera.main.WorldToScreenPoint(point);
            // Screen coordinates count y from the bottom and GUI coordinates from the top, so y is
            // flipped.
            Vector2 pos = new Vector2(screenPoint.x, Screen.height - screenPoint.y);
            GUIStyle fontStyle = new GUIStyle()
            {
                alignment = TextAnchor.MiddleCenter,
                clipping = TextClipping.Overflow,
                stretchHeight = true,
                stretchWidth = true,
                fontSize = 20,
            };
            // A zero-size rect with overflow clipping and centred alignment centres the text on
            // that point.
            GUI.Label(new Rect(pos.x, pos.y, 0, 0), "按E拾取 " + closestWeapon.GetComponent<Weapon>().GetInfo().name, fontStyle);
        }
    }
    void Start()
    { 
        plc = GetComponent<PlayerController>();
    }

    // Update is called once per frame
    void Update()
    {
        GetClosestWeapon();
        if (Input.GetKeyDown(KeyCode.E))
        {
            GetWeapon();
            // SetWeapon runs on every E press and re-enables fire and reload, which GetWeapon may
            // have turned off even when it swapped nothing.
            SetWeapon();
        }
    }

    // 在一定距离内查找未被拿起的武器，保留距离最近的一把
    void GetClosestWeapon()
    {
        closestWeapon = null;
        // 获取带有武器标签的对象
        GameObject[] Weapons = GameObject.FindGameObjectsWithTag("Weapon");
        // 获取所有带有武器标签对象距离的最小值
        float cloDis = 3.0f;
        for(int i = 0; i < Weapons.Length; i++)
        {
            // 若武器有父对象，表示已经被拿去，则不再进行判断
            if (Weapons[i].transform.parent != null) continue;
            float curDis = Vector3.Distance(transform.position, Weapons[i].transform.position);
            if (curDis < cloDis)
            {
                cloDis = curDis;
                closestWeapon = Weapons[i];
            }
        }
    }
    private void GetWeapon()
    {
        // 如果无最近武器则无法捡起，直接返回
        if (closestWeapon == null) return;
        // 捡起时不能开火
        plc.canFire = false;
        // 捡起时不能重新装弹
        plc.canReload = false;
        // 记录上一把武器
        preWeapon = plc.curWeapon;
        // 若此时角色身上的武器未满三把
        if (plc.WeaponNum < 3)
        {
            // 则数量增加
            plc.WeaponNum++;
            // 加入等于1的位置
            if (plc.Weapons[1] == null)
            {
                plc.Weapons[1] = closestWeapon;
                plc.curWeapon = 1;
            }
            // 加入等于2的位置
            else
            {
                plc.Weapons[2] = closestWeapon;
                plc.curWeapon = 2;
            }
        }
        // 如果满三把则替换
        else
        {
            // 初始武器不能被替换
            if (plc.curWeapon == 0) return;
            // 替换下来的武器掉落
            plc.Weapons[plc.curWeapon].GetComponent<Rigidbody>().isKinematic = false;
            // 碰撞器生效
            plc.Weapons[plc.curWeapon].GetComponent<Collider>().enabled = true;
            // 脱离捡起者
            plc.Weapons[plc.curWeapon].transform.parent = null;
            // 关闭音效
            plc.Weapons[plc.curWeapon].GetComponent<AudioSource>().enabled = false;
            // 替换成新武器
            plc.Weapons[plc.curWeapon] = closestWeapon;
        }
        // 设置父对象
        plc.Weapons[plc.curWeapon].transform.parent = plc.weapon;
        // 重置位置和朝向
        plc.Weapons[plc.curWeapon].transform.SetPositionAndRotation(plc.weapon.position, plc.weapon.rotation);
        // 施加重力失效
        plc.Weapons[plc.curWeapon].GetComponent<Rigidbody>().isKinematic = true;
        // 碰撞器失效
        plc.Weapons[plc.curWeapon].GetComponent<Collider>().enabled = false;
        // 改变弹夹之类的数据
        plc.Weapons[plc.curWeapon].GetComponent<Weapon>().WeaponInit(gameObject.tag);
    }

    private void SetWeapon()
    {
        // 隐藏上一把武器
        MeshRenderer[] meshRenderers = plc.Weapons[preWeapon].GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer meshRenderer in meshRenderers)
        {
            meshRenderer.enabled = false;
        }// 重新显示新武器
        meshRenderers = plc.Weapons[plc.curWeapon].GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer meshRenderer in meshRenderers)
        {
            meshRenderer.enabled = true;
        }
        // 关闭上一把武器的音效背景。打开新武器的音效背景。方便与角色同步。
        plc.Weapons[preWeapon].GetComponentInChildren<AudioSource>().enabled = false;
        plc.Weapons[plc.curWeapon].GetComponentInChildren<AudioSource>().enabled = true;
        // 修改开火和换弹权限
        plc.cwp = plc.Weapons[plc.curWeapon].GetComponent<Weapon>();
        plc.canFire = true;
        plc.canReload = true;
    }
}
