/*
 * Keeps one lazily created pool that maps an object's name to the objects handed back under that
 * name. CreateObj reuses the first inactive one, moved and reactivated, or else instantiates the
 * Resources prefab and names it plainly, so a later Recycle files it under the same key.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools inactive objects by name; a new one is instantiated from Resources "Prefabs/NAME".
/// </summary>
public class ObjectPool {

    static ObjectPool instance;

    private Dictionary<string, List<GameObject>> PoolDic = new Dictionary<string, List<GameObject>>();

    public static ObjectPool Instance {
        get {
            if(instance == null) {
                instance = new ObjectPool();
            }
            return instance;
        }
    }

    public GameObject CreateObj(string name, Vector3 position, Quaternion rotation) {
        List<GameObject> pool;
        if(PoolDic.TryGetValue(name, out pool)) {
            // Drops entries destroyed elsewhere, which Unity's overloaded == reports as null.
            pool.RemoveAll(obj => obj == null);
            foreach(GameObject obj in pool) {
                if(!obj.activeSelf) {
                    obj.transform.SetPositionAndRotation(position, rotation);
                    obj.SetActive(true);
                    return obj;
                }
            }
        }
        // For example, name Bullet loads Prefabs/Bullet; the clone's "(Clone)" suffix is
        // overwritten so the pool key stays Bullet.
        GameObject go = Object.Instantiate(Resources.Load("Prefabs/" + name), position, rotation) as GameObject;
        go.name = name;
        return go;
    }

    public void Recycle(GameObject obj) {
        obj.SetActive(false);
        List<GameObject> pool;
        if(!PoolDic.TryGetValue(obj.name, out pool)) {
            pool = new List<GameObject>();
            PoolDic.Add(obj.name, pool);
        }
        // Recycling the same object twice keeps it listed only once.
        if(!pool.Contains(obj)) {
            pool.Add(obj);
        }
    }

}
