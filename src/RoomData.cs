/*
 * Asset describing one room: its prefab, its type, its size in grid units (used to offset the next
 * room), and separate entrance and exit flags for each side.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RoomData", menuName = "Dungeon/RoomData")]
public class RoomData : ScriptableObject
{
    public GameObject roomPrefab;
    public RoomType roomType;

    public Vector2Int size;

    [Header("Входы")]
    public bool hasEntranceUp;
    public bool hasEntranceDown;
    public bool hasEntranceLeft;
    public bool hasEntranceRight;

    [Header("Выходы")]
    public bool hasExitUp;
    public bool hasExitDown;
    public bool hasExitLeft;
    public bool hasExitRight;
}
