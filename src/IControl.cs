/// <summary>
/// Commands a steering source sends each frame: move, jump, slam, crouch and attack.
/// </summary>
public interface IControl
{
    void Move(float value);
    void Jump();
    void Slam();
    void Crouch(bool result, bool admin);
    void Attack();
}
