/// <summary>
/// Extends the generic state controller over StateGameBase states with a reference to the owning
/// GameFramework and a game-end flag, both plain set/get pairs with no checks; the pre- and
/// post-update hooks do nothing.
/// </summary>
public class GameStateController : StateController<StateGameBase>
{
    protected bool _bGameEnd = false;
    protected GameFramework _parentFramework = null;

    public GameStateController(System.Type initState)
        : base(initState)
    {
    }
    ~GameStateController()
    {
    }

    public void SetGameFramework(GameFramework framework)
    {
        _parentFramework = framework;
    }

    public GameFramework GetGameFramework()
    {
        return _parentFramework;
    }

    public void SetGameEnd(bool flag)
    {
        _bGameEnd = flag;
    }

    public bool IsGameEnd()
    {
        return _bGameEnd;
    }

    public override void PreUpdate()
    {
    }
    public override void PostUpdate()
    {
    }
}
