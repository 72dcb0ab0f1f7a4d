using UnityEngine;

/// <summary>
/// Knows the room the player is in.
/// </summary>
public class RoomMgr : MonoBehaviour {

    public Room playerInRoom;

}
