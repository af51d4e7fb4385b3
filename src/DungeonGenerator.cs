/*
 * Builds a linear chain of rooms: one start room with exactly one exit, roomCount normal rooms,
 * then an end room. Each step moves the placement position by the previous room's size along its
 * chosen exit, picks a room with an entrance on the opposite side, then takes a random exit other
 * than that side. Rooms are instantiated as children of this object, with grid x and y used as
 * world x and y, and placedRooms maps each position to its data. Generate clears children and
 * state first so it can be rerun; a failed lookup logs an error and stops, leaving the rooms
 * placed so far.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class DungeonGenerator : MonoBehaviour
{
    [Header("Библиотеки комнат")]
    public List<RoomData> startRooms;
    public List<RoomData> normalRooms;
    public List<RoomData> endRooms;

    [Header("Генерация")]
    public int roomCount = 5;

    private Vector2Int currentPosition = Vector2Int.zero;
    private Dictionary<Vector2Int, RoomData> placedRooms = new Dictionary<Vector2Int, RoomData>();
    /// <summary>
    /// Exit direction of the last placed room, written through the room pickers' out parameters.
    /// </summary>
    private Vector2Int direction;

    void Start()
    {
        Generate();
    }

    public void Generate()
    {
        ClearChildren();
        placedRooms.Clear();
        currentPosition = Vector2Int.zero;

        // Стартовая комната
        RoomData startRoom = GetRandomRoomWithSingleExit(startRooms, out direction);
        if (startRoom == null)
        {
            Debug.LogError("Нет подходящей стартовой комнаты");
            return;
        }

        PlaceRoom(startRoom, currentPosition);

        for (int i = 0; i < roomCount; i++)
        {
            // Смещаем позицию на размер предыдущей комнаты по направлению выхода
            Vector2Int offset = Vector2Int.RoundToInt(Vector2.Scale(direction, startRoom.size));
            // Example: exit right (1,0) from a room of size (10,8) gives offset (10,0), placing
            // the next room 10 units to the right.
            Vector2Int newPos = currentPosition + offset;

            // Подбираем следующую комнату, чтобы можно было выйти в обратную сторону
            Vector2Int oppositeDir = GetOppositeDirection(direction);
            // An exit to the right needs an entrance on the left; direction is then overwritten
            // with the new room's exit.
            RoomData nextRoom = GetRandomConnectingRoom(normalRooms, oppositeDir, out direction);

            if (nextRoom == null)
            {
                Debug.LogError("Не удалось найти подходящую промежуточную комнату");
                return;
            }

            PlaceRoom(nextRoom, newPos);
            currentPosition = newPos;
            // startRoom now holds the previous room, whose size sets the next offset.
            startRoom = nextRoom;
        }

        // Конечная комната
        Vector2Int finalOffset = Vector2Int.RoundToInt(Vector2.Scale(direction, startRoom.size));
        Vector2Int finalPos = currentPosition + finalOffset;

        // Not random: the first end room in list order with the matching entrance.
        RoomData endRoom = GetRoomWithEntrance(endRooms, GetOppositeDirection(direction));
        if (endRoom == null)
        {
            Debug.LogError("Не удалось найти финальную комнату с нужным входом");
            return;
        }

        PlaceRoom(endRoom, finalPos);
    }

    private void PlaceRoom(RoomData roomData, Vector2Int position)
    {
        Vector3 worldPosition = new Vector3(position.x, position.y, 0);
        Instantiate(roomData.roomPrefab, worldPosition, Quaternion.identity, transform);
        // Dictionary.Add throws if a room already occupies this position.
        placedRooms.Add(position, roomData);
    }

    private RoomData GetRandomRoomWithSingleExit(List<RoomData> rooms, out Vector2Int exitDir)
    {
        // Shuffles by ordering on a random key; the first room with exactly one exit wins.
        foreach (var room in rooms.OrderBy(r => Random.value))
        {
            Vector2Int exit = GetSingleExitDirection(room);
            if (exit != Vector2Int.zero)
            {
                exitDir = exit;
                return room;
            }
        }

        exitDir = Vector2Int.zero;
        return null;
    }

    private RoomData GetRandomConnectingRoom(List<RoomData> rooms, Vector2Int requiredEntrance, out Vector2Int nextDirection)
    {
        // Only rooms with an entrance on the required side qualify; ToList fixes the shuffled
        // order once.
        foreach (var room in rooms.Where(r => HasEntrance(r, requiredEntrance)).OrderBy(r => Random.value).ToList())
        {
            Vector2Int exit = GetRandomExitExcluding(room, requiredEntrance);
            if (exit != Vector2Int.zero)
            {
                nextDirection = exit;
                return room;
            }
        }

        nextDirection = Vector2Int.zero;
        return null;
    }

    private RoomData GetRoomWithEntrance(List<RoomData> rooms, Vector2Int requiredEntrance)
    {
        return rooms.FirstOrDefault(r => HasEntrance(r, requiredEntrance));
    }

    private Vector2Int GetSingleExitDirection(RoomData room)
    {
        var exits = GetAvailableExits(room);
        // Zero or several exits return zero, which callers treat as no match.
        return exits.Count == 1 ? exits[0] : Vector2Int.zero;
    }

    private Vector2Int GetRandomExitExcluding(RoomData room, Vector2Int excludeDir)
    {
        // Drops the exit that would lead straight back; if none remain, zero makes the caller skip
        // this room.
        var exits = GetAvailableExits(room).Where(d => d != excludeDir).ToList();
        return exits.Count > 0 ? exits[Random.Range(0, exits.Count)] : Vector2Int.zero;
    }

    private List<Vector2Int> GetAvailableExits(RoomData room)
    {
        List<Vector2Int> exits = new List<Vector2Int>();
        if (room.hasExitUp) exits.Add(Vector2Int.up);
        if (room.hasExitDown) exits.Add(Vector2Int.down);
        if (room.hasExitLeft) exits.Add(Vector2Int.left);
        if (room.hasExitRight) exits.Add(Vector2Int.right);
        return exits;
    }

    private bool HasEntrance(RoomData room, Vector2Int dir)
    {
        // Any direction other than the four unit vectors has no entrance.
        if (dir == Vector2Int.up) return room.hasEntranceUp;
        if (dir == Vector2Int.down) return room.hasEntranceDown;
        if (dir == Vector2Int.left) return room.hasEntranceLeft;
        if (dir == Vector2Int.right) return room.hasEntranceRight;
        return false;
    }

    private Vector2Int GetOppositeDirection(Vector2Int dir)
    {
        return -dir;
    }

    private void ClearChildren()
    {
        // From the last child down, since each DestroyImmediate removes its child from the list at
        // once. Unlike Destroy, which waits until the end of the frame, it removes the old rooms
        // before the new ones are instantiated.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(transform.GetChild(i).gameObject);
        }
    }
}
