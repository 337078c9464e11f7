/// <summary>
/// Each read of Instance builds a new MediatorSDK, stores it in the field and returns it.
/// </summary>
public static class Mediator
{
    public static IMediator Instance
    {
        get
        {
            _Mediator = new MediatorSDK();
            return _Mediator;
        }
    }

    private static IMediator _Mediator = null;
}
