/*
 * Turns up to two touches per frame into IControl commands by testing fixed viewport regions:
 * bottom-left zones steer, bottom-right zones jump or attack, and a right-edge band above them
 * slams. Begin must set the control first, because Update calls it every frame. Jump and slam
 * trigger only on their first held frame, while attack repeats every frame.
 */
using UnityEngine;

public class VirtualArrows : MonoBehaviour, ISteering
{
    public IControl control;
    public GameObject arrows;
    private bool skokStary, slamStary;

    public void Begin(IControl control)
    {
        this.control = control;
    }

    private void Update()
    {
        int pozycja = 0;
        bool skok = false, slam = false, attack = false;
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (i == 2)
                break;
            //Sprawdza jak wyglądają powyższe pozycje
            Vector3 spozycja = Camera.main.ScreenToViewportPoint(Input.GetTouch(i).position);
            if (spozycja.y < 0.3)
            {
                if (spozycja.x < 0.22)
                {
                    // An x below 0.22 moves -1 and an x from 0.22 to below 0.44 moves +1; if both
                    // touches land here, the later one wins.
                    pozycja = -1;
                }
                else if (spozycja.x < 0.44)
                {
                    pozycja = 1;
                }
                else if (spozycja.x > 0.84)
                {
                    skok = true;
                }
                else if (spozycja.x > 0.68)
                {
                    attack = true;
                }
            }
            else if (spozycja.y < 0.6f && spozycja.x > 0.87)
            {
                slam = true;
            }
        }
        if (slam == true && slamStary == false) control.Slam();
        control.Move(pozycja);
        if (skok == true && skokStary == false) control.Jump();
        control.Crouch(slam, false);
        if (attack == true) control.Attack();
        // The stored values let the next frame detect when jump or slam begins.
        skokStary = skok;
        slamStary = slam;
    }
}
