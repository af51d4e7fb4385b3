/*
 * Component holding the RoomData a room is linked to.
 */
using UnityEngine;

public class RoomInstance : MonoBehaviour
{
    public RoomData roomData;
}
