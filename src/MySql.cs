/*
 * Sends form posts to a PHP endpoint and passes each reply to a handler on this object by method
 * name. Each public method fills a WWWForm with its own fields and starts Wykonanie with an action
 * number and a receiver name. Wykonanie adds the action and a salted MD5 of it, and sets the
 * menu's blokada flag while the request runs. It then trims the reply with TekstObrobka and
 * forwards it through SendMessage to any component on this GameObject that has that method.
 */
using System.Collections;
using UnityEngine;

public class MySql : MonoBehaviour
{
    public MenuGlowne menu;
    public string adres = "http://maps.example/Server.php";

    public void AutorZmiana(string tekst)
    {
        WWWForm form = new WWWForm();

        form.AddField("name", tekst);

        StartCoroutine(Wykonanie(0, form, "SqlAutor"));
    }

    public void MapaFiltrowanie()
    {
        WWWForm form = new WWWForm();

        form.AddField("name", menu.onlineNazwaTekst.text);

        form.AddField("author", menu.onlineAutorTekst.text);

        // kategoriaId indexes this array, so 0 to 4 choose date, view, name, ranking or an empty
        // order, and any other value throws.
        string[] kategorie = new string[]{"date", "view", "name", "ranking", string.Empty};

        form.AddField("order", kategorie[menu.kategoriaId]);

        form.AddField("sort", Info.onlineSortowanie ? "DESC" : "ASC");

        StartCoroutine(Wykonanie(2, form, "SqlMapaOnline"));
    }

    public void MapaPobieranie(int id)
    {
        WWWForm form = new WWWForm();

        form.AddField("name", id);

        StartCoroutine(Wykonanie(3, form, "SqlMapaOnlineLadowanie"));
    }

    public void OcenaZmiana()
    {
        WWWForm form = new WWWForm();

        form.AddField("name", menu.intTemp);

        form.AddField("map", Info.mapaId);

        StartCoroutine(Wykonanie(4, form, "SqlOcena"));
    }

    public void Udostepnianie(int id, string zawartosc)
    {
        WWWForm form = new WWWForm();

        form.AddField("author", PlayerPrefs.GetInt("AutorId"));

        form.AddField("name", PlayerPrefs.GetString("Nazwa" + id));

        form.AddField("map", zawartosc);

        StartCoroutine(Wykonanie(1, form, "SqlUdostepnianie"));
    }

    /// <summary>
    /// Keeps only the text after the first marker and cuts it at a trailing HTML comment, so
    /// "x-=(0.0)=-abc&lt;!-- cba…" gives "abc". With no marker it returns the error word that
    /// Wykonanie treats as a failure.
    /// </summary>
    string TekstObrobka(string tekst)
    {
        string dodatek = "-=(0.0)=-";

        int id = tekst.IndexOf(dodatek);

        if(id < 0)
        {
            return "Błąd";
        }

        tekst = tekst.Substring(id + dodatek.Length);

        int koniec = tekst.IndexOf("<!-- cba");

        if(koniec >= 0)
        {
            tekst = tekst.Remove(koniec);
        }

        return tekst;
    }

    IEnumerator Wykonanie(int akcja, WWWForm form, string invoke = "")
    {
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            menu.Komunikat("Internet connection error");

            yield break;
        }

        menu.blokada = true;

        menu.Komunikat("Downloading");

        form.AddField("action", akcja);

        form.AddField("hash", Silnik.Md5Sum(akcja + "HASH_SALT_PLACEHOLDER"));

        WWW www = new WWW(adres, form);

        // Polls once per frame with no timeout, so blokada stays set until the request finishes
        // one way or the other.
        while(!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        menu.blokada = false;

        menu.Powrot();

        string tekst = TekstObrobka(www.text);

        // Any reply containing the error word, including a failed trim, is shown as an error and
        // not forwarded.
        if(tekst.Contains("Błąd"))
        {
            menu.Komunikat("Error");

            yield break;
        }

        // With an empty receiver name, a successful reply is dropped.
        if(invoke != string.Empty)
        {
            SendMessage(invoke, tekst);
        }
    }
}
