using UnityEngine;
using Cinemachine;

/// <summary>
/// A boss enemy built on Attributes. OnEnable resets its stats and one-weapon array and calls
/// changeSpeed every second to draw a new speedmul between 0 and 1. Update fires on a timer,
/// reloads when empty and handles death with a camera impulse. It also applies pending damage and
/// walks toward the player with a sideways drift set by speedmul.
/// </summary>
public class boss : Attributes
{
    Rigidbody rb;
    public Transform player;
    public Room room;
    float speedmul;
    public GameObject boom;
    private float timer;
    private float Einterval;

    private void OnEnable()
    {
        MonsterInit();
        timer = Time.time;
        // The first shot comes 2 s after enable; later intervals are redrawn in the range 0.5 to
        // 0.7 s.
        Einterval = 2f;
    }

    private void MonsterInit()
    {
        curHealth = maxHealth;
        canMove = true;
        getInjured = 0;
        rb = GetComponent<Rigidbody>();
        if (rb == null)
        {
            rb = gameObject.AddComponent<Rigidbody>();
        }
        anim = GetComponentInChildren<Animator>();
        speedmul = 1;
        // Starts 1 s after enable and repeats every second.
        InvokeRepeating("changeSpeed", 1, 1);
        Weapons = new GameObject[1];
        Weapons[0] = weapon.GetChild(0).gameObject;
        curWeapon = 0;
        WeaponNum = 1;
        cwp = Weapons[0].GetComponent<Weapon>();
        cwp.WeaponInit(gameObject.tag);
        canFire = true;
        canReload = true;
    }
    // Update is called once per frame
    void Update()
    {

        if (canFire && Time.time - timer >= Einterval)
        {
            CharacterFire();
            timer = Time.time;
            UnityEngine.Random.InitState(Time.frameCount);
            // Seeding with the frame count makes the next interval depend on the frame number the
            // shot happened on.
            Einterval = UnityEngine.Random.Range(0.5f, 0.7f);
        }
        if (cwp.curBullets == 0 && canReload)
        {
            if (cwp.curReserve > 0 || cwp.weapon.maxReserve == -1)
            {
                CharacterReload();
            }
        }
        // This block runs every frame until the delayed Destroy removes the boss after 1 s; the
        // death is counted on the first pass only, while the model is still shown.
        if (curHealth <= 0)
        {
            canFire = false;
            if (anim.gameObject.activeSelf)
            {
                EnemyDeath();
                room.destoryEnemy();
            }
            anim.gameObject.SetActive(false);
            Destroy(gameObject, 1);
            boom.SetActive(true);
            // The impulse source is removed after 0.3 s, so the check below emits an impulse on
            // every frame until then.
            Destroy(boom.GetComponent<CinemachineImpulseSource>(), 0.3f);
            if (boom.GetComponent<CinemachineImpulseSource>())
            {
                boom.GetComponent<CinemachineImpulseSource>().GenerateImpulse();
            }
        }
        if (getInjured > 0)
        {
            GetHurt();
        }
        // The player is looked up by tag each frame, so the public field is overwritten whatever
        // the Inspector set.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        // 敌人面朝玩家
        Vector3 target = player.position;
        target.y = transform.position.y;
        transform.LookAt(target);
        // 敌人朝向玩家移动
        transform.position += (player.position - transform.position).normalized * moveSpeed * Time.deltaTime * speedmul + transform.right * (1 - speedmul - 0.5f) * moveSpeed * Time.deltaTime;
        // Maps speedmul 0–1 to an animation speed of 0.5–1.
        anim.speed = speedmul * 0.5f + 0.5f;
    }
    private void changeSpeed()
    {
        speedmul = UnityEngine.Random.value;
    }
    private void EnemyDeath() //判断能量条是否恢复；
    {
        GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
        // Only a player with Character4Skill or Character5Skill receives the KillEnemy message.
        if (playerObject.GetComponent<Character4Skill>() != null)
        {
            playerObject.SendMessage("KillEnemy");
        }
        else if (playerObject.GetComponent<Character5Skill>() != null)
        {
            playerObject.SendMessage("KillEnemy");
        }
    }
}
