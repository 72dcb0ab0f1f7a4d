/*
 * Loads skill definitions from a comma-separated TextAsset into a dictionary keyed by id, and
 * hands out copies through GetSkillInfo. The SkillsInfo component is reached through Instance.
 * Instance searches the scene on every access, creates a manager object if none exists, and keeps
 * it across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillInfo {
    public int id;
    public string name;
    public string icon;
    public string description;
    public SkillMode mode;
    public float actime;
    public float cd;
    public float actrange;
    public string animation;
    public string obj;

    /// <summary>
    /// MemberwiseClone makes a shallow copy. Every field is a value type or a string, so changing
    /// the copy leaves the dictionary entry untouched.
    /// </summary>
    public SkillInfo Clone() {
        return MemberwiseClone() as SkillInfo;
    }

}


public class SkillsInfo : MonoBehaviour {

    static SkillsInfo instance;
    public TextAsset skillsInfo;


    private Dictionary<int, SkillInfo> SkillDic = new Dictionary<int, SkillInfo>();

    public static SkillsInfo Instance {
        get {
            // The scene is searched on every access, not only the first time.
            instance = FindObjectOfType(typeof(SkillsInfo)) as SkillsInfo;
            if(instance == null) {
                GameObject skillsmanager = new GameObject("SkillsManager");
                // A manager created here has no TextAsset assigned, so its ReadSkills returns at
                // once and its dictionary stays empty.
                instance = skillsmanager.AddComponent<SkillsInfo>();
            }
            DontDestroyOnLoad(instance);
            return instance;
        }
    }

    private void Awake() {
        ReadSkills();
    }

    void ReadSkills() {
        if(skillsInfo == null) {
            return;
        }

        string[] lines = skillsInfo.text.Split('\n');
        // Lines.Length − 1 skips the empty element after a trailing newline.
        for (int i = 0; i < lines.Length - 1; i++){
            // The columns are id, name, icon, description, mode, actime, cd, actrange, animation
            // and obj.
            string[] words = lines[i].Split(',');

            int id = int.Parse(words[0]);
            string name = words[1];
            string icon = words[2];
            string description = words[3];

            // A mode string other than "passive" or "initiative" falls back to initiative.
            SkillMode mode = SkillMode.initiative;
            switch(words[4]) {
                case "initiative":
                    mode = SkillMode.initiative;
                    break;
                case "passive":
                    mode = SkillMode.passive;
                    break;
            }

            float actime = float.Parse(words[5]);
            float cd = float.Parse(words[6]);
            float actrange = float.Parse(words[7]);
            string animation = words[8];
            string obj = words[9];

            SkillInfo skill = new SkillInfo {
                id = id,
                name = name,
                icon = icon,
                description = description,
                mode = mode,
                actime=actime,
                cd=cd,
                actrange=actrange,
                animation=animation,
                obj=obj
            };
            // Add throws if two lines share an id.
            SkillDic.Add(skill.id, skill);
        }
    }

    public SkillInfo GetSkillInfo(int id) {
        // Each call returns a fresh copy, so two characters with the same skill id do not share
        // one object.
        return SkillDic[id].Clone();
    }

}
