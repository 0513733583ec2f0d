/// <summary>
/// Abstract StateBase subclass used as the state type of GameStateController; adds only a protected
/// constructor.
/// </summary>
public abstract class StateGameBase : StateBase
{
    protected StateGameBase()
    {
    }
}
