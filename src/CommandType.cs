/// <summary>
/// The kind of one RobotCommand step in a motor sequence.
/// </summary>
public enum CommandType
{
    MOVE_MOTOR,
    WAIT_MOTORS,
    DELAY
}
