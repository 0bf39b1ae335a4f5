/// <summary>
/// Something that can be loaded from a single string of information.
/// </summary>
public interface ILoad
{
    void Load(string info);
}
