/*
 * Shows a chain of hint texts at fixed spots. Poczatek must be called first: it builds the UI
 * panel under the controller's canvas. Each step moves the object to pozycjaArray[kwestiaId] and
 * waits until the player is within 5 units. It then shows kwestia[kwestiaId] and hides it once the
 * player is 14 units from where the hint triggered. After the last position the object destroys
 * itself, so kwestia must be at least as long as pozycjaArray.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Teacher : MonoBehaviour {

	[Header("Aktualne wartosci")]
	public string[] kwestia;
	public int kwestiaId;
	public Vector2[] pozycjaArray;

	[Header("Niezbedne skladniki")]
    public GameObject kwestiaObiekt;
    public GameObject model;

    public ParticleSystem particle;

    //niepubliczne zmiennne
    private GameObject kwestiaRodzic;
    private Text tekst;

    public void Poczatek(Controller controller) {
        kwestiaRodzic = Main.CanvasChildNew(controller.ui.transform, Instantiate(kwestiaObiekt), kwestiaObiekt.transform.localPosition).gameObject;
        tekst = kwestiaRodzic.GetComponentInChildren<Text>();
        KwestiaPrzygotowanie();
    }

    private void KwestiaKoniec() {
        kwestiaRodzic.SetActive(false);
        model.SetActive(false);
        KwestiaPrzygotowanie();
    }

    private void KwestiaPoczatek() {
        kwestiaRodzic.SetActive(true);
        // The post-increment advances the index, so the next preparation moves on to the following
        // position.
        tekst.text = kwestia[kwestiaId++];
        model.SetActive(true);
    }

    private void KwestiaPrzygotowanie() {
        if (kwestiaId == pozycjaArray.Length) {
            Destroy(gameObject);
            return;
        }
        Vector3 nowaPozycja = pozycjaArray[kwestiaId];
        transform.position = nowaPozycja;
        StartCoroutine(Sprawdzanie(nowaPozycja));
    }

    private IEnumerator Sprawdzanie(Vector2 pozycja) {
        yield return new WaitForEndOfFrame();
        yield return new WaitWhile(() => Vector2.Distance(pozycja, Controller.player.GetCenterPosition()) > 5f);
        // The hide distance is measured from the player's position when the hint triggered, not
        // from the hint spot.
        pozycja = Controller.player.GetCenterPosition();
        particle.Play();
        yield return new WaitForSeconds(0.15f);
        KwestiaPoczatek();
        yield return new WaitWhile(() => Vector2.Distance(pozycja, Controller.player.GetCenterPosition()) < 14f);
        KwestiaKoniec();
    }
}
