/*
 * Holds a room's doors, neighbour rooms and enemies, indexed by direction, and hands each door its
 * index on Awake. enterDoor moves the player only once clean is set, which destoryEnemy does when
 * no listed enemy has health above zero. It then records the new room on the object named mgr and
 * activates that room's enemies.
 */
using UnityEngine;

/// <summary>
/// A room: doors and neighbours by direction (0 up, 1 down, 2 left, 3 right) and its enemies.
/// </summary>
public class Room : MonoBehaviour {

    public Door[] doors;
    public Room[] rooms;
    public Attributes[] enemies;
    public bool clean;

    private void Awake() {
        for(int i = 0; i < doors.Length; i++) {
            if(doors[i] != null) {
                doors[i].Doorinit(this, i);
            }
        }
    }

    public void enterDoor(int dir) {
        // A direction past the array or without a neighbour is ignored.
        if(!clean || dir >= rooms.Length || rooms[dir] == null) {
            return;
        }
        Room next = rooms[dir];
        Transform player = GameObject.FindGameObjectWithTag("Player").transform;
        // Keeps the player's height and takes only x and z from the target room.
        player.position = new Vector3(next.transform.position.x, player.position.y, next.transform.position.z);
        GameObject.Find("mgr").GetComponent<RoomMgr>().playerInRoom = next;
        foreach(Attributes enemy in next.enemies) {
            if(enemy != null) {
                enemy.gameObject.SetActive(true);
            }
        }
    }

    public void destoryEnemy() {
        foreach(Attributes enemy in enemies) {
            if(enemy != null && enemy.curHealth > 0) {
                return;
            }
        }
        clean = true;
    }

}
