/// <summary>
/// An input source that, once begun, drives the IControl it is given.
/// </summary>
public interface ISteering
{
    void Begin(IControl control);
}
