/*
 * Drives the HUD: two status counters with icons, a fading achievement panel and a message line.
 * Each status has a token in statusAkcjaId. Every new icon animation increments the token, and
 * running coroutines quit when it no longer matches, so the latest animation wins. Icons snap to y
 * 0, then after 2 s slide up to y 250.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI : MonoBehaviour {

    public Text communique;

    public Transform[] statusIkona;
    public Text[] statusTekst;

    public PopupMenu menu;

    // zmienne statystyczne
    private int[] statusAkcjaId = new int[2];

    //odswieza tekst na nowa ilosc statusu
    public void StatusAktualizacja(int id) {
        statusTekst[id].text = Info.state[id].ToString();
    }

    //odswieza wszystkie statusy i chowa ich ikony
    public void StatusCaloscOdswiezenie() {
        // The fixed count of 2 requires at least two icons and two texts.
        for (int a = 0; a < 2; a++) {
            StatusAktualizacja(a);
            Vector2 pozycja = StatusIkonaWysokoscPoczatek(statusIkona[a]);
            StartCoroutine(StatusIkonaZmianaWysokosc(a, ++statusAkcjaId[a], pozycja, statusIkona[a]));
        }
    }

    //zmiana rozmiaru danej ikony
    public IEnumerator StatusIkonaZmianaRozmiar(Transform obiekt, int id, Transform zamiennik = null) {
        // Shrinks the icon from scale 1.5 to 1 over about half a second. It then slides zamiennik,
        // if given, from its current position, or else the icon itself, under the same token.
        int akcjaId = ++statusAkcjaId[id];
        Vector2 pozycja = StatusIkonaWysokoscPoczatek(obiekt);
        for (float i = 1.5f; i > 1; i -= Time.deltaTime) {
            if (statusAkcjaId[id] != akcjaId) yield break;
            obiekt.localScale = Vector3.one * i;
            yield return new WaitForEndOfFrame();
        }
        obiekt.localScale = Vector3.one;
        if (zamiennik) {
            obiekt = zamiennik;
            pozycja = zamiennik.localPosition;
        }
        StartCoroutine(StatusIkonaZmianaWysokosc(id, akcjaId, pozycja, obiekt));
    }

    public Vector2 StatusIkonaWysokoscPoczatek(Transform obiekt) {
        // Only y is reset to 0; x is kept.
        Vector2 pozycja = obiekt.localPosition;
        pozycja.y = 0f;
        obiekt.localPosition = pozycja;
        return pozycja;
    }

    //zmiana wysokosci danej ikony
    public IEnumerator StatusIkonaZmianaWysokosc(int id, int akcjaId, Vector2 pozycja, Transform obiekt) {
        yield return new WaitForSeconds(2.0f);
        for (float i = 0; i < 1; i += Time.deltaTime) {
            if (statusAkcjaId[id] != akcjaId) yield break;
            // Rises linearly over about a second; for example, at i = 0.5 the icon sits at y 125.
            pozycja.y = 250 * i;
            obiekt.localPosition = pozycja;
            yield return new WaitForEndOfFrame();
        }
        pozycja.y = 250f;
        obiekt.localPosition = pozycja;
        if (statusAkcjaId[id] != akcjaId) yield break;
        statusAkcjaId[id] = 0;
    }

    public void PokazStatus() {
        int id = 0;
        foreach (Transform ikona in statusIkona)
        {
            // Each icon gets a new token, so any animation already running on it stops.
            int idAkcji = ++statusAkcjaId[id];
            ikona.localScale = Vector3.one;
            Vector2 pozycja = StatusIkonaWysokoscPoczatek(ikona);
            StartCoroutine(StatusIkonaZmianaWysokosc(id++, idAkcji, pozycja, ikona));
        }
    }

    //zakonczenie poziomu zwraca wynik w informacjach o osiagnieciu
    public void MapaPoczatekOsiagniecia(Initializer initializer, string header, string body) {
        Transform tabela = Main.CanvasChildNew(transform, Instantiate(initializer.achievementInfo), Vector2.zero);
        // Sibling index 0 draws the panel behind the canvas's other children. The panel's first
        // two Text components receive header and body.
        tabela.SetSiblingIndex(0);
        Text[] tekst = tabela.GetComponentsInChildren<Text>();
        tekst[0].text = header;
        tekst[1].text = body;
        StartCoroutine(OsiagniecieInfo(tekst, tabela.gameObject));
    }

    private IEnumerator OsiagniecieInfo(Text[] array, GameObject tabela)
    {
        yield return new WaitForSeconds(2.0f);
        float czas = 1f;
        Color[] kolor = new Color[] { array[0].color, array[1].color };
        while (czas > 0)
        {
            czas -= Time.deltaTime;
            for (int a = 0; a < 2; a++)
            {
                // Alpha follows the remaining time from 1 down to 0 over one second, whatever the
                // text's original alpha was.
                kolor[a].a = czas;
                array[a].color = kolor[a];
            }
            yield return new WaitForEndOfFrame();
        }
        Destroy(tabela);
    }

    public void Communique(string message)
    {
        communique.text = message;
    }

    public void CommuniqueError()
    {
        // Only the color changes; nothing in this class sets it back.
        communique.color = Color.red;
    }

    public void DisableCommunique()
    {
        communique.gameObject.SetActive(false);
    }

    public void EnableCommunique()
    {
        communique.gameObject.SetActive(true);
    }

    //zamiana statusow, monety na zycie, nie ma danych statusow
    void Moneta(int id) {
        // Converts at most 100 units per call, so a value of 250 becomes 150.
        if (Info.state[id] >= 100) {
            Info.state[id] -= 100;
            Info.controller.CollectItem(null, 0, 1);
        }
    }

    //ponizszy zapis umozliwia zastosowanie tej funkcji w menu gry, jak i zycia w przedziale [0;99]
    void Zycie(int id) {

        // Caps the value at 99 and leaves lower values unchanged.
        if (Info.state[id] > 99) {
            Info.state[id] = 99;
        }
    }
}
