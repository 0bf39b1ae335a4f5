// Scene 1, the main menu: what Unity would load from the scene file (MenuGlowne and MySql on one object, Reklama, a camera).
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class MenuScene
{
    // The map server's address for MySql.adres; null keeps MySql's own.
    public static string server;

    public static void Build()
    {
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        GameObject menu = new GameObject("Menu");
        MySql sql = menu.AddComponent<MySql>();
        MenuGlowne glowne = menu.AddComponent<MenuGlowne>();
        menu.AddComponent<Frames>();
        sql.menu = glowne;
        if (server != null) sql.adres = server;
        glowne.onlineNazwaTekst = Text(menu, "Nazwa");
        glowne.onlineAutorTekst = Text(menu, "Autor");
        glowne.komunikatTekst = Text(menu, "Komunikat");
        glowne.onlineMapyTekst = new Text[5];
        for (int i = 0; i < 5; i++) glowne.onlineMapyTekst[i] = Text(menu, "Mapa" + i);
        new GameObject("Reklama").AddComponent<Reklama>();
    }

    static Text Text(GameObject parent, string name)
    {
        GameObject text = new GameObject(name) { layer = 5 };
        text.transform.SetParent(parent.transform);
        return text.AddComponent<Text>();
    }

    // The host's clock: frames run at once, but while a request is open a frame lasts as long as on a device (1/60 s).
    class Frames : MonoBehaviour
    {
        MenuGlowne menu;
        void Awake() { menu = GetComponent<MenuGlowne>(); }
        void Update() { if (menu.blokada) Thread.Sleep(16); }
    }
}
