// The two scenes and the prefabs, built in code as Unity's scene and prefab files would hold them.
using System.IO;
using System.Reflection;
using Cinemachine;
using Fungus;
using Fungus.Examples;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Register maps build index 0 to the menu builder and index 1 to the game builder, which captures
/// the chosen character.
/// </summary>
public static class Scenes {
    public static void Register(int character) {
        // Out-of-range values fall back to character 1, as in Program.Main.
        if (character < 1 || character > 5) character = 1;
        SceneManager.AddScene(0, Menu);
        SceneManager.AddScene(1, () => Game(character));
    }

    static GameObject Make(string name, Vector3 pos, Transform parent = null, bool active = true) {
        GameObject go = new GameObject(name);
        // The parent is set before localPosition, so pos is relative to the parent when one is
        // given.
        go.transform.parent = parent;
        go.transform.localPosition = pos;
        go.SetActive(active);
        return go;
    }

    static GameObject UI(string name, Transform parent, bool active = true) {
        // Gives the object a RectTransform for UI and sets no position.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    static RectTransform Size(GameObject go, float w, float h) {
        RectTransform rt = go.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    static Text MakeText(string name, Transform parent, string text, bool active = true) {
        Text t = UI(name, parent, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button MakeButton(string name, Transform parent, string label) {
        GameObject go = UI(name, parent);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        // The label is a child named after the button plus Label, e.g. ShopButtonLabel, so the
        // screen command prints it as its own line.
        MakeText(name + "Label", go.transform, label);
        return b;
    }

    /// <summary>
    /// Makes a button and adds the game's click script T to the same object, returning the script
    /// so its fields can be wired.
    /// </summary>
    static T Btn<T>(string name, Transform parent, string label) where T : Component {
        return MakeButton(name, parent, label).gameObject.AddComponent<T>();
    }

    static GameObject Dialog(string name, Transform parent, string text) {
        // Dialogs start hidden. Their close button is a ClickCloseBtn whose diag points back at
        // the dialog.
        GameObject d = UI(name, parent, false);
        MakeText(name + "Text", d.transform, text);
        Btn<ClickCloseBtn>(name + "Close", d.transform, "关闭").diag = d;
        return d;
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger) {
        BoxCollider b = go.AddComponent<BoxCollider>();
        b.size = size;
        b.isTrigger = trigger;
        return b;
    }

    static TextAsset Asset(string file) {
        // The path is relative, so the program must run with the project folder as its working
        // directory.
        return new TextAsset(File.ReadAllText("Assets/Scripts/Texts/" + file));
    }

    static void Set(object target, string field, object value) {
        // Writes a private instance field by reflection. A misspelt name makes GetField return
        // null and the call throw.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static void Menu() {
        Transform canvas = UI("Canvas", null).transform;
        // The money label shows the saved money value and is shared as mymoney by both buy
        // buttons.
        Text money = MakeText("Money", canvas, PlayerPrefs.GetInt("money").ToString());
        GameObject main = UI("MainPanel", canvas), shop = UI("ShopPanel", canvas, false);
        // ShopButton shows ShopPanel and hides MainPanel through ui_see and ui_nosee. BackButton
        // below swaps them back.
        ClickMeum open = Btn<ClickMeum>("ShopButton", main.transform, "商店");
        open.ui_see = shop;
        open.ui_nosee = main;
        ClickMeum back = Btn<ClickMeum>("BackButton", shop.transform, "返回");
        back.ui_see = main;
        back.ui_nosee = shop;
        // Both dialogs are shared by the two buy buttons below.
        GameObject enough = Dialog("EnoughDialog", canvas, "购买成功"), notenough = Dialog("NotEnoughDialog", canvas, "金币不足");
        string[] buys = { "BuyCheap", "BuyExpensive" };
        int[] prices = { 50, 500 };
        // BuyCheap gets price 50 and BuyExpensive gets 500, each stored in wupingvalue.
        for (int i = 0; i < 2; i++) {
            ClickBuy buy = Btn<ClickBuy>(buys[i], shop.transform, "购买 " + prices[i]);
            buy.wupingvalue = prices[i];
            buy.mymoney = money;
            buy.enough = enough;
            buy.notenough = notenough;
        }
        GameObject[] zhu = new GameObject[3], fu = new GameObject[4];
        // Only the first page of each group starts active, through the i == 0 argument.
        for (int i = 0; i < 3; i++) zhu[i] = MakeText("ZhuPage" + (i + 1), main.transform, "主页面" + (i + 1), i == 0).gameObject;
        for (int i = 0; i < 4; i++) fu[i] = MakeText("FuPage" + (i + 1), main.transform, "副页面" + (i + 1), i == 0).gameObject;
        for (int i = 0; i < 3; i++) {
            ClickZhu z = Btn<ClickZhu>("ZhuTab" + (i + 1), main.transform, "主" + (i + 1));
            z.see = zhu[i];
            // Each tab shows its own page and hides the other two by rotating indices. For tab 2
            // (i = 1), see is zhu[1], and (i + 1) % 3 = 2 and (i + 2) % 3 = 0 hide pages 3 and 1.
            z.nosee1 = zhu[(i + 1) % 3];
            z.nosee2 = zhu[(i + 2) % 3];
        }
        for (int i = 0; i < 4; i++) {
            ClickFu f = Btn<ClickFu>("FuTab" + (i + 1), main.transform, "副" + (i + 1));
            f.see = fu[i];
            f.nosee1 = fu[(i + 1) % 4];
            // With four pages, three nosee fields cover the rest. Tab 4 (i = 3) hides indices 0, 1
            // and 2.
            f.nosee2 = fu[(i + 2) % 4];
            f.nosee3 = fu[(i + 3) % 4];
        }
        // The info button opens a hidden dialog listing the controls.
        Btn<OnlySee>("InfoButton", main.transform, "说明").diag =
            Dialog("InfoDialog", canvas, "WASD移动 鼠标瞄准射击 R换弹 Q换枪 E拾取/对话 F技能 Esc暂停");
        GameObject sprite = Make("FungusSprite", Vector3.zero);
        // A sprite object carrying the Fungus example's mouse-colour script.
        sprite.AddComponent<SpriteRenderer>().sprite = new Sprite();
        sprite.AddComponent<SpriteColorChangeFromFungusMouseEvent>();
    }

    /// <summary>
    /// Weapon objects are tagged Weapon and get muzzle and light children half a unit ahead. The
    /// light starts off; LightCurves switches it on per call and back off after lightTime.
    /// </summary>
    static Weapon MakeWeapon(string name, int id, Vector3 pos, Transform parent, GameObject bullet, GameObject sound) {
        GameObject go = Make(name, pos, parent);
        go.tag = "Weapon";
        Weapon w = go.AddComponent<Weapon>();
        w.id = id;
        w.muzzle = Make(name + "Muzzle", new Vector3(0, 0, 0.5f), go.transform).transform;
        w.bullet = bullet;
        w.FireSound = sound;
        GameObject light = Make(name + "Light", new Vector3(0, 0, 0.5f), go.transform);
        light.AddComponent<Light>().enabled = false;
        w.GunLight = light.AddComponent<LightCurves>();
        go.AddComponent<MeshRenderer>();
        go.AddComponent<AudioSource>();
        return w;
    }

    static void FloorWeapon(string name, int id, Vector3 pos, GameObject bullet, GameObject sound) {
        GameObject go = MakeWeapon(name, id, pos, null, bullet, sound).gameObject;
        // A kinematic body keeps a floor weapon from falling, and its box is solid rather than a
        // trigger.
        go.AddComponent<Rigidbody>().isKinematic = true;
        Box(go, new Vector3(0.3f, 0.3f, 1), false);
    }

    static Door MakeDoor(string name, Vector3 pos, Room room) {
        GameObject go = Make(name, pos, room.transform);
        // A trigger box, so walking into a door raises trigger messages instead of blocking the
        // player.
        Box(go, new Vector3(4, 2, 1), true);
        return go.AddComponent<Door>();
    }

    static void Game(int character) {
        // Layer 8 is given to the aim floor below, and layer 10 to the player and the boss.
        LayerMask.DefineLayer(8, "AimShootPlant");
        LayerMask.DefineLayer(10, "Character");

        // Each prefab is first built as a scene object. Resources.Register then turns it into an
        // asset removed from the scene. ObjectPool.CreateObj("Bullet") finds this object through
        // its "Prefabs/" prefix.
        GameObject bullet = Make("Bullet", Vector3.zero);
        bullet.tag = "Bullet";
        bullet.AddComponent<Bullet>();
        Box(bullet, new Vector3(0.3f, 0.3f, 0.5f), true);
        bullet.AddComponent<TrailRenderer>();
        bullet.AddComponent<AudioSource>();
        Resources.Register("Prefabs/Bullet", bullet);
        GameObject sound = Make("FireSound", Vector3.zero);
        sound.AddComponent<AudioSource>();
        Resources.Register("Prefabs/FireSound", sound);
        // Button prefab whose persistent listener calls Click on the PlotButton added to the same
        // object.
        Button plotButton = MakeButton("Button", null, "???");
        Size(plotButton.gameObject, 200, 30);
        plotButton.onClick.AddPersistentListener(plotButton.gameObject.AddComponent<PlotButton>(), "Click");
        Resources.Register("Prefabs/Button", plotButton.gameObject);
        GameObject drone = Make("Drone", Vector3.zero);
        Rigidbody droneBody = drone.AddComponent<Rigidbody>();
        // The drone prefab ignores gravity and is slowed by drag 2.
        droneBody.useGravity = false;
        droneBody.drag = 2;
        Box(drone, new Vector3(0.5f, 0.5f, 0.5f), true);
        drone.AddComponent<DroneController>().flySpeed = 5;
        Resources.Register("Prefabs/Drone", drone);
        GameObject artillery = Make("Artillery", Vector3.zero);
        artillery.AddComponent<Rigidbody>();
        Box(artillery, Vector3.one, false);
        ArtilleryConroller turret = artillery.AddComponent<ArtilleryConroller>();
        turret.muzzle = Make("ArtilleryMuzzle", new Vector3(0, 0, 0.8f), artillery.transform).transform;
        turret.bullet = bullet;
        Resources.Register("Prefabs/Artillery", artillery);
        // Ten icons, Skill1 to Skill10, cover the two skill numbers given to each of the five
        // characters below.
        for (int i = 1; i <= 10; i++) Resources.Register("Icons/Skill" + i, new Sprite());

        // Both cameras are tagged MainCamera. The menu camera starts inactive, and UIController
        // receives both.
        GameObject cam = Make("PlayerCam", new Vector3(0, 40, -20));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.transform.LookAt(new Vector3(0, 0, 10));
        GameObject menuCam = Make("MenuCam", new Vector3(0, 30, 0), null, false);
        menuCam.tag = "MainCamera";
        menuCam.AddComponent<Camera>();
        menuCam.transform.LookAt(new Vector3(0, 0, 15));
        GameObject floor = Make("AimFloor", new Vector3(0, -0.5f, 15));
        // On layer 8 (AimShootPlant): a solid 200 by 200 box just below the play area.
        floor.layer = 8;
        Box(floor, new Vector3(200, 1, 200), false);
        // Both tables are read from the Texts folder. The weapon table must be set before
        // WeaponsInfo's Awake runs, or that Awake reads nothing.
        Make("SkillsManager", Vector3.zero).AddComponent<SkillsInfo>().skillsInfo = Asset("Skills.txt");
        Make("WeaponsManager", Vector3.zero).AddComponent<WeaponsInfo>().weaponsInfo = Asset("Weapons.txt");

        GameObject player = Make("Player", new Vector3(0, 1, 0));
        player.tag = "Player";
        player.layer = 10;
        CharacterController chc = player.AddComponent<CharacterController>();
        chc.radius = 0.5f;
        chc.height = 2;
        PlayerController pc = player.AddComponent<PlayerController>();
        pc.maxHealth = 100;
        pc.moveSpeed = 5;
        pc.injuredMagnification = 1;
        pc.injuredEnhance = 0;
        // A mount half a unit in front of the player holds the starting Pistol, weapon id 1.
        pc.weapon = Make("WeaponMount", new Vector3(0, 0, 0.5f), player.transform).transform;
        MakeWeapon("Pistol", 1, Vector3.zero, pc.weapon, bullet, sound);
        // Character 1, and any value not listed, gets Character1Skill.
        UseSkills skills = character switch {
            2 => player.AddComponent<Character2Skill>(),
            3 => player.AddComponent<Character3Skill>(),
            4 => player.AddComponent<Character4Skill>(),
            5 => player.AddComponent<Character5Skill>(),
            _ => player.AddComponent<Character1Skill>()
        };
        // Each character gets two consecutive skill numbers: character 3 gets 2*3-1 = 5 and 2*3 =
        // 6.
        skills.skill1 = 2 * character - 1;
        skills.skill2 = 2 * character;
        player.AddComponent<ClosestWeapon>();
        GameObject model = Make("Model", Vector3.zero, player.transform);
        // A 2.5-second clip registered under Reload on the model's Animator. ReloadMgr is given
        // the same clip object.
        AnimationClip clip = new AnimationClip { name = "Standing_Reload_ShotgunSniper_DH", length = 2.5f };
        model.AddComponent<Animator>().AddClip("Reload", clip);
        ReloadMgr reload = model.AddComponent<ReloadMgr>();
        reload.clip = clip;
        reload.PC = pc;
        Make("AimPlane", Vector3.zero).AddComponent<AimPlaneMgr>().CC = pc;
        FloorWeapon("Rifle", 2, new Vector3(4, 0.15f, 0), bullet, sound);
        FloorWeapon("Sniper", 3, new Vector3(-4, 0.15f, 0), bullet, sound);
        // Rifle2 repeats weapon id 2, so two floor pickups share one table entry.
        FloorWeapon("Rifle2", 2, new Vector3(4, 0.15f, 5), bullet, sound);
        GameObject obstacle = Make("Obstacle", new Vector3(-6, 1, 5));
        obstacle.tag = "Obstacle3";
        Box(obstacle, new Vector3(2, 2, 2), false);

        Room room1 = Make("Room1", Vector3.zero).AddComponent<Room>();
        Room room2 = Make("Room2", new Vector3(0, 0, 30)).AddComponent<Room>();
        // The boss starts inactive, 6 units into Room2. Room.enterDoor activates it when the
        // player enters Room2, because it is listed in room2.enemies.
        GameObject bossObj = Make("Boss", new Vector3(0, 1, 36), null, false);
        bossObj.tag = "Enemy";
        bossObj.layer = 10;
        bossObj.AddComponent<Rigidbody>().isKinematic = true;
        Box(bossObj, new Vector3(1.5f, 2, 1.5f), false);
        boss enemy = bossObj.AddComponent<boss>();
        enemy.maxHealth = 200;
        enemy.moveSpeed = 2;
        enemy.injuredMagnification = 1;
        enemy.injuredEnhance = 0;
        enemy.player = player.transform;
        enemy.room = room2;
        Make("BossModel", Vector3.zero, bossObj.transform).AddComponent<Animator>();
        enemy.weapon = Make("BossWeaponMount", new Vector3(0, 0, 0.5f), bossObj.transform).transform;
        // The boss carries its own weapon, id 4, on a mount built like the player's.
        MakeWeapon("BossGun", 4, Vector3.zero, enemy.weapon, bullet, sound);
        // Boom starts inactive and carries a CinemachineImpulseSource.
        enemy.boom = Make("Boom", Vector3.zero, bossObj.transform, false);
        enemy.boom.AddComponent<CinemachineImpulseSource>();
        // Slots follow Room's direction order: 0 up, 1 down, 2 left, 3 right. Room1's up door at z
        // 9.5 leads to Room2. Room2's down door, local z -9.5 under Room2 at z 30, sits at world z
        // 20.5 and leads back.
        room1.doors = new Door[] { MakeDoor("Room1DoorUp", new Vector3(0, 1, 9.5f), room1), null, null, null };
        room1.rooms = new Room[] { room2, null, null, null };
        room1.enemies = new Attributes[0];
        room2.doors = new Door[] { null, MakeDoor("Room2DoorDown", new Vector3(0, 1, -9.5f), room2), null, null };
        room2.rooms = new Room[] { null, room1, null, null };
        room2.enemies = new Attributes[] { enemy };
        // Must be named mgr, since Room.enterDoor looks the manager up by that name.
        Make("mgr", Vector3.zero).AddComponent<RoomMgr>().playerInRoom = room1;

        GameObject hudObj = UI("HUD", null);
        Transform hud = hudObj.transform;
        UIController ui = hudObj.AddComponent<UIController>();
        ui.Character = player;
        ui.pc = pc;
        ui.playerCam = cam;
        ui.MenuCam = menuCam;
        ui.Skill1_icon = UI("Skill1Icon", hud).AddComponent<Image>();
        ui.Skill2_icon = UI("Skill2Icon", hud).AddComponent<Image>();
        ui.Skill1_cd = UI("Skill1Mask", hud).AddComponent<Image>();
        ui.Skill2_cd = UI("Skill2Mask", hud).AddComponent<Image>();
        // These four Text fields are private on UIController, so Set assigns them by reflection.
        Set(ui, "CD1", MakeText("Skill1CD", hud, ""));
        Set(ui, "CD2", MakeText("Skill2CD", hud, ""));
        Set(ui, "wname", MakeText("WeaponName", hud, ""));
        Set(ui, "bltandres", MakeText("Ammo", hud, ""));
        ui.Ui = UI("PauseMenu", hud, false);
        // Resume calls changeInmenu with false. The main-menu button calls returnMainScene with no
        // argument.
        MakeButton("ResumeButton", ui.Ui.transform, "继续游戏").onClick.AddPersistentListener(ui, "changeInmenu", false);
        MakeButton("MainMenuButton", ui.Ui.transform, "返回主菜单").onClick.AddPersistentListener(ui, "returnMainScene");
        ui.unlock = MakeText("UnlockNotice", hud, "新的线索已解锁", false).gameObject;
        ui.BossHealth = UI("BossHealth", hud);
        ui.PlayerHealth = UI("PlayerHealth", hud);
        Size(ui.PlayerHealth, 200, 20);
        GameObject bar = UI("PlayerHealthBar", ui.PlayerHealth.transform);
        Size(bar, 200, 20);
        bar.AddComponent<Image>();
        // The line starts hidden; the NPC block below shows it for two seconds.
        Text say = MakeText("SayDialog", hud, "", false);

        // The clue panel starts hidden. ClueButton opens it and ClueCloseButton closes it, and its
        // PlotManager reads Plots.txt.
        GameObject clue = UI("CluePanel", hud, false);
        PlotManager plot = clue.AddComponent<PlotManager>();
        plot.plotsText = Asset("Plots.txt");
        VerticalLayoutGroup list = UI("VerticalLayoutPanel", clue.transform).AddComponent<VerticalLayoutGroup>();
        list.padding = new RectOffset { left = 10, right = 10, top = 10, bottom = 10 };
        list.spacing = 5;
        plot.content = MakeText("Content", clue.transform, "");
        Btn<ClickCloseBtn>("ClueCloseButton", clue.transform, "关闭").diag = clue;
        Btn<OnlySee>("ClueButton", hud, "线索").diag = clue;

        GameObject npc = Make("NPC", new Vector3(0, 1, -4));
        npc.AddComponent<NPCChat>().NPC_name = "NPC";
        Box(npc, new Vector3(2, 2, 2), true);
        // The flowchart built here holds the NPC block, whose commands run in order.
        Flowchart fc = Make("Flowchart", Vector3.zero).AddComponent<Flowchart>();
        fc.SetIntegerVariable("Sequence", 0);
        Block block = new Block("NPC");
        // Stores getNext() in Sequence. The PlotManager is found with FindObjectsOfTypeAll because
        // its panel is inactive, and it is the only one, so index 0 is it.
        block.CommandList.Add(() => { fc.SetIntegerVariable("Sequence", Resources.FindObjectsOfTypeAll<PlotManager>()[0].getNext()); return null; });
        // PlayerCanControl is called once before the message and once after it.
        block.CommandList.Add(() => { ui.PlayerCanControl(); return null; });
        block.CommandList.Add(() => { say.gameObject.SetActive(true); say.text = "NPC: 我发现了一条新线索 去线索面板看看吧。"; return null; });
        // The flowchart waits here 2 seconds, which is 100 frames of 0.02 s, before hiding the
        // line.
        block.CommandList.Add(() => new WaitForSeconds(2));
        block.CommandList.Add(() => { say.gameObject.SetActive(false); return null; });
        block.CommandList.Add(() => { ui.PlayerCanControl(); return null; });
        fc.AddBlock(block);
    }
}
