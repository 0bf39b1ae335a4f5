/*
 * Handles what happens when crates, pickups, enemies and level props are hit: it spawns
 * break-apart or explosion prefabs, drops or credits coins, plays sounds, sets checkpoints and
 * chains explosions. The shared flag eksplozja is true only while Explosion runs. While it is set,
 * no coins drop, TNT goes off at once and chained blasts are put off by a short delay.
 * ObiektTworzenie spawns debris and starts ObiektModyfikacja, which makes the objects stacked
 * above fall one after another. Coroutines drive the timed sequences: the TNT countdown, the
 * trapdoor cycle, the crystal reveal and the enemy death effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Stock : MonoBehaviour {

	[Header("State")]
	public AudioSource muzykaZrodlo;

	[Header("Requirement")]
	public Controller controller;

    [Header("Inne")]
    public GameObject crystalCameraObject;
    public GameObject[] crystalObject;
    public GameObject moneta;
    public GameObject nitro;
    public GameObject tekstInfoObiekt;
    public GameObject usedTeleport;

    [Header("Skrzynki")]
    public GameObject drewnoCheckpointRozpadanie;
    public GameObject drewnoRozpadanie;
    public GameObject drewnoZnakZapytaniaRozpadanie;
    public GameObject metal;
    public GameObject metalZielony;
    public GameObject mieszanaRozpadanie;
    public GameObject nitroEkspozja;
    public GameObject pusta;
    public GameObject[] skrzynki;
    public GameObject tntEkspozja;
    public GameObject[] tntGameObject;
    public GameObject znakZapytania;

	[Header("Text")]
	public Text checkpointText;

	[Header("Audio")]
	public AudioClip[] audioCoin;
	public AudioClip audioCountdown;
	public AudioClip audioCrate;
	public AudioClip audioDiament;
	public AudioClip audioExplosion;
    public AudioClip audioLife;
    public AudioClip audioTeleport;

    [Header("Audio - enemy")]
    public AudioClip audioBigRabbit;
	public AudioClip[] audioFrog;
	public AudioClip[] audioGoat;
	public AudioClip audioKnight;
	public AudioClip audioMage;
	public AudioClip[] audioSpider;
	public AudioClip audioSpiderFall;

    [Header("Niezbedne skladniki")]
    public GameObject pylObiekt;

    [HideInInspector]
    public bool eksplozja = false;

    private void Activator(Transform skrzynka) {
        CreateTemporaryObject(metal, skrzynka);
        skrzynka.GetComponent<Activator>().Action();
    }

    private void BoxCommon(Transform skrzynka) {
        // A time of -1 makes the debris last exactly as long as its "destruction" animation clip.
        ObiektTworzenie(drewnoRozpadanie, skrzynka, -1.0f);
        Coin(skrzynka.position);
        AudioSkrzynka(skrzynka);
    }

    private void BoxLife(Transform skrzynka) {
        ObiektTworzenie(drewnoRozpadanie, skrzynka, -1.0f);
        controller.CollectItem(skrzynka, 0, 1);
        Info.map.SwitchObjectsPermamenty(skrzynka, znakZapytania);
        Silnik.Audio(audioLife, skrzynka, AudioType.item);
    }

    private void BoxMixed(Transform skrzynka) {
        ObiektTworzenie(mieszanaRozpadanie, skrzynka, -1f);
        Coins(skrzynka, 4);
        AudioSkrzynka(skrzynka);
    }

    private void BoxMouse(Transform skrzynka) {
        ObiektTworzenie(drewnoRozpadanie, skrzynka, -1.0f);
        Info.mouse.ChangeNumber(1);
        AudioSkrzynka(skrzynka);
    }

    private void BoxQuestionMark(Transform skrzynka) {
        ObiektTworzenie(drewnoZnakZapytaniaRozpadanie, skrzynka, -1f);
        // The integer overload excludes the upper bound, so this drops 3 to 7 coins.
        Coins(skrzynka, Random.Range(3, 8));
        AudioSkrzynka(skrzynka);
    }

    private void Coin(Vector3 pozycja) {
        if (eksplozja) return;
        Info.map.AddToRoll(Instantiate(moneta, pozycja, Quaternion.identity));
    }

    private void Coins(Transform skrzynka, int ilosc) {
        if (eksplozja) return;
        // Physical coins are spawned only when the interaction is not 2 and the player is
        // standard. Each coin is scattered up to 0.4 units in x and y. Otherwise the whole amount
        // is credited at once through CollectItem.
        if (Info.interaction != 2 && Info.standardPlayer)
            for (int a = 0; a < ilosc; a++)
                Coin(skrzynka.position + new Vector3(Random.Range(-0.4f, 0.4f), Random.Range(-0.4f, 0.4f)));
        else controller.CollectItem(null, 1, ilosc);
    }

    /// <summary>
    /// Does nothing unless challenge.Death() returns true. The respawn point is applied two frames
    /// after the hit, not in the same frame.
    /// </summary>
    private IEnumerator Checkpoint(Vector2 pozycja, GameObject podstawa = null) {
        if (!controller.challenge.Death()) yield break;
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        controller.respawnPoint = pozycja;
        Info.map.ApplyCheckpoint();
    }

    private void CheckpointMetal(Transform skrzynka) {
        CreateObject(metal, skrzynka);
        // A metal checkpoint puts the respawn point half a unit above the crate, and a wooden one
        // half a unit below.
        StartCoroutine(Checkpoint(skrzynka.position + Vector3.up * 0.5f));
    }

    private void CheckpointWood(Transform skrzynka) {
        // The debris is given a time of 0, so it is not destroyed automatically.
        StartCoroutine(Checkpoint(skrzynka.position + Vector3.down * 0.5f, ObiektTworzenie(drewnoCheckpointRozpadanie, skrzynka, 0f)));
    }

    /// <summary>
    /// Walks the map's parallel arrays by index. Any entry whose prefab or temporary object is
    /// named "Nitro" and whose spawned object still exists is detonated. objectsInfo and
    /// objectsInfoTemp must be at least as long as createdObjects.
    /// </summary>
    private void Detonator(Transform skrzynka) {
        CreateTemporaryObject(metalZielony, skrzynka);
        GameObject[] obiektyMapa = Info.map.createdObjects;
        Map.ObjectInfo[] informacje = Info.map.objectsInfo;
        for (int a = 0; a < obiektyMapa.Length; a++) {
            Map.ObjectInfo informacjaGlowna = informacje[a];
            GameObject informacjaMniejsza = Info.map.objectsInfoTemp[a];
            if (informacjaGlowna != null) {
                if (informacjaGlowna.prefab.name == "Nitro" ||
                    (informacjaMniejsza && informacjaMniejsza.name == "Nitro")
                    ) {
                    if (obiektyMapa[a]) Nitro(obiektyMapa[a].transform);
                }
            }
        }
        Silnik.Audio(audioExplosion, skrzynka, AudioType.explosion);
    }

    /// <summary>
    /// Blast radius is 1 unit. Every interactive collider in the circle, except the crate itself,
    /// gets Action(0, false) while Info.interaction is 1. Those colliders must carry an
    /// IInteraction component.
    /// </summary>
    private void Explosion(Transform skrzynka) {
        eksplozja = true;
        Vector2 pozycjaArg = skrzynka.position;
        float zasieg = 1.0f;
        int inteakcjaBackup = Info.interaction;
        Silnik.Audio(audioExplosion, skrzynka, AudioType.explosion);
        Collider2D[] inne = Physics2D.OverlapCircleAll(pozycjaArg, zasieg, Info.general.layerInteractive);
        Info.interaction = 1;
        Collider2D naSiebie = skrzynka.GetComponent<Collider2D>();
        foreach (Collider2D inna in inne)
            if (inna != naSiebie)
                inna.GetComponent<IInteraction>().Action(0, false);
        // The previous interaction value is used only here. The player is hurt within 2 units
        // normally, or within 4 if the interaction was 4.
        float odleglosc = zasieg + 1.0f + (inteakcjaBackup == 4).ToInt() * 2;
        if (Vector2.Distance(pozycjaArg, Controller.player.GetCenterPosition()) <= odleglosc) controller.Damage();
        Info.map.Destruction(skrzynka.gameObject);
        eksplozja = false;
    }

    /// <summary>
    /// When a blast triggers this, the chained crate clears its destruction flag and waits 0.1 s.
    /// By then the outer Explosion has reset eksplozja, so the crate explodes in its own pass and
    /// stops if it was destroyed meanwhile.
    /// </summary>
    private IEnumerator ExplosionPreparing(Transform skrzynka, GameObject explosion) {
        if (eksplozja) {
            skrzynka.GetComponent<Interaction>().destruction = false;
            yield return new WaitForSeconds(0.1f);
            if (!skrzynka) yield break;
        }
        // The effect prefab is spawned only if the crate is visible to a camera, and it is removed
        // after 3 s.
        if (skrzynka.GetComponentInChildren<Renderer>().isVisible)
            Destroy(CreateObject(explosion, skrzynka), 3.0f);
        Explosion(skrzynka);
    }

    private void Nitro(Transform skrzynka) {
        StartCoroutine(ExplosionPreparing(skrzynka, nitroEkspozja));
    }

    private void Arrow(Transform skrzynka) {
        Controller.player.JumpBonus(1.35f);
    }

    private void TNT(Transform skrzynka) {
        // Inside a blast, or with any interaction other than 2, TNT explodes straight away.
        // Otherwise the bounce flag lets only the first hit start a countdown.
        if (eksplozja || Info.interaction != 2) {
            StartCoroutine(ExplosionPreparing(skrzynka, tntEkspozja));
            return;
        }
        Interaction wybuch = skrzynka.GetComponent<Interaction>();
        if (!wybuch.bounce) return;
        wybuch.bounce = false;
        StartCoroutine(TNTPreparing(skrzynka));
    }

    /// <summary>
    /// Pre-decrementing from 3 gives ids 2, 1 and 0: three one-second ticks, each of which swaps
    /// the timer child for tntGameObject[id] and plays the countdown sound.
    /// </summary>
    private IEnumerator TNTPreparing(Transform skrzynka) {
        int id = 3;
        Transform zegar = skrzynka.GetChild(0);
        while (skrzynka && --id >= 0) {
            Destroy(zegar.gameObject);
            zegar = Instantiate(tntGameObject[id], skrzynka).transform;
            Silnik.Audio(audioCountdown, skrzynka, AudioType.countdown);
            yield return new WaitForSeconds(1f);
        }
        if (!skrzynka) yield break;
        // Destroy is deferred to the end of the frame, so ExplosionPreparing can still use the
        // crate's transform in this frame.
        Destroy(skrzynka.gameObject);
        StartCoroutine(ExplosionPreparing(skrzynka, tntEkspozja));
    }

    public void Star(Transform transform) {
        // The integer Range excludes its maximum, so any clip index can be picked.
        Silnik.Audio(audioCoin[Random.Range(0, audioCoin.Length)], transform, AudioType.item);
        controller.CollectItem(transform, 1, 1);
    }

    private void Czaszka(Transform transform) {
        (controller.challenge as StoryChallenge).Czaszka();
        Destroy(transform.gameObject);
        Silnik.Audio(audioDiament, transform, AudioType.item);
    }

    private void Diament(Transform transform) {
        (controller.challenge as NormalChallenge).Diament();
        Destroy(transform.gameObject);
        Silnik.Audio(audioDiament, transform, AudioType.item);
    }

    private void Win() {
        controller.WinBegin();
    }

    /// <summary>
    /// Turns the dead rabbit into a bounce pad. The death animation is detached and then
    /// re-parented under a new object that has a 1.5 × 1 collider placed 1.25 units to the right, a
    /// Bounce component and layer 8. The new object is registered with the map.
    /// </summary>
    private void BigRabbit(Transform rabbit) {
        rabbit.GetComponent<Enemy>().enabled = false;
        Animation animacja = rabbit.GetComponentInChildren<Animation>();
        animacja.transform.parent = null;
        animacja.Play("death");
        GameObject wrog = new GameObject();
        Transform wrogTransform = wrog.transform;
        wrogTransform.position = animacja.transform.position + new Vector3(1.25f, 0f);
        BoxCollider2D kolizja = wrog.AddComponent<BoxCollider2D>();
        kolizja.size = new Vector2(1.5f, 1f);
        wrog.AddComponent<Bounce>().animation = animacja;
        wrog.layer = 8;
        animacja.transform.parent = wrogTransform;
        Info.map.AddToRoll(wrog);
    }

    /// <summary>
    /// The first child is detached and kept in the map before the level piece is deactivated, so it
    /// stays in place while the rest sinks.
    /// </summary>
    private void LevelCrack(Transform level) {
        Transform boiling = level.GetChild(0);
        boiling.SetParent(null);
        Info.map.AddToRoll(boiling);
        Info.map.GameObjectDesactive(level.gameObject);
        StartCoroutine(LevelCrackCoroutine(level));
    }

    private IEnumerator LevelCrackCoroutine(Transform level) {
        yield return new WaitForSeconds(1f);
        float distance = 10f;
        // After a one-second pause the piece sinks at 10 units per second until it has moved 10
        // units, which takes about a second, or until it is gone.
        while (level && distance > 0f) {
            float value = Time.deltaTime * 10f;
            level.position -= Vector3.up * value;
            distance -= value;
            yield return new WaitForEndOfFrame();
        }
        if (level) Destroy(level.gameObject);
    }

    /// <summary>
    /// The layer changes at once. The collider turns off after 1 s, the "end" animation plays 5 s
    /// later and the collider returns after one more second on layer 12. Each wait checks that the
    /// collider still exists.
    /// </summary>
    private void Trapdoor(Transform szczebel) {
        Animation animacjaTrapdoor = szczebel.GetComponentInChildren<Animation>();
        animacjaTrapdoor.Play("begin");
        BoxCollider2D kolizjaTrapdoor = szczebel.GetComponent<BoxCollider2D>();
        szczebel.gameObject.layer = 0;
        StartCoroutine(TrapdoorCoroutine(animacjaTrapdoor, kolizjaTrapdoor));
    }

    private IEnumerator TrapdoorCoroutine(Animation animation, BoxCollider2D box) {
        yield return new WaitForSeconds(1f);
        if (!box) yield break;
        box.enabled = false;
        yield return new WaitForSeconds(5f);
        if (!box) yield break;
        animation.Play("end");
        yield return new WaitForSeconds(1f);
        if (!box) yield break;
        box.enabled = true;
        box.gameObject.layer = 12;
    }

    private void AudioSkrzynka(Transform skrzynka) {
        Silnik.Audio(audioCrate, skrzynka, AudioType.item);
    }

    //zwraca na siebie obecny obiekt
    private GameObject CreateObject(GameObject gameObject, Transform parent) {
        // The transform supplies only the position; the new object is not parented to it.
        return Instantiate(gameObject, parent.position, Quaternion.identity);
    }
    private void CreateTemporaryObject(GameObject gameObject, Transform parent) {
        Info.map.AddToRoll(CreateObject(gameObject, parent));
    }

    //nadaje fizyke grawitacji obiektom lezacym powyzej
    private IEnumerator ObiektModyfikacja(Vector2 pozycja) {
        pozycja += Vector2.up;
        Collider2D hit = Physics2D.OverlapPoint(pozycja, Info.general.layerInteractive);
        if (!hit) yield break;
        if (hit.transform.GetComponent<MyPhysics>()) yield break;
        IInteraction podstawa = hit.transform.GetComponent<IInteraction>();
        if (!podstawa.Gravity()) yield break;
        yield return new WaitForSeconds(0.25f);
        if (!hit || Info.Lost) yield break;
        MyPhysics physics = Engine.SetPhysics(hit.transform.gameObject);
        // The as cast leaves collision null when the interaction does not implement ICollision.
        physics.collision = podstawa as ICollision;
        if (hit.transform)
            StartCoroutine(ObiektModyfikacja(hit.transform.position));
    }

    /// <summary>
    /// czas 0 keeps the object, a positive value destroys it after that many seconds, and a
    /// negative value uses the "destruction" clip length.
    /// </summary>
    private GameObject ObiektTworzenie(GameObject nowy, Transform rodzic, float czas = 0f) {
        GameObject obiekt = Instantiate(nowy, rodzic.position, Quaternion.identity);
        if (czas != 0) {
            if (czas < 0) czas = obiekt.GetComponent<Animation>()["destruction"].length;
            Destroy(obiekt, czas);
        }
        StartCoroutine(ObiektModyfikacja(rodzic.position));
        return obiekt;
    }

    // animacja pojawiajacych sie kryztalow na zakonczenie poziomu
    public IEnumerator ShowCrystals(int[] crystalsId) {
        if (crystalsId != null) {
            Instantiate(crystalCameraObject);
            foreach (int crystalId in crystalsId) {
                if (Info.achievement[crystalId]) continue;
                Info.achievement[crystalId] = true;
                float time = 0;
                Transform crystal = Instantiate(crystalObject[crystalId]).transform;
                while (time < 1f) {
                    crystal.localScale = Vector3.one * time * 1.5f;
                    crystal.rotation = Quaternion.Euler(0f, 360f * time + 15f, 0f);
                    yield return new WaitForEndOfFrame();
                    time += Time.deltaTime;
                }
                yield return new WaitForSeconds(1f);
                Destroy(crystal.gameObject);
            }
        }
        controller.WinEnd();
    }

    // efekt zgniecenia wroga
    private IEnumerator WrogSplaszczenie(Transform model, int mnoznik) {
        Vector3 skala = model.localScale;
        model.GetComponent<Animation>().Stop();
        float t = 0f;
        while (model && skala.y > 0.05f) {
            t += Time.deltaTime * mnoznik;
            skala.y = Mathf.Lerp(model.localScale.y, 0f, t);
            model.localScale = skala;
            yield return new WaitForEndOfFrame();
        }
        if (model) Destroy(model.gameObject, 1.0f);
    }

    //cos na wzor efektu wyrzucenia
    private IEnumerator WrogWyrzucenie(Transform model) {
        // The push is horizontal and away from the player: 80 units/s for 0.5 s, about 40 units.
        // If the enemy is at the player's exact x, the direction normalizes to zero and the model
        // stays put.
        Vector3 roznica = model.position - Controller.player.GetPosition();
        roznica.y = 0;
        roznica = roznica.normalized * 80f;
        float i = 0;
        while (model && i < 0.5f) {
            float deltaTime = Time.deltaTime;
            model.position += roznica * deltaTime;
            i += deltaTime;
            yield return new WaitForEndOfFrame();
        }
        if (model) Destroy(model.gameObject);
    }

    // efekt zgonu wroga
    public void WrogZgon(Transform wrog, bool wynik) {
        wrog.GetComponent<Enemy>().enabled = false;
        Transform model = wrog.GetChild(0);
        // The model is detached so its death effect can play apart from the enemy object.
        model.parent = null;
        // A true wynik dissolves the model into dust. Otherwise interaction 2 or 4 flattens it,
        // and anything else throws it aside.
        if (wynik) WrogZnikniecie(model, wrog.GetComponent<Collider2D>());
        else if (Info.interaction == 2 || Info.interaction == 4) StartCoroutine(WrogSplaszczenie(model, Info.interaction));
        else StartCoroutine(WrogWyrzucenie(model));
    }
    private void WrogZnikniecie(Transform model, Collider2D kolider) {
        Destroy(model.gameObject, 0.1f);
        // The dust appears at the collider's bounds center and is removed after 2 s; the model
        // goes after 0.1 s.
        Destroy(Instantiate(pylObiekt, kolider.bounds.center, Quaternion.identity), 2f);
    }
}
