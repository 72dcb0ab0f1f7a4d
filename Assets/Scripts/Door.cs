/*
 * A doorway trigger: Doorinit stores the owning room and a direction, and a Player entering calls
 * room.enterDoor with it.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    public Room room;
    public int dir;
    public void Doorinit(Room _room, int _dir)
    {
        room = _room;
        dir = _dir;
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            room.enterDoor(dir);
        }
    }
}
