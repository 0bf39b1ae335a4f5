/// <summary>
/// Three music choices, with None declared as the last value.
/// </summary>
public enum MusicType
{
    Medieval, Menu, None
}
