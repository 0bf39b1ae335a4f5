/*
 * Builds the editor's icon panels at start, then loads the map. Each of the five category panels
 * gets fieldTypeArray[category] clones of one pattern icon, filled from fieldAll in order and
 * named by that global index. The pattern is then destroyed, every camera is set to 16:9 and
 * controller.Load runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditorInitializer : MonoBehaviour
{
    public EditorController controller;

    private void Start()
    {
        EditorStock stock = controller.stock;

        EditorUI.ui = controller.ui;
        EditorController.controller = controller;

        Transform parent = controller.ui.parentIcon.GetChild(0), panelIcon = parent.GetChild(0);
        GameObject pattern = panelIcon.gameObject;
        int ilGlobalIkon = 0;

        for (int parentId = 0; parentId < 5; parentId++)
        {
            int ilIkon = stock.fieldTypeArray[parentId];
            int[] ikonaSkladanie = IkonaRozmieszczenie(ilIkon);
            float[] odsuniecie = new float[] { ikonaSkladanie[0] * 0.5f - 0.5f, ikonaSkladanie[1] * 0.5f + 0.5f };
            parent = controller.ui.parentIcon.GetChild(parentId);
            int wierszIkon = 0, kolumna = 0, iloscIkon = 0;
            for (int id = 0; id < ilIkon; id++)
            {
                Field f = stock.fieldAll[ilGlobalIkon];
                if (kolumna == ikonaSkladanie[0])
                {
                    kolumna = 0;
                    wierszIkon++;
                }
                // Centres the grid with 1.5 spacing. With 3 columns and 3 rows the offsets are 1
                // and 2, so the first icon sits at (-1.5, 1.5) and the last at (1.5, -1.5).
                Vector2 pos = new Vector2(kolumna - odsuniecie[0], ikonaSkladanie[1] - wierszIkon - odsuniecie[1]) * 1.5f;
                Transform temp = Main.CanvasChildNew(parent, Instantiate(pattern), pos);
                temp.GetComponent<Image>().sprite = f.icon;
                temp.name = (ilGlobalIkon++).ToString();

                iloscIkon++;
                kolumna++;
            }
        }
        Destroy(pattern);

        foreach (Camera kamera in Camera.allCameras)
            kamera.aspect = 16.0f / 9.0f;

        controller.Load();

        Silnik.Music(MusicType.None);
    }

    /// <summary>
    /// Adds columns and rows in turn, capped at 11 and 6, until the grid holds ilosc icons; for
    /// example, 7 icons give a 3 by 3 grid.
    /// </summary>
    int[] IkonaRozmieszczenie(int ilosc)
    {
        int[] granice = new int[] { 11, 6 };
        int[] ilosci = new int[2];
        int wymiar = 0;
        while (ilosci[0] * ilosci[1] < ilosc)
        {
            ilosci[wymiar] = Mathf.Clamp(ilosci[wymiar] + 1, 0, granice[wymiar]);
            wymiar = (wymiar + 1) % 2;
        }
        return ilosci;
    }
}
