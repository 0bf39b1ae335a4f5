using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Floating-stick scheme. A touch on the left half spawns a joystick where it lands; swipes on the
/// right half trigger jump, slam or attack.
/// </summary>
public class Virtual : MonoBehaviour, ISteering
{
    public IControl control;
    public Transform pad;
    private bool istnieje, skokStary, slamStary;
    private Vector3 pozycjaDotyk;
    private List<Vector2> dotykPoczatek = new List<Vector2>();
    private List<int> dotykZakonczono = new List<int>();
    private int dotykIlosc;

    public void Begin(IControl control)
    {
        this.control = control;
    }

    private void Update()
    {
        Dotyk();
    }

    //Dotyk
    private void Dotyk()
    {
        int ilosc = Input.touchCount;
        bool mozna = false;
        float pozycja = 0f;
        bool jump = false;
        bool slam = false;
        bool attack = false;
        // Drops touches that ended last frame first, so stored start positions line up with this
        // frame's touch indices.
        DotykKoniec();
        for (int i = 0; i < ilosc; i++)
        {
            bool tuWalcz = true;      //ustawiamy true przy zwykłym dotknięciu, false gdy w lewo, gdzie jest pad
            Touch touch = Input.GetTouch(i);
            //pobieram pozycję dotyku
            Vector3 touchPosition = Camera.main.ScreenToViewportPoint(touch.position) - new Vector3(0.5f, 0.5f);
            // Scales the centred viewport point to 1920x1080 units whatever the real resolution.
            // Viewport (0.75, 0.5) becomes (480, 0), and negative x means the left half.
            touchPosition = new Vector3(touchPosition.x * 1920, touchPosition.y * 1080);
            TouchPhase phase = touch.phase;
            //jeśli pierwszy raz dotykamy ekranu, lub jeśli zwiększyła się ilośc dotyków
            //Zapisujemy pozycję dotyku
            if (phase == TouchPhase.Began || dotykIlosc <= i)
            {
                dotykIlosc++;
                // Inserting at i keeps dotykPoczatek indexed the same way as Input.GetTouch.
                dotykPoczatek.Insert(i, touchPosition);
            }
            //Jeśli ekran przestał być dotykany, to znaczy, że musimy usunąć dotyk z listy
            if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
            {
                // The entry stays for this frame's swipe check; DotykKoniec removes it next frame.
                dotykZakonczono.Add(i);
            }
            //Odbieramy pozycje z początku
            Vector2 roznica = (Vector2)touchPosition - dotykPoczatek[i];
            bool prawa = false;
            //Czy dotyk znajdował się na prawej
            if (dotykPoczatek[i].x > 0)
                prawa = true;
            //Czy dotyk znajduje się na padzie
            if (touchPosition.x < 0)
                tuWalcz = false;
            //Kiedy pierwszy dotyk
            if (touch.phase == TouchPhase.Began)
            {
                // Only one pad exists. Setting mozna stops another left touch from taking it over
                // this frame.
                if (istnieje == false && tuWalcz == false)
                {
                    //Musi wystąpić
                    istnieje = true;
                    //Ustaj pozycję
                    pozycjaDotyk = touchPosition;
                    //Umieszczamy względem myszki
                    pad.parent.gameObject.SetActive(true);
                    pad.parent.GetChild(0).localPosition = touchPosition;
                    RuchGalka(touchPosition);
                    mozna = true;
                }
            }
            else if ((touch.phase == TouchPhase.Moved) || (touch.phase == TouchPhase.Stationary))  //Jeśli ruch albo nieruch
            {
                if (istnieje == true && mozna == false && tuWalcz == false)
                {
                    //Jeśli odległość od obecnej, jest większa od 30 jednostek, niż od początku tez przesuwa w tą stronę
                    if (Vector2.Distance(touchPosition, pozycjaDotyk) > 30)
                    {
                        pozycja = RuchGalka(touchPosition);
                    }
                    else //Pozostaw bez ruchu galki
                    {
                        pad.position = pad.parent.GetChild(0).position;
                    }
                    mozna = true;
                }
            }

            //Sprawdza czy wykonano przesunięcie po prawej stronie
            if (phase != TouchPhase.Began && (roznica.magnitude > 100f && prawa && tuWalcz))
            {
                //Ustawia tryby dla pionu, i wykl. poziom
                if (Mathf.Abs(roznica.y * 2) > Mathf.Abs(roznica.x))
                {
                    //Tryb pionowy, Góra, lub przyklęk w dół
                    if (roznica.y > 0)
                        jump = true;
                    else
                        slam = true;
                }
                else
                {
                    attack = true;
                }
            }
        }
        //Usuwamy, gdy nie ma elementu
        if (istnieje == true && mozna == false)
        {
            istnieje = false;
            pad.parent.gameObject.SetActive(istnieje);
        }
        //Actions of all movements
        if (slam == true && slamStary == false) control.Slam();
        control.Move(pozycja);
        if (jump == true && skokStary == false) control.Jump();
        control.Crouch(slam, false);
        if (attack == true) control.Attack();
        skokStary = jump;
        slamStary = slam;
    }

    /// <summary>
    /// Clamps the knob's x offset from the anchor to ±60 and returns it scaled to -1..1: offset 90
    /// gives 1, offset -30 gives -0.5.
    /// </summary>
    private float RuchGalka(Vector3 pozycja)
    {
        //Obliczanie odległości pomiędzy obecnej zdarzeniem od anchora
        float pozycjaDotykX = pozycja.x - pozycjaDotyk.x;
        //Odczytanie maksymalnego dostępnego dystansu
        float maxDystans = 60;
        //Sprawdza czy wychodzi poza zasięg
        if (Mathf.Abs(pozycjaDotykX) > maxDystans)
        {
            pozycjaDotykX = maxDystans * Mathf.Sign(pozycjaDotykX);
        }
        //obliczanie nowej pozycji
        pozycja = new Vector3(pozycjaDotykX, 0) + pozycjaDotyk;
        pad.localPosition = pozycja;
        //Zwraca jak bardzo w jedną z dwóch stron
        return pozycjaDotykX / maxDystans;
    }

    private void DotykKoniec()
    {
        int ilosc = dotykZakonczono.Count;
        if (ilosc == 0)
        {
            return;
        }
        for (int i = 0; i < ilosc; i++)
        {
            dotykIlosc--;
            // Indices were stored in ascending order, and each earlier removal shifts later
            // entries down by one, hence minus i.
            dotykPoczatek.RemoveAt(dotykZakonczono[i] - i);
        }
        dotykZakonczono.Clear();
    }
}
