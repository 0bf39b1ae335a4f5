/*
 * Fills a grid 161 columns wide (x −80 to 80) and 91 rows tall (y −45 to 45) with prefabs scaled
 * to 0.4. The prefab changes per column, cycling through zwykle or mapa.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    public GameObject[] zwykle;
    public GameObject[] mapa;
    public bool isMapa;

    private void Start()
    {
        GameObject[] moj = zwykle;
        if (isMapa) moj = mapa;
        int a = 0;
        for (int i = -80; i <= 80; i++)
        {
            for (int o = -45; o <= 45; o++)
            {
                Instantiate(moj[a], new Vector3(i, o), Quaternion.identity).transform.localScale *= 0.4f;
            }
            a = (a + 1) % moj.Length;
        }
    }
}
