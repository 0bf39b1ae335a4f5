/// <summary>
/// Unity serializes enums by number, so append members rather than reorder.
/// </summary>
public enum AudioType
{
    countdown, explosion, item, special
}
