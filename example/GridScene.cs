// Scene 5, the tile grid: a Test with blank tile prefabs (normal and map sets) under an inactive root, and a camera.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class GridScene
{
    // true: Test builds from the map tiles.
    public static bool mapa;

    public static void Build()
    {
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().orthographicSize = 46;
        Transform prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        Test test = new GameObject("Test").AddComponent<Test>();
        test.zwykle = Tiles(prefabs, "Zwykly", 3);
        test.mapa = Tiles(prefabs, "Mapa", 4);
        test.isMapa = mapa;
        new GameObject("Siatka").AddComponent<Report>();
    }

    static GameObject[] Tiles(Transform root, string name, int count)
    {
        return Enumerable.Range(0, count).Select(i =>
        {
            GameObject tile = new GameObject(name + i);
            tile.transform.SetParent(root);
            tile.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name + i };
            return tile;
        }).ToArray();
    }

    // The host's report: counts the tiles in the grid by prefab once Test has built it.
    class Report : MonoBehaviour
    {
        void Update()
        {
            var tiles = FindObjectsOfType<SpriteRenderer>().Where(r => r.name.EndsWith("(Clone)")).GroupBy(r => r.name).OrderBy(g => g.Key);
            gameObject.AddComponent<Text>().text = tiles.Sum(g => g.Count()) + " tiles: " + string.Join(", ", tiles.Select(g => g.Key + " " + g.Count()));
            enabled = false;
        }
    }
}
