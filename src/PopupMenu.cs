/*
 * A pause overlay that freezes time while shown and highlights the button under the pointer.
 * Action stores the controller and toggles the pause, and the Continue, Restart and Quit buttons
 * forward to that controller. Enter and Exit recolour one image and its texts at a time.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupMenu : MonoBehaviour
{
    [Header("Requirement - state")]
    IController controller;
    [Header("Menu Glowne - kopia")]
    public Color kolorImageEnter;
    public Color kolorImageExit;
    public Color kolorTextEnter;
    public Color kolorTextExit;
    Image obrazekStary;
    Text[] tekstStary;

    public void Action(IController controller)
    {
        this.controller = controller;

        Pauza(!Info.Pause);
    }

    public void Koniec()
    {
        Pauza(false);
    }

    void Pauza(bool wynik)
    {
        // Time scale is 0 while paused and 1 otherwise, and Info.Pause mirrors the overlay's
        // visibility.
        Time.timeScale = 1 - wynik.ToInt();

        gameObject.SetActive(wynik);

        Info.Pause = wynik;
    }

    public void Poczatek()
    {
        Pauza(true);
    }

    public void Continue()
    {
        controller.Continue();
    }

    public void Restart()
    {
        if(Info.online)
        {
            // An online restart resets state to {5, 0} before the controller reloads.
            Info.state = new int[]{5, 0};
        }

        controller.Restart();
    }

    public void Quit()
    {
        controller.Quit();
    }

    void ColorEnterExit(Color obraz, Color tekst)
    {
        if(!obrazekStary)
        {
            return;
        }

        obrazekStary.color = obraz;

        foreach(Text i in tekstStary)
        {
            // Texts that are raycast targets keep their own colour.
            if(!i.raycastTarget)
            {
                i.color = tekst;
            }
        }
    }

    public void Enter(Image obraz)
    {
        // This restores the previously highlighted button first, so only one stays highlighted.
        Exit();

        obrazekStary = obraz;

        tekstStary = obraz.GetComponentsInChildren<Text>();

        ColorEnterExit(kolorImageEnter, kolorTextEnter);
    }

    public void Exit()
    {
        ColorEnterExit(kolorImageExit, kolorTextExit);

        obrazekStary = null;

        tekstStary = null;
    }
}
