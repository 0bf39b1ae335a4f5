/*
 * Exposes a player's position, collider and physics, plus a jump bonus, update blocking and
 * two-step death calls.
 */
using UnityEngine;

public interface IPlayer
{
    float GetDirection();
    Vector3 GetPosition();
    Vector3 GetCenterPosition();
    BoxCollider2D GetBoxCollider();
    void SetPosition(Vector2 position);
    MyPhysics GetPhysics();
    void JumpBonus(float value);
    void BlockUpdate();
    void DeathStart();
    void DeathEnd();
}
