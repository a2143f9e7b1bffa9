/// <summary>
/// Room categories, with None as the zero value an unassigned field holds.
/// </summary>
public enum TypeRoom
{
    None,
    ROOM_NORMAL,
    ROOM_TOURNAMENT,
    ROOM_VIP,
    ROOM_ADMIN
}
