/*
 * A skill-spawned turret taken from the object pool. On enable it reads skill slot 1 from the
 * Player's UseSkills for its duration and range, then falls under physics until its height reaches
 * the player's. Once there it becomes kinematic, picks the nearest visible enemy in range every
 * frame and fires pooled bullets at a fixed interval. It goes back to the pool when the skill time
 * runs out or after five hits from bullets not owned by the Player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArtilleryConroller : MonoBehaviour
{

    [SerializeField]
    private GameObject targetEnemy;

    [Header("枪口位置")]
    public Transform muzzle;
    private SkillInfo skill;
    [Header("攻击型无人机的子弹")]
    public GameObject bullet;
    private int health;
    private float timer;
    [SerializeField]
    private bool canFire;
    /// <summary>
    /// Seconds between shots: 0.2 s allows at most five shots per second, fewer if frames are
    /// slower.
    /// </summary>
    private float fireInterval = 0.2f;

    private void OnEnable()
    {
        GetComponent<Rigidbody>().isKinematic = false;
        skill = GameObject.FindGameObjectWithTag("Player").GetComponent<UseSkills>().skill[1];
        // Starting the timer one interval in the past lets the first shot go out on the first
        // frame after landing.
        timer = Time.time - fireInterval;
        health = 5;
        // Reset on every enable because a pooled instance keeps its previous values.
        canFire = false;
        StartCoroutine(SkillOver());
    }

    private IEnumerator SkillOver()
    {
        yield return new WaitForSeconds(skill.actime);
        Recycle();
    }

    private void Recycle()
    {
        ObjectPool.Instance.Recycle(gameObject);
    }
    private void OnTriggerEnter(Collider other)
    {
        // 如果碰到了非玩家的子弹就减少血量
        if (other.gameObject.CompareTag("Bullet") && other.gameObject.GetComponent<Bullet>().belongTo != "Player")
        {
            // Bullets owned by the Player never reach this line, so the turret ignores its own
            // shots.
            health--;
            // 血量减少如果到了0就销毁
            if (health <= 0)
            {
                Recycle();
            }
        }
    }
    // Update is called once per frame
    private void Update()
    {
        // 如果还没有落到地板上就接着落一会
        if (!canFire)
        {
            Vector3 dTrans = transform.position;
            // 如果y轴下降到玩家的y轴高度就移动和攻击
            if (dTrans.y <= GameObject.FindGameObjectWithTag("Player").transform.position.y)
            {
                canFire = true;
                // Freezing the rigidbody stops the fall at the player's height so the turret stays
                // put while firing.
                GetComponent<Rigidbody>().isKinematic = true;
            }
        }
        else
        {
            GetTarget();
            if (Time.time - timer > fireInterval)
            {
                Fire();
                timer = Time.time;
            }
        }
    }

    // 获取目标敌人
    private void GetTarget()
    {
        // 先将自身中记录的敌人清空
        targetEnemy = null;
        // 获取带有放敌人标签的对象
        GameObject[] enemys = GameObject.FindGameObjectsWithTag("Enemy");
        // 获得当前技能距离
        float cloDis = skill.actrange;

        // cloDis starts at the skill range and shrinks to each accepted distance, so the loop ends
        // holding the closest visible enemy in range, or null when none qualifies.
        for (int i = 0; i < enemys.Length; i++)
        {
            // 用距离进行判断，如果这个对象到我们碰撞盒的中心距离小于我们设置的技能距离而且是视线可见的
            float curDis = Vector3.Distance(transform.position, enemys[i].transform.position);
            if (curDis < cloDis && InView(enemys[i]))
            {
                //将这个坐标传到敌人坐标中去
                targetEnemy = enemys[i];
                cloDis = curDis;
            }
        }
    }
    // 判断到达索引的敌人是否为视线可见的
    private bool InView(GameObject tar)
    {
        bool result = false;
        Ray ray = new Ray(transform.position, tar.transform.position - transform.position);
        RaycastHit hit;
        // The ray has no length or layer mask, so only the first collider on the line counts; any
        // non-Enemy collider in front of the target makes it invisible.
        if (Physics.Raycast(ray, out hit) && hit.collider.gameObject.CompareTag("Enemy"))
        {
            result = true;
        }
        return result;
    }
    private void Fire()
    {
        // 方向改变到对应方向
        if (targetEnemy != null)
        {
            //基于一个向量的坐标，一个向量的坐标是有三个属性：x，y，z
            transform.LookAt(targetEnemy.transform);
            //绑定随机角度
            Vector3 fireRotation = muzzle.rotation.eulerAngles + new Vector3(0,Random.Range(-2f, 2f));
            GameObject go = ObjectPool.Instance.CreateObj(bullet.name, muzzle.position, Quaternion.Euler(fireRotation));
            Bullet curBullet = go.GetComponent<Bullet>();
            // Speed 60, lifetime 1 s, penetration 1, damage 5, magnification 1, bonus 0, owner
            // "Player"; each hit writes 1 × 5 + 0 = 5 into the target's getInjured.
            curBullet.BulletInit(60.0f, 1.0f, 1, 5f, 1f, 0f, "Player");
        }
    }

}
