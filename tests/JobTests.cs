// A test per job, played through the example's scenes; then the rules they rest on.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test resets the engine, loads a scene and drives it through Program.Command strings such as
/// wait, press, hold and click, then finds objects by name; parallel runs are turned off because
/// tests share the engine and the current directory.
/// </summary>
public class JobTests : IDisposable {
    const string T = "Assets/Scripts/Texts/", Clues = T + "Plots.txt";
    public JobTests() { // work in a temporary copy of the Texts files
        // Walks up from the build output until the Texts folder is found, copies its .txt files
        // under the same relative path in a fresh temporary folder, and moves three levels up to
        // that copy's root, so relative paths such as PlayerPrefs.txt land there.
        string r = AppContext.BaseDirectory, t = Path.GetTempPath() + Guid.NewGuid() + "/" + T;
        while (!Directory.Exists(r + "/" + T)) r = Path.GetDirectoryName(r);
        Directory.CreateDirectory(t);
        foreach (string f in Directory.GetFiles(r + "/" + T, "*.txt")) File.Copy(f, t + Path.GetFileName(f));
        Directory.SetCurrentDirectory(t + "../../..");
    }
    public void Dispose() {
        // The current directory is left before the copy is deleted, since it lies inside that
        // copy.
        string t = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(Path.GetTempPath());
        Directory.Delete(t, true);
    }
    /// <summary>
    /// The number is only passed to Scenes.Register; the tests named after characters use 1 to 5.
    /// </summary>
    static void Play(int c, params string[] cmds) { Engine.Reset(); Scenes.Register(c); Do("scene 1"); Do(cmds); }
    /// <summary>
    /// The money is written before the reset so that loading scene 0 reads it.
    /// </summary>
    static void Menu(int money) { File.WriteAllText("PlayerPrefs.txt", "money=" + money); Engine.Reset(); Scenes.Register(1); Do("scene 0"); }
    static void Do(params string[] cmds) { foreach (string c in cmds) Program.Command(c); }
    /// <summary>
    /// First match by name, active or not; First throws when no object has that name.
    /// </summary>
    static GameObject O(string n) => Engine.SceneObjects.First(o => o.name == n);
    static T Get<T>(string n) => O(n).GetComponent<T>();
    static bool On(string n) => O(n).activeSelf;
    /// <summary>
    /// Only active objects count, so recycled pooled objects drop out of Live.
    /// </summary>
    static GameObject[] Actives(string n) => Engine.SceneObjects.Where(o => o.name == n && o.activeSelf).ToArray();
    static int Live(string n) => Actives(n).Length;
    static string Txt(string n) => Get<Text>(n).text;
    static string Ammo => Txt("Ammo").Replace(" ", "");
    static PlayerController P => Get<PlayerController>("Player");
    static Vector3 Pos(string n) => O(n).transform.position;
    /// <summary>
    /// Places the object at height 1 at the given x and z.
    /// </summary>
    static void At(float x, float z, string n = "Player") => O(n).transform.position = new Vector3(x, 1, z);
    static boss Boss(float z) { O("Boss").SetActive(true); At(0, z, "Boss"); return Get<boss>("Boss"); }
    static Room InRoom => Get<RoomMgr>("mgr").playerInRoom;
    static GameObject Pool(string n, Vector3 at) => ObjectPool.Instance.CreateObj(n, at, Quaternion.identity);

    [Fact] public void MoveAndAim() {
        // One second of forward input carries the player about 3 units along z, and the mouse at
        // (1500, 540) turns the player's forward toward +x.
        Play(1, "axis Vertical 1", "wait 1", "axis Vertical 0", "mouse 1500 540", "wait 0.1");
        Assert.InRange(Pos("Player").z, 2.5f, 3.5f);
        Assert.True(O("Player").transform.forward.x > 0.5f);
        Assert.True(Vector3.Distance(P.cwp.muzzle.position, Pos("AimPlane")) < 0.01f);
    }

    [Fact] public void Fire() {
        // Holding fire for 0.98 s takes the 12-round pistol down to 8, four shots, with one
        // FireSound per shot and four different bullet headings.
        Play(1, "hold Mouse0");
        Assert.True(Get<Light>("PistolLight").enabled);
        Do("wait 0.98", "release Mouse0"); Assert.Equal(("8/∞", 4), (Ammo, Live("FireSound")));
        Assert.Equal(4, Actives("Bullet").Select(o => o.transform.rotation.eulerAngles.y).Distinct().Count()); // spread
    }

    [Fact] public void BulletsHitAndExpire() {
        // With the boss 6 ahead, one shot drops it to 190; the second shot is still active at 1.4
        // s and gone by 1.6 s, so the bullet's lifetime ends in between.
        Play(1, "mouse 960 540");
        boss b = Boss(6);
        Do("hold Mouse0", "release Mouse0", "wait 0.3"); Assert.Equal(190, b.curHealth);
        Do("mouse 1800 540", "wait 0.3", "hold Mouse0", "release Mouse0", "wait 1.4");
        Func<int> mine = () => Actives("Bullet").Count(o => o.GetComponent<Bullet>().belongTo == "Player"); // the boss shoots too
        Assert.Equal(1, mine());
        Do("wait 0.2"); Assert.Equal(0, mine());
    }

    [Fact] public void Reload() {
        // One shot, then R: still 11 at 2.2 s and 12 by 2.4 s. Emptying the magazine refills it
        // within 2.3 s with no R pressed.
        Play(1, "hold Mouse0", "release Mouse0", "press R", "wait 2.2");
        Assert.Equal("11/∞", Ammo);
        Do("wait 0.2"); Assert.Equal("12/∞", Ammo);
        Do("hold Mouse0", "wait 3.5", "release Mouse0"); Assert.Equal("0/∞", Ammo);
        Do("wait 2.3"); Assert.Equal("12/∞", Ammo);
    }

    [Fact] public void SwitchWeapon() {
        Play(1);
        // E at (3, 0) picks up the rifle, and each Q swaps the weapon in hand, changing the shown
        // name and hiding the other weapon's mesh.
        At(3, 0); Do("press E", "press Q");
        Assert.Equal(("手枪", false), (Txt("WeaponName"), Get<MeshRenderer>("Rifle").enabled));
        Do("press Q");
        Assert.Equal(("突击步枪", false), (Txt("WeaponName"), Get<MeshRenderer>("Pistol").enabled));
    }

    [Fact] public void PickUp() {
        Play(1);
        // The prompt label needs one frame at the pickup spot, and the rifle arrives with 30
        // loaded and 90 in reserve.
        At(3, 0); Do("wait 0.02");
        Assert.Contains("按E拾取 突击步枪", GUI.Labels);
        Do("press E"); Assert.Equal("30/90", Ammo);
        At(-3, 0); Do("press E");
        At(3, 5); Do("press E"); // Rifle2 replaces the Sniper in hand
        Assert.Equal(new[] { "Pistol", "Rifle", "Rifle2" }, P.Weapons.Select(w => w.name));
        // The replaced weapon is detached from the player.
        Assert.Null(O("Sniper").transform.parent);
    }

    [Fact] public void DamageAndDeath() {
        Play(1);
        // With the boss held still, 3 s of its fire costs health; after F1 another 3 s costs none,
        // and after F2 the player is deactivated within 12 s.
        Boss(6).moveSpeed = 0; Do("wait 3");
        float h = P.curHealth;
        Assert.True(h < 100);
        Do("press F1", "wait 3"); Assert.Equal(h, P.curHealth);
        Do("press F2", "wait 12"); Assert.False(On("Player"));
    }

    [Fact] public void SkillCooldownOnHud() {
        // After 1 s of skill 2's cooldown the label reads 14.00 and the mask is 14/15 ≈ 0.933,
        // consistent with a 15 s cooldown; 14 s later the label is empty.
        Play(1, "press F", "wait 1");
        Assert.Equal("14.00", Txt("Skill2CD"));
        Assert.InRange(Get<Image>("Skill2Mask").fillAmount, 0.93f, 0.94f);
        Assert.Same(Resources.Load("Icons/Skill2"), Get<Image>("Skill2Icon").sprite);
        Do("wait 14"); Assert.Equal("", Txt("Skill2CD"));
    }

    [Fact] public void Character1Skill() {
        // The skill raises fly speed to 45, penetration to 3 and damage multiplier to 1.5; 5.1 s
        // later speed and penetration are back to 30 and 1.
        Play(1, "press F");
        var w = P.cwp.weapon;
        Assert.Equal((45f, 3, 1.5f), (w.flySpeed, w.penetration, w.damageMagnification));
        Do("wait 5.1"); Assert.Equal((30f, 1), (P.cwp.weapon.flySpeed, P.cwp.weapon.penetration));
    }

    [Fact] public void Character2Skill() {
        Play(2);
        Assert.Equal(150, P.maxHealth);
        Do("press F");
        // Values are rounded to 3 places to absorb float error: F gives 7.2 speed (6 × 1.2) and a
        // 0.24 interval, and after 5 s speed returns to 6 while movement stays locked for up to
        // another second.
        Assert.Equal((7.2f, 0.24f), (MathF.Round(P.moveSpeed, 3), MathF.Round(P.cwp.weapon.fireInterval, 3)));
        Do("wait 5.02"); Assert.Equal((6f, false), (MathF.Round(P.moveSpeed, 3), P.canMove));
        Do("wait 1"); Assert.True(P.canMove);
    }

    [Fact] public void Character3Drone() {
        Play(3);
        // Starting from 50 health, three seconds after F there is one active Drone and more than
        // 55 health.
        P.curHealth = 50; Do("press F", "wait 3");
        Assert.Equal(1, Live("Drone"));
        Assert.True(P.curHealth > 55);
    }

    [Fact] public void Character4Turret() {
        Play(4, "mouse 960 540");
        boss b = Boss(8);
        // One second after F a single Artillery is active, kinematic, and has already hurt the
        // boss 8 ahead.
        Do("press F", "wait 1"); Assert.Equal(1, Live("Artillery"));
        Assert.True(Actives("Artillery")[0].GetComponent<Rigidbody>().isKinematic); // stands once at the player's height
        Assert.True(b.curHealth < 200);
    }

    [Fact] public void Character5Skill() {
        Play(5);
        boss b = Boss(6);
        Do("press F");
        // The skill stops the boss firing, makes it take 1.5 times damage and leaves the player at
        // 70; both boss effects end 5 s later.
        Assert.Equal((false, 1.5f, 70f), (b.canFire, b.injuredMagnification, P.curHealth));
        Do("wait 5"); Assert.Equal((true, 1f), (b.canFire, b.injuredMagnification));
    }

    [Fact] public void BossFightsAndDies() {
        Play(5, "wait 2.5"); // the boss wakes after the game's first 2 s
        At(3, 0); Do("press E"); At(0, 0); // with the rifle
        boss b = Boss(8);
        Do("wait 2.1");
        Weapon gun = Get<Weapon>("BossGun");
        // After 2.1 s of fight the boss has closed within 7.5 and fired one of its 30 rounds; an
        // emptied gun is full again one 0.02 s frame later.
        Assert.Equal((true, 29), (Pos("Boss").z < 7.5f, gun.curBullets));
        gun.curBullets = 0; Do("wait 0.02");
        Assert.Equal(30, gun.curBullets);
        Input.SetMouseButton(0, true);
        // Fires frame by frame, re-aiming each frame at a point 1 below the boss, for at most 300
        // frames or until its health reaches 0.
        for (int i = 0; i < 300 && b.curHealth > 0; i++) {
            Input.mousePosition = Camera.main.WorldToScreenPoint(Pos("Boss") - Vector3.up);
            Engine.Frame();
        }
        int left = P.cwp.curBullets;
        // The kill marks Room2 clean, shows Boom with one camera impulse and adds one round to the
        // magazine; the check after 1 s shows the round is added once.
        Do("release Mouse0"); Assert.True(Get<Room>("Room2").clean && On("Boom"));
        Assert.Equal((1, left + 1), (Get<Cinemachine.CinemachineImpulseSource>("Boom").impulseCount, P.cwp.curBullets));
        Do("wait 1"); Assert.Equal(left + 1, P.cwp.curBullets); // one kill, counted once
        Assert.DoesNotContain(Engine.SceneObjects, o => o.name == "Boss");
    }

    [Fact] public void RoomsDoorsAndF3() {
        Play(1);
        // A one-second walk from z 7 stays in Room1 below z 20; after F3 the same walk enters
        // Room2, wakes the boss and stops between z 29 and 33.
        At(0, 7); Do("axis Vertical 1", "wait 1", "axis Vertical 0");
        Assert.Equal((Get<Room>("Room1"), true), (InRoom, Pos("Player").z < 20));
        At(0, 7); Do("press F3", "axis Vertical 1", "wait 1", "axis Vertical 0");
        Assert.Equal((Get<Room>("Room2"), true), (InRoom, On("Boss")));
        Assert.InRange(Pos("Player").z, 29, 33);
    }

    [Fact] public void Hud() {
        Play(1);
        // At 40 health the bar's width is 80, checked to two decimal places after one frame.
        P.curHealth = 40; Do("wait 0.02");
        Assert.Equal(80, Get<RectTransform>("PlayerHealthBar").sizeDelta.x, 2);
        Do("press Escape");
        // Escape pauses: the menu and its camera show, the player camera and PlayerController are
        // off; Resume undoes it, and Main Menu shows money 0.
        Assert.True(On("PauseMenu") && On("MenuCam") && !On("PlayerCam") && !P.enabled);
        Do("click ResumeButton"); Assert.True(!On("PauseMenu") && P.enabled);
        Do("press Escape", "click MainMenuButton"); Assert.Equal("0", Txt("Money"));
    }

    [Fact] public void TalkToNpc() {
        Play(1);
        Directory.Delete("Assets", true); // as in a built game, which has no project folder
        At(0, -3); Do("wait 0.02");
        Assert.Contains("按E对话 ", GUI.Labels);
        Do("press E"); Assert.True(On("SayDialog") && On("UnlockNotice") && !P.canFire);
        // The unlock is read from Plots.txt in the current directory, the file written once Assets
        // is gone; the dialog closes by 2.1 s and the notice 3 s later.
        Assert.EndsWith(",unlocked", File.ReadAllLines("Plots.txt")[0]);
        Do("wait 2.1"); Assert.True(!On("SayDialog") && P.canFire);
        Do("wait 3"); Assert.False(On("UnlockNotice"));
    }

    [Fact] public void CluePanel() {
        // Unlocks the plot whose text ends with that marker before play, so only the fifth clue
        // button shows its title and clicking it shows that text.
        File.WriteAllText(Clues, File.ReadAllText(Clues).Replace("人。,locked", "人。,unlocked"));
        Play(1, "click ClueButton");
        var labels = Actives("Button(Clone)").Select(o => o.GetComponentInChildren<Text>().text);
        Assert.Equal(new[] { "???", "???", "???", "???", "最后的真相" }, labels);
        Do("click Button(Clone) 5"); Assert.EndsWith("帮助你的人。", Txt("Content"));
        Do("click Button(Clone) 1"); Assert.Equal("???", Txt("Content"));
    }

    [Fact] public void Shop() {
        Menu(100);
        // BuyCheap takes 100 down to 50, saved at once as money=50; reloading scene 0 shows 50
        // with the dialog closed.
        Do("click ShopButton", "click BuyCheap"); Assert.True(On("EnoughDialog"));
        Assert.Equal("money=50", File.ReadAllText("PlayerPrefs.txt").Trim());
        Do("click EnoughDialogClose", "scene 0");
        Assert.Equal(("50", false), (Txt("Money"), On("EnoughDialog")));
    }

    /// <summary>
    /// One digit per page p1 to pn, 1 where active: "010" means only page 2 of 3 shows.
    /// </summary>
    static string Pages(string p, int n) => string.Concat(Enumerable.Range(1, n).Select(i => On(p + i) ? "1" : "0"));

    [Fact] public void MenuPanels() {
        Menu(0);
        Do("click ZhuTab2", "click FuTab3", "click InfoButton");
        // Each tab click leaves only its own page active.
        Assert.Equal(("010", "0010", true), (Pages("ZhuPage", 3), Pages("FuPage", 4), On("InfoDialog")));
        Do("click InfoDialogClose", "click ShopButton");
        Assert.Equal((false, true, false), (On("InfoDialog"), On("ShopPanel"), On("MainPanel")));
    }

    [Fact] public void FungusSpriteColour() {
        Menu(0);
        var r = Get<SpriteRenderer>("FungusSprite");
        Color c = r.color;
        // The Fungus message changes the sprite's colour.
        Do("send FungusSprite OnMouseEventFromFungus"); Assert.NotEqual(c, r.color);
    }

    [Fact] public void WeaponReloadBranches() {
        Play(1);
        Weapon rifle = Get<Weapon>("Rifle"), pistol = P.cwp;
        rifle.WeaponInit("Player"); rifle.Reload(); // full magazine
        Assert.Equal((30, 90), (rifle.curBullets, rifle.curReserve));
        pistol.curBullets = 3; pistol.Reload(); // unlimited reserve -1
        Assert.Equal((12, -1), (pistol.curBullets, pistol.curReserve));
        // Refilling to 30 takes only what is missing: 12 loaded with 90 in reserve moves 18,
        // leaving 72; with only 10 in reserve all 10 move, giving 22 and 0.
        rifle.curBullets = 12; rifle.Reload(); // enough reserve
        Assert.Equal((30, 72), (rifle.curBullets, rifle.curReserve));
        rifle.curBullets = 12; rifle.curReserve = 10; rifle.Reload(); // not enough reserve
        Assert.Equal((22, 0), (rifle.curBullets, rifle.curReserve));
    }

    static GameObject Shot(string owner, float x, float z) { // penetration 1, damage 10, flying +z
        // Spawns a pooled bullet at (x, 1, z) for the given owner and lets 0.3 s pass.
        GameObject b = Pool("Bullet", new Vector3(x, 1, z));
        b.GetComponent<Bullet>().BulletInit(20, 2, 1, 10, 1, 0, owner);
        Do("wait 0.3");
        return b;
    }

    [Fact] public void BulletOwnerAndPenetration() {
        Play(1);
        // A bullet of the player's own does no harm; an enemy's costs 10 health and is disabled on
        // the hit.
        Shot("Player", 0, -2);
        Assert.Equal(100, P.curHealth);
        Assert.False(Shot("Enemy", 0, -2).activeSelf);
        Assert.Equal(90, P.curHealth);
        GameObject b = Shot("Player", -6, 2); // into the Obstacle3 at (-6, 1, 5)
        // The bullet stops before z 4.5, at the obstacle's near face.
        Assert.Equal((false, true), (b.activeSelf, b.transform.position.z < 4.5f));
    }

    [Fact] public void PlotManagerReadSaveGetNext() {
        Play(1);
        var pm = Get<PlotManager>("CluePanel");
        Assert.Equal(0, pm.getNext());
        pm.WriteText(2); Assert.Equal(0, pm.getNext());
        pm.WriteText(1); Assert.Equal(2, pm.getNext());
        Assert.Equal("11000", string.Concat(File.ReadAllLines("Plots.txt").Select(l => l.EndsWith(",unlocked") ? 1 : 0)));
        Play(1); // read back from the saved file
        Assert.Equal(2, Get<PlotManager>("CluePanel").getNext());
    }

    [Fact] public void SkillsInfoParsing() {
        Play(1);
        // Skill 6's fields are parsed from the texts, and skill 5 is passive.
        var s = SkillsInfo.Instance.GetSkillInfo(6);
        Assert.Equal(("治疗无人机", SkillMode.initiative, 10f, 20f, 5f, "Drone"), (s.name, s.mode, s.actime, s.cd, s.actrange, s.obj));
        Assert.Equal(SkillMode.passive, SkillsInfo.Instance.GetSkillInfo(5).mode);
    }

    [Fact] public void ClickBuyBranches() {
        Menu(50);
        // From 50, the first purchase leaves 0 and succeeds; the second shows NotEnoughDialog and
        // the saved money stays 0.
        Do("click ShopButton", "click BuyCheap");
        Assert.Equal(("0", true), (Txt("Money"), On("EnoughDialog")));
        Do("click BuyCheap");
        Assert.Equal(("0", true, 0), (Txt("Money"), On("NotEnoughDialog"), PlayerPrefs.GetInt("money")));
    }

    [Fact] public void ObjectPoolReuse() {
        Play(1);
        GameObject a = Pool("FireSound", Vector3.zero);
        // A recycled object is inactive and is handed back, moved and active, by the next request;
        // a request while it is in use gets a new object.
        ObjectPool.Instance.Recycle(a);
        Assert.False(a.activeSelf);
        Assert.Same(a, Pool("FireSound", Vector3.one));
        Assert.Equal((true, Vector3.one), (a.activeSelf, a.transform.position));
        Assert.NotSame(a, Pool("FireSound", Vector3.one));
    }

    [Fact] public void RoomDoorsShutUntilClean() {
        Play(1, "press F3");
        At(0, 9); Do("wait 0.1");
        Room r2 = Get<Room>("Room2");
        // Standing on Room2's lower door while the boss lives keeps the player in Room2.
        At(0, 21.3f); Do("wait 0.1"); // on Room2DoorDown while the boss lives
        Assert.Same(r2, InRoom);
        // destoryEnemy alone does not mark Room2 clean; with the boss at 0 health, stepping in and
        // back onto the door cleans it and lets the player return to Room1.
        r2.destoryEnemy();
        Assert.False(r2.clean);
        Get<boss>("Boss").curHealth = 0;
        At(0, 25); Do("wait 0.1");
        At(0, 21.3f); Do("wait 0.1");
        Assert.Equal((true, Get<Room>("Room1")), (r2.clean, InRoom));
    }
}
