/*
 * Parses a comma-separated weapon table into a dictionary keyed by id when the component wakes,
 * and GetWeaponInfo hands out a Clone of the stored entry. Instance looks for the component in the
 * scene, or adds one on a new object, and keeps it across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the weapon table (id,name,damage,fireInterval,reloadTime,bulletOffset,maxBullets,maxReserve,
/// flySpeed,lifeTime,penetration,damageMagnification,damageEnhance); GetWeaponInfo returns a copy.
/// </summary>
public class WeaponsInfo : MonoBehaviour {

    static WeaponsInfo instance;
    public TextAsset weaponsInfo;

    private Dictionary<int, WeaponInfo> WeaponDic = new Dictionary<int, WeaponInfo>();

    public static WeaponsInfo Instance {
        get {
            // Searches the scene on every access, not only the first. An instance added below has
            // no table assigned, so its Awake reads nothing.
            instance = FindObjectOfType(typeof(WeaponsInfo)) as WeaponsInfo;
            if(instance == null) {
                GameObject weaponsmanager = new GameObject("WeaponsManager");
                instance = weaponsmanager.AddComponent<WeaponsInfo>();
            }
            DontDestroyOnLoad(instance);
            return instance;
        }
    }

    private void Awake() {
        ReadWeapons();
    }

    void ReadWeapons() {
        if(weaponsInfo == null) {
            return;
        }

        string[] lines = weaponsInfo.text.Split('\n');
        // The piece after the last newline is skipped, so the table must end with a newline or its
        // final row is lost. A row with fewer than thirteen fields, or a bad number, throws.
        for (int i = 0; i < lines.Length - 1; i++){
            string[] words = lines[i].Split(',');

            WeaponInfo weapon = new WeaponInfo {
                id = int.Parse(words[0]),
                name = words[1],
                damage = float.Parse(words[2]),
                fireInterval = float.Parse(words[3]),
                reloadTime = float.Parse(words[4]),
                bulletOffset = float.Parse(words[5]),
                maxBullets = int.Parse(words[6]),
                maxReserve = int.Parse(words[7]),
                flySpeed = float.Parse(words[8]),
                lifeTime = float.Parse(words[9]),
                penetration = int.Parse(words[10]),
                damageMagnification = float.Parse(words[11]),
                damageEnhance = float.Parse(words[12])
            };
            // A repeated id throws from Add.
            WeaponDic.Add(weapon.id, weapon);
        }
    }

    public WeaponInfo GetWeaponInfo(int id) {
        // An id that is not in the table throws KeyNotFoundException.
        return WeaponDic[id].Clone();
    }

}
