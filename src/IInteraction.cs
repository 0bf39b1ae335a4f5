/// <summary>
/// Object interface where Action, Bounce and Gravity return a bool and Deactive returns nothing.
/// </summary>
public interface IInteraction
{
    bool Action(int id, bool player);
    bool Bounce();
    bool Gravity();
    void Deactive();
}
