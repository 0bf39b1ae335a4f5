/// <summary>
/// Exposes three commands to callers: Continue, Restart and Quit, none taking arguments.
/// </summary>
public interface IController
{
    void Continue();
    void Restart();
    void Quit();
}
