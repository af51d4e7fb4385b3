/// <summary>
/// Where a room template stands in the chain DungeonGenerator builds.
/// </summary>
public enum RoomType
{
    Start,
    Normal,
    End
}
