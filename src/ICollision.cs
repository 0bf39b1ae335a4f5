/// <summary>
/// Lets an object react to a collision, given the MyPhysics instance involved.
/// </summary>
public interface ICollision
{
    void Collision(MyPhysics physics);
}
