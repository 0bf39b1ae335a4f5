/*
 * Runs the main menu, the online map service, the ad, the music and the tile grid through scripts.
 * The checks cover the output, PlayerPrefs and surviving scene objects. Online tests start a local
 * stub server process on a free loopback port from Url and talk to it through `menu URL`. Several
 * tests change static flags (Silnik.sound, AudioListener.pause, Application.internetReachability)
 * and set them back so later tests start alike.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>
/// The main menu, online maps, the ad, music and the tile grid: `menu [SERVER]`, `grid [mapa]`.
/// </summary>
public class MenuTests
{
    static readonly string Sample = Path.Combine(Run.Root, "example", "maps", "sample.txt");

    static string Url()
    {
        // Binding to port 0 lets the system choose an unused port. The listener is stopped
        // straight away, so nothing answers on that port until a server is started there.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        return "http://127.0.0.1:" + port + "/Server.php";
    }

    [Fact]
    public void EntriesOpenTheRoomAndAnEditorSlotAndSaveTheSteering()
    {
        Assert.Contains("scene 2", Run.Script("call MenuGlowne.Sterowanie 2\ncall MenuGlowne.Kampania\nwait 1", "menu"));
        Assert.Equal(2, PlayerPrefs.GetInt("Opcje1"));
        Assert.Contains("scene 4", Run.Script("call MenuGlowne.Edytor 3\nwait 1", "menu"));
        Assert.True(Info.edytor);
        // Choosing editor slot 3 points the game path at Edytor/3.txt under the persistent data
        // folder.
        Assert.Equal(Path.Combine(Application.persistentDataPath, "Edytor", "3.txt"), Info.sciezkaGra);
    }

    [Fact]
    public void SoundAndShadowsSwitchAtOnceAndComeBackOnTheNextStart()
    {
        Run.Script("call MenuGlowne.Sterowanie 2\ncall MenuGlowne.Dzwiek\ncall MenuGlowne.Cienie\nwait 1", "menu");
        // Overwriting the live flags with the opposite values shows that the next start restores
        // the saved choices.
        Silnik.sound = true; // the next start reads both back
        Info.shadows = false;
        Run.Keep("call MenuGlowne.Kampania\nwait 2", "menu");
        Assert.Equal(LightShadows.Soft, Object.FindObjectOfType<Room>().light.shadows);
        AudioSource music = GameObject.Find("Muzyka").GetComponent<AudioSource>();
        Assert.True(music.mute);
        Run.Keep("hold RightArrow 30\nhold X 1\nwait 2", "level", Sample);
        // With sound off, no AudioSource named after an AudioType value may exist after the
        // attack.
        Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), source => System.Enum.IsDefined(typeof(AudioType), source.name));
        AudioListener.pause = true; // as an ad that closed with sound off leaves it
        Run.Keep("call MenuGlowne.Dzwiek\nwait 1", "menu");
        // Switching sound back on must unpause the listener, unmute the menu music and keep it
        // playing.
        Assert.True(music.isPlaying && music.clip.name == "Menu" && !music.mute && !AudioListener.pause);
        Run.Keep("call MenuGlowne.Cienie\ncall MenuGlowne.Kampania\nwait 2", "menu");
        Assert.Equal(LightShadows.None, Object.FindObjectOfType<Room>().light.shadows);
    }

    [Fact]
    public void AuthorShareListDownloadPlayAndRateAgainstTheServer()
    {
        string url = Url(), data = Run.Data(), dll = "stubs/MapServer/bin/Debug/net10.0/MapServer.dll";
        // The stub server is built only when its assembly is missing, and the wait blocks until
        // the build ends.
        if (!File.Exists(Path.Combine(Run.Root, dll)))
            Process.Start(new ProcessStartInfo("dotnet", "build stubs/MapServer") { WorkingDirectory = Run.Root }).WaitForExit();
        Process server = Process.Start(new ProcessStartInfo("dotnet", dll + " " + url.Split(':', '/')[4]) { WorkingDirectory = Run.Root, RedirectStandardOutput = true });
        try
        {
            // Reading the first line blocks until the server reports it is listening, so no
            // request is sent before it can answer.
            Assert.Contains("listening", server.StandardOutput.ReadLine());
            Directory.CreateDirectory(Path.Combine(data, "Edytor"));
            File.Copy(Sample, Path.Combine(data, "Edytor", "2.txt"));
            File.Copy(Sample, Path.Combine(data, "Edytor", "3.txt"));
            Info.achievement = new[] { true, true, false, false, false, false }; // as the room leaves it
            string answer = "\nuntil MenuGlowne.blokada False\n"; // the server's answer, however long it takes
            // Registers author Lis, shares slot 2 as Gory and slot 3 as Las, searches and
            // downloads the first result. Each request waits on `answer` before the next one goes
            // out.
            string output = Run.Keep("type MenuGlowne.onlineAutorTekst Lis\ncall MenuGlowne.Autor" + answer
                + "type MenuGlowne.onlineNazwaTekst Gory\ncall MenuGlowne.Udostepnij 2" + answer + "type MenuGlowne.onlineNazwaTekst Las\ncall MenuGlowne.Udostepnij 3" + answer
                + "call MenuGlowne.Szukaj" + answer + "call MenuGlowne.Pobierz 0" + answer + "wait 2", "menu", url);
            // The first author registered on a fresh server receives id 1.
            Assert.Equal(1, PlayerPrefs.GetInt("AutorId"));
            Assert.Contains("Map shared, id 2", output);
            Assert.Contains("text Mapa0: Las - Lis   views: 0   rating: 0", output);
            Assert.Contains("scene 3\n", output.Substring(output.IndexOf("Mapa0")));
            Assert.True(Info.online && Object.FindObjectOfType<Initializer>().crystal);
            // The downloaded copy is stored under Online/2.txt and must match the shared sample
            // file byte for byte.
            Assert.Equal(File.ReadAllText(Sample), File.ReadAllText(Path.Combine(data, "Online", "2.txt")));
            // Back in the menu, a share leaves the downloaded map the one rated: it leads by rating, descending.
            Info.onlineSortowanie = false;
            // The second menu run re-shares slot 3, rates the downloaded map 4, then searches
            // twice. Author filter "li" with category 3 and the sort toggle finds three maps, and
            // "zz" finds none.
            output = Run.Keep("call MenuGlowne.Udostepnij 3" + answer + "call MenuGlowne.Ocen 4" + answer + "type MenuGlowne.onlineAutorTekst li\n"
                + "call MenuGlowne.Kategoria 3\ncall MenuGlowne.Sortowanie\ncall MenuGlowne.Szukaj" + answer + "type MenuGlowne.onlineAutorTekst zz\ncall MenuGlowne.Szukaj" + answer, "menu", url);
            Assert.Contains("text Komunikat: Rating: 4", output);
            Assert.Contains("Maps found: 3\ntext Mapa0: Las - Lis   views: 1   rating: 4", output);
            Assert.Contains("No maps found", output);
        }
        finally { server.Kill(); }
    }

    [Fact]
    public void ServerDownShowsErrorAndNoInternetTheConnectionError()
    {
        // Url() returns a port with no listener, so the request fails and within 60 frames the
        // message reads Error.
        Assert.Contains("text Komunikat: Error", Run.Script("type MenuGlowne.onlineAutorTekst Lis\ncall MenuGlowne.Autor\nwait 60", "menu", Url()));
        Application.internetReachability = NetworkReachability.NotReachable;
        // The reachability setting is restored in finally so other tests keep their network
        // access.
        try { Assert.Contains("text Komunikat: Internet connection error", Run.Script("call MenuGlowne.Szukaj\nwait 1", "menu")); }
        finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
    }

    [Fact]
    public void AdStartsInTheMenuStaysAndAWinShowsIt()
    {
        Run.Script("call MenuGlowne.Sterowanie 2\nwait 1", "menu");
        // The ad object is taken after the first menu frame and compared later, so the win must
        // show the same instance, not a new one.
        Reklama reklama = Silnik.reklama;
        AudioListener.pause = true; // the ad's close sets it back, sound being on
        string map = Path.Combine(Application.persistentDataPath, "win.txt"); // walk right to the finish at x 5
        // Floor tiles from -2 to 14 with the finish at 5 1, which two seconds of walking right
        // reaches.
        File.WriteAllText(map, "0\n0:0:0:1:20:1:5:1:-2:0:16:4\n15\t17\n" + string.Concat(Enumerable.Range(-2, 17).Select(x => x + "\t0\n")) + "*\n*\n");
        string output = Run.Keep("hold RightArrow 120\nwait 400", "level", map);
        Assert.Contains("scene 1", output.Substring(output.IndexOf("scene 3")));
        Assert.True(reklama && reklama == Silnik.reklama && !AudioListener.pause);
    }

    [Fact]
    public void MusicSwitchesTracksOnOneSourceAcrossScenes()
    {
        Run.Script("wait 1", "menu");
        AudioSource music = GameObject.Find("Muzyka").GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.clip.name == "Menu");
        Run.Keep("wait 1", "level", Sample);
        Assert.True(music.isPlaying && music.clip.name == "Medieval");
        Run.Keep("wait 1", "editor", "1");
        // Entering the editor stops the shared music source and clears its clip.
        Assert.False(music.isPlaying || music.clip);
        Assert.Single(Object.FindObjectsOfType<AudioSource>(), source => source.name == "Muzyka");
    }

    [Fact]
    public void GridFillsFromTheNormalOrTheMapTiles()
    {
        // The counts depend on the grid data and are checked as printed.
        Assert.Contains("text Siatka: 14651 tiles: Zwykly0(Clone) 4914, Zwykly1(Clone) 4914, Zwykly2(Clone) 4823", Run.Script("wait 1", "grid"));
        Assert.Contains("text Siatka: 14651 tiles: Mapa0(Clone) 3731, Mapa1(Clone) 3640, Mapa2(Clone) 3640, Mapa3(Clone) 3640", Run.Script("wait 1", "grid", "mapa"));
    }
}
