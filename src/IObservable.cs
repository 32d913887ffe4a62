/// <summary>
/// Something a caster of type T can look at; Observered returns the GazeObject that the caster
/// then holds as observed.
/// </summary>
public interface IObservable<T>
{
    GazeObject Observered(T Obsever);
}
