/// <summary>
/// One step of a patrol route. The names are written to and read from the saved patrol JSON, so
/// they must not be renamed.
/// </summary>
public enum Patrol
{
    WALK,
    TURN_RIGHT,
    TURN_LEFT,
    PAUSE,
    ACTION
}
