/*
 * The player character, built on Attributes. Start prepares health, the three-slot weapon array
 * with the mount's first child in slot 0, the Weapon component, the CharacterController and the
 * Animator. Each Update handles the debug keys and aims by raycasting the mouse onto the
 * AimShootPlant layer. It also moves relative to the camera, feeds facing-relative directions to
 * the animator, fires, starts reloads and cycles weapons. Death, pending damage and the health
 * clamp come last. The reload branch only blocks firing, plays the sound and sets the Reload
 * trigger; the ammo refill runs in the public reload method.
 */
using UnityEngine;

// 角色脚本
public class PlayerController : Attributes
{
    // 角色移动载体
    private CharacterController chc;
    // 射击目标，与射击放置武器有关
    private Vector3 target;

    void Start()
    {
        PlayerInit();
    }
    // 角色初始化
    void PlayerInit()
    {
        curHealth = maxHealth;
        canMove = true;
        // Three slots match the limit that ClosestWeapon enforces when picking up weapons.
        Weapons = new GameObject[3];
        // 角色初始携带武器
        Weapons[0] = weapon.GetChild(0).gameObject;
        cwp = Weapons[0].GetComponent<Weapon>();
        if (cwp == null)
        {
            cwp = Weapons[0].AddComponent<Weapon>();
        }
        cwp.WeaponInit(gameObject.tag);
        Weapons[0].transform.SetPositionAndRotation(weapon.position, weapon.rotation);
        WeaponNum = 1;
        curWeapon = 0;
        canFire = true;
        canReload = true;
        canUseSkills = true;
        getInjured = 0;
        chc = GetComponent<CharacterController>();
        if (chc == null)
        {
            chc = gameObject.AddComponent<CharacterController>();
        }
        anim = GetComponentInChildren<Animator>();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F1))
        {
            // With magnification 0, GetHurt subtracts only injuredEnhance; F2 restores the factor
            // to 1.
            injuredMagnification = 0;
        }
        if (Input.GetKeyDown(KeyCode.F2))
        {
            injuredMagnification = 1;
        }
        if (Input.GetKeyDown(KeyCode.F3))
        {
            // Marks the room the player is in as clean, through the object named mgr.
            GameObject.Find("mgr").GetComponent<RoomMgr>().playerInRoom.clean = true;
        }
        // 射击相关操作
        AimAt();
        // 照相机射线设置到枪口，与地板重合点为射击目标，角色朝向射击目标，移动相关
        PlayerMove();
        // 按下鼠标左键 && 允许射击
        if (Input.GetMouseButton(0) && canFire)
        {
            // Animation
            anim.SetBool("Fire", true);
            CharacterFire();
        }
        // 按下R换弹且当前子弹小于可装填数 || 当前子弹数等于0
        if ((Input.GetKeyDown(KeyCode.R) && cwp.curBullets < cwp.weapon.maxBullets) || cwp.curBullets == 0)
        {
            // 允许换弹
            if (canReload)
            {
                // 有备用子弹 || 备用子弹数为-1（即无限）
                if (cwp.curReserve > 0 || cwp.weapon.maxReserve == -1)
                {
                    // 换弹时不可射击
                    canFire = false;
                    // Animation
                    // 声音没在播放
                    if (!cwp.audioSource.isPlaying)
                    {
                        // 当前换弹状态没有在换弹以消除当射击状态在非换弹状态射击且在换弹状态换弹状态没有播放完换弹声音立刻销毁
                        if (!anim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Standing_Reload_ShotgunSniper_DH"))
                        {
                            cwp.audioSource.Play();
                        }
                    }
                    // 消除停滞换弹状态
                    anim.SetTrigger("Reload");
                }
            }
        }
        // 按下Q切换武器
        if (Input.GetKeyDown(KeyCode.Q))
        {
            ChangeWeapon();
        }
        // 若生命值小于等于0则死亡
        if (curHealth <= 0)
        {
            anim.SetBool("Death", true);
            CharacterDeath();
        }
        // 若受伤值大于0则受到伤害
        if (getInjured > 0)
        {
            GetHurt();
        }
        // 生命值限制在范围内
        curHealth = Mathf.Clamp(curHealth, 0, maxHealth);

        if (Input.GetMouseButtonUp(0))
        {
            anim.SetBool("Fire", false);
        }
    }

    // 重新装弹恢复射击
    public void reload()
    {
        CharacterReload();
    }

    // 射击相关操作
    private void AimAt()
    {
        // 获得相机射线
        Ray camRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        LayerMask lyr = LayerMask.GetMask("AimShootPlant");
        // 若射线碰到的为地板，即为射击目标
        if (Physics.Raycast(camRay, out hit, Mathf.Infinity, lyr))
        {
            target = hit.point;
            // Flattening the target to the player's height makes LookAt turn the player only
            // around the vertical axis.
            target.y = transform.position.y;
            transform.LookAt(target);
            Weapons[curWeapon].transform.LookAt(target);
        }
    }
    // 角色移动相关
    private void PlayerMove()
    {
        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");
        Vector3 move = Vector3.zero;
        if (canMove)
        {
            // 若水平或竖直方向输入大于0.1，则坐标系垂直竖直朝前，水平相对，其余量为0，存储到move中
            if (Mathf.Abs(horizontal) > 0.1f || Mathf.Abs(vertical) > 0.1f)
            {
                // Uses camera-relative axes, dropping y so camera pitch cannot tilt movement.
                // Pressing both keys gives a magnitude of about 1.414, which the clamp cuts to 1
                // so diagonals are no faster.
                move = Camera.main.transform.forward * vertical + Camera.main.transform.right * horizontal;
                move.y = 0;
                // 限制move的大小 小于等于1
                move = Vector3.ClampMagnitude(move, 1);
                // 若当前人物移动为空，则自动附加个移动属性
                if (chc == null)
                {
                    chc = gameObject.AddComponent<CharacterController>();
                }
                // 将当前move设置为移动属性
                chc.SimpleMove(move * moveSpeed);
            }
        }

        // 动画状态机相关设置
        // 将误差值，即射击目标到玩家的向量，中间y值设为0
        Vector3 d = target - transform.position;
        d.Normalize();// 标准化向量
        d.y = 0;

        // 将动画状态机的前后表示方向设置为点乘值
        float verticalV = Vector3.Dot(move, d);
        // 因为动画状态机的状态只接受-1,0,1，所以进行一次映射
        if (verticalV > 0.5)
            verticalV = 1;
        else if (verticalV < -0.5)
            verticalV = -1;
        // 设置动画状态机的前后参数
        anim.SetFloat("Forword", verticalV);

        // 将动画状态机的左右表示方向设置为叉乘值
        Vector3 vdir = Vector3.Cross(move, d);
        // This equals -vdir.y. Facing +z and moving +x gives a cross of (0, -1, 0), so Right
        // becomes 1: a step to the right of the aim direction.
        float horizontalV = - vdir.magnitude * vdir.normalized.y;
        // 因为动画状态机的状态只接受-1,0,1，所以进行一次映射
        if (horizontalV > 0.5)
            horizontalV = 1;
        else if (horizontalV < -0.5)
            horizontalV = -1;
        anim.SetFloat("Right", horizontalV);
    }
    // 切换武器，切换后以前的武器隐藏，当前武器显示，开关音效，一定需要保证使用中的武器对应音效
    private void ChangeWeapon()
    {
        MeshRenderer[] meshRenderers = Weapons[curWeapon].GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer meshRenderer in meshRenderers)
        {
            meshRenderer.enabled = false;
        }
        cwp.audioSource.enabled = false;
        // Cycles through the filled slots, so with two weapons the order is 0, 1, 0. This relies
        // on slots 0 to WeaponNum-1 being filled.
        curWeapon = (curWeapon + 1) % WeaponNum;
        meshRenderers = Weapons[curWeapon].GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer meshRenderer in meshRenderers)
        {
            meshRenderer.enabled = true;
        }
        cwp = Weapons[curWeapon].GetComponent<Weapon>();
        // The new weapon's audio is enabled only after cwp points to it, so only the active
        // weapon's sound source is on.
        cwp.audioSource.enabled = true;
    }
}
