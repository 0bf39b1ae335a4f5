/*
 * Runs the campaign map, where the fox walks between level entrances. Start saves or restores
 * lives, stars and mice depending on whether it follows a level scene and on the challenge type.
 * It then reads five achievement strings and starts the fox without a controller. Each LateUpdate
 * shows the stats panel for an entrance near the fox or hides it once the fox moves away. An
 * attack there either loads the level or opens the challenge choice. The move counter keeps panel
 * slides from overlapping.
 */
using System.Collections;
using UnityEngine;

public class Room : MonoBehaviour, IController
{
    [Header("State")]
    public int landId;
    [Header("Requirement")]
    public new Transform camera;
    public GameObject control;
    public Fox fox;
    public new Light light;
    public Transform mapEnterText;
    public Transform mapStats;
    public Transform positionsParent;
    [Header("Requirement - UI")]
    public GameObject challengeTypeObject;
    public PopupMenu menu;
    public GameObject pauseGameObject;
    [Header("Requirement - materials")]
    public Material originalMaterial;
    public Material blackMaterial;

    sbyte move;

    Transform nearestMap;

    bool[][] achievement = new bool[5][];

    void Start()
    {
        Info.kampania = true;
        // A won level leaves Lost set, which would block the fox here.
        Info.Lost = false;

        // After scene 3, the achievement is saved under the land's base index plus the map id.
        // Even challenge types commit the run's counters, and odd ones restore the saved values.
        if(Info.scenaPorzednia == 3)
        {
            PlayerPrefs.SetString("Kampania" + (MapId() + Info.mapaId), Main.ToString(Info.achievement));
            fox.SetPosition(positionsParent.GetChild(Info.mapaId).position);

            if(Info.challengeType % 2 == 0)
            {
                PlayerPrefs.SetInt("Zycie", Info.state[0]);
                PlayerPrefs.SetInt("Gwiazdka", Info.state[1]);
                PlayerPrefs.SetInt("Mysz", Mouse.number);
            }
            else
            {
                Info.state[0] = PlayerPrefs.GetInt("Zycie");
                Info.state[1] = PlayerPrefs.GetInt("Gwiazdka");
                Mouse.number = PlayerPrefs.GetInt("Mysz");
            }
        }
        else
        {
            Info.state[0] = PlayerPrefs.GetInt("Zycie");
            Info.state[1] = PlayerPrefs.GetInt("Gwiazdka");
            Mouse.number = PlayerPrefs.GetInt("Mysz");
        }

        UpdateMap();

        if(!Info.shadows)
        {
            light.shadows = LightShadows.None;
        }

        fox.Begin(null, control);

        Silnik.Music(MusicType.Menu);

        // The second camera is held to a 16:9 aspect.
        Camera.allCameras[1].aspect = 16f / 9;

        Destroy(pauseGameObject);
    }

    void Update()
    {
        Info.gravityStrength = Engine.gravityStrength * Time.deltaTime;

        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Pause();
        }
    }

    void LateUpdate()
    {
        if(nearestMap)
        {
            // An attack near an entrance acts as entering it, and forcing the stand clip prevents
            // a repeat on the next frame.
            if(fox.animation["attack"].enabled)
            {
                ChalangeTypeObject();

                fox.AnimationStop();

                fox.animation.Play("stand");
            }

            // The panel opens within 1 unit but closes only beyond 1.2, so it does not flicker at
            // the edge.
            if(Extensions.Abs(nearestMap.position.x - fox.GetPosition().x) > 1.2f)
            {
                EndStats();
            }
        }
        else
        {
            foreach(Transform i in positionsParent)
            {
                if(Extensions.Abs(i.position.x - fox.GetPosition().x) < 1)
                {
                    BeginStats(i, i.GetSiblingIndex());

                    break;
                }
            }
        }

        // The camera follows the fox horizontally, clamped to −0.5…4.5.
        camera.position = new Vector3(Mathf.Clamp(fox.GetPosition().x, -0.5f, 4.5f), camera.position.y, camera.position.z);
    }

    public void LoadMap(int id)
    {
        Silnik.SciezkaSrodek("Kampania");
        Silnik.SciezkaOkreslenie(NearestMapId());

        Info.challengeType = id;

        Silnik.ScenaLadowanie(3);
    }

    int MapId()
    {
        // Each land holds five levels, so land 2 uses indices 10 to 14.
        return 5 * landId;
    }

    int NearestMapId()
    {
        return nearestMap.GetSiblingIndex();
    }

    void UpdateMap()
    {
        int mapId = MapId();

        for(int i = 0; i < 5; i++)
        {
            if(!PlayerPrefs.HasKey("Kampania" + mapId))
            {
                // A missing key is first stored as six zeros.
                PlayerPrefs.SetString("Kampania" + mapId, "000000");
            }

            string zawartosc = PlayerPrefs.GetString("Kampania" + mapId);

            achievement[i] = Extensions.ToBoolArray(zawartosc);

            mapId++;
        }
    }

    void UpdateStats(int id)
    {
        int i = 0;

        // Renderers take the flags of Info.achievement in child order.
        foreach(MeshRenderer j in mapStats.GetComponentsInChildren<MeshRenderer>())
        {
            bool kolor = Info.achievement[i++];

            if(kolor)
            {
                j.material = originalMaterial;
            }
            else
            {
                j.material = blackMaterial;
            }
        }
    }

    void EndStats()
    {
        // While a slide is running, both EndStats and BeginStats do nothing, so nearestMap keeps
        // its value.
        if(move != 0)
        {
            return;
        }

        nearestMap = null;

        StartCoroutine(Movement(mapStats, new Vector2(14.09f, 4.9f), 0.3f));
        StartCoroutine(Movement(mapEnterText, new Vector2(-9, 4.9f), 0.3f));
    }

    void BeginStats(Transform element, int id)
    {
        if(move != 0)
        {
            return;
        }

        nearestMap = element;

        StartCoroutine(Movement(mapStats, new Vector2(8.79f, 4.9f), 0.3f));
        StartCoroutine(Movement(mapEnterText, new Vector2(-5, 4.9f), 0.3f));

        Info.achievement = achievement[id];

        UpdateStats(id);
    }

    IEnumerator Movement(Transform obiekt, Vector3 koniec, float czasTrwania)
    {
        // Each call adds one, so the two slides started together raise move to 2.
        move++;
        Vector3 poczatek = obiekt.localPosition;
        float czas = 0;
        while(czas < 1)
        {
            // With a 0.3 s duration and 0.02 s frames, the slide takes about 15 frames, and Lerp
            // clamps the overshoot to the end point.
            czas += Time.deltaTime / czasTrwania;
            obiekt.localPosition = Vector3.Lerp(poczatek, koniec, czas);
            yield return new WaitForEndOfFrame();
        }
        move--;
    }

    void ChalangeTypeObject()
    {
        // When the first flag is false, challenge type 0 loads at once without showing the
        // chooser.
        if(!achievement[NearestMapId()][0])
        {
            LoadMap(0);

            return;
        }
        if(challengeTypeObject.activeSelf)
        {
            return;
        }
        // This pauses through the menu and shows the chooser, and a second attack is ignored while
        // it is open.
        menu.Action(this);
        challengeTypeObject.SetActive(true);
    }

    void Pause()
    {
        // Escape closes the chooser and toggles the pause.
        if(challengeTypeObject.activeSelf)
        {
            challengeTypeObject.SetActive(false);
        }
        menu.Action(this);
    }

    public void Quit()
    {
        Silnik.ScenaLadowanie(1);
    }

    public void Restart()
    {
        // A reload is not a return from a level, whose results Start would save again.
        Info.scenaPorzednia = Info.scena;
        Silnik.ScenaLadowanie(Info.scena);
    }

    public void Continue()
    {
        Pause();
    }
}
