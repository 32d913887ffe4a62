/// <summary>
/// The rank a registered ID is saved under.
/// </summary>
public enum UserIDType
{
    COMMANDER,
    CAPTAIN,
    LIEUTENANT,
    SCUM,
    TROOPER
}
