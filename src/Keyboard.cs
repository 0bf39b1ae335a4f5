using UnityEngine;

/// <summary>
/// Keys scheme: arrows walk, Space jumps, Down crouches and slams in the air, X attacks.
/// </summary>
public class Keyboard : MonoBehaviour, ISteering
{
    public IControl control;

    public void Begin(IControl control)
    {
        this.control = control;
    }

    private void Update()
    {
        float pozycja = 0;
        if (Input.GetKey(KeyCode.LeftArrow))
            pozycja -= 1;
        if (Input.GetKey(KeyCode.RightArrow))
            pozycja += 1;
        bool slam = Input.GetKey(KeyCode.DownArrow);
        if (Input.GetKeyDown(KeyCode.DownArrow)) control.Slam();
        control.Move(pozycja);
        if (Input.GetKeyDown(KeyCode.Space)) control.Jump();
        control.Crouch(slam, false);
        if (Input.GetKeyDown(KeyCode.X)) control.Attack();
    }
}
