/// <summary>
/// Lists connection states in order; Offline is zero, so an unset value reads Offline.
/// </summary>
public enum SmartFoxState
{
    Offline,
    Connected,
    Loged_in,
    Disconnected
}
