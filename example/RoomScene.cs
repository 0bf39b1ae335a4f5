// The host's part: the campaign room (scene 2), as Unity would load it from the scene file. The fox walks a floor
// past five map entrances; the stats panel and the pause/challenge panels hang in front of the second camera.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class RoomScene
{
    // Entrances of maps 0..4 (Room: nearest under 1, left past 1.2; camera x kept in -0.5..4.5).
    public static readonly float[] entrances = { -1, 1.5f, 4, 6.5f, 9 };

    /// <summary>
    /// Builds the room in a fixed order. The land templates must exist before the floor is copied
    /// from them, and Room must exist before StatsView points at it.
    /// </summary>
    public static void Build()
    {
        Transform root = LevelScene.Make("Prefabs", null).transform;
        root.gameObject.SetActive(false);

        LevelScene.General();

        Transform camera = LevelScene.Make("Main Camera", null, new Vector3(0, 3, -10)).transform;
        camera.tag = "MainCamera";
        camera.gameObject.AddComponent<Camera>().orthographicSize = 4;
        Camera ui = LevelScene.Make("Kamera UI", null, new Vector3(0, -50, -10)).AddComponent<Camera>();
        ui.gameObject.layer = 5;
        ui.orthographicSize = 5.5f;

        // The floor runs from x -7 to 13 with ids 15 at the left end, 17 at the right end and 16
        // in between. Ids 19 form walls three high at both ends.
        GameObject[] land = LevelScene.Land(root).array;
        for (int x = -7; x <= 13; x++)
            Object.Instantiate(land[x == -7 ? 15 : x == 13 ? 17 : 16], new Vector3(x, 0), Quaternion.identity);
        for (int y = 1; y <= 3; y++)
            foreach (int x in new[] { -7, 13 })
                Object.Instantiate(land[19], new Vector3(x, y), Quaternion.identity);

        Transform positions = LevelScene.Make("Wejscia", null).transform;
        for (int i = 0; i < 5; i++)
            LevelScene.Model(LevelScene.Make("Wejscie" + i, positions, new Vector3(entrances[i], .5f)), new Vector3(1, 2, 1), new Vector3(0, 1));

        // A copy of the fox template. The copy is renamed because Unity's Instantiate appends
        // "(Clone)" to the name.
        GameObject fox = Object.Instantiate(LevelScene.Players(root)[0], new Vector3(-3, .5f), Quaternion.identity);
        fox.name = "Fox";

        Room room = LevelScene.Make("Room", null).AddComponent<Room>();
        room.camera = camera;
        room.fox = fox.GetComponent<Fox>();
        room.light = LevelScene.Make("Swiatlo", null).AddComponent<Light>();
        room.light.shadows = LightShadows.Soft;
        room.positionsParent = positions;
        room.originalMaterial = new Material { name = "Oryginalny" };
        room.blackMaterial = new Material { name = "Czarny" };
        // A child of the UI camera at local x 14.09, which puts it outside that camera's view as
        // StatsView measures it until one of them moves.
        room.mapStats = LevelScene.Make("Statystyki", ui.transform, new Vector3(14.09f, 4.9f, 10)).transform;
        MeshRenderer[] markers = Enumerable.Range(0, 6).Select(i =>
            LevelScene.Make("Krysztal" + i, room.mapStats, new Vector3(i * .7f, 0)).AddComponent<MeshRenderer>()).ToArray();
        // All six markers start black.
        foreach (MeshRenderer marker in markers) marker.material = room.blackMaterial;
        room.mapEnterText = LevelScene.Make("Wejdz", ui.transform, new Vector3(-9, 4.9f, 10)).transform;
        LevelScene.Model(room.mapEnterText.gameObject, new Vector3(3, .5f, 1));
        room.pauseGameObject = LevelScene.Make("Pauza", null);

        Transform canvas = LevelScene.Make("Canvas", null).transform;
        canvas.gameObject.layer = 5;
        GameObject menu = LevelScene.Make("Menu", canvas);
        room.menu = menu.AddComponent<PopupMenu>();
        foreach (string button in new[] { "Continue", "Restart", "Quit" }) LevelScene.Label(menu.transform, button).text = button;
        menu.SetActive(false);
        room.challengeTypeObject = LevelScene.Make("Wyzwania", canvas);
        string[] challenges = { "Story", "Time", "Achievement", "Hell mode" };
        for (int i = 0; i < 4; i++) LevelScene.Label(room.challengeTypeObject.transform, "Wyzwanie" + i).text = challenges[i];
        room.challengeTypeObject.SetActive(false);

        GameObject control = LevelScene.Make("Sterowanie", null);
        Virtual stick = control.AddComponent<Virtual>();
        GameObject pad = LevelScene.Make("Pad", control.transform);
        LevelScene.Make("Kotwica", pad.transform);
        stick.pad = LevelScene.Make("Galka", pad.transform).transform;
        pad.SetActive(false);
        control.AddComponent<VirtualArrows>().arrows = LevelScene.Make("Strzalki", control.transform);
        control.AddComponent<Keyboard>();
        room.control = control;

        StatsView view = canvas.gameObject.AddComponent<StatsView>();
        view.camera = ui;
        view.room = room;
        view.markers = markers;
        view.text = LevelScene.Label(canvas, "Statystyki");
    }

    /// <summary>
    /// The screen, not the game: prints the stats panel as the player sees it, its six markers lit (1) or black (0)
    /// while it is inside the second camera's view, "-" while it is off screen.
    /// </summary>
    class StatsView : MonoBehaviour
    {
        public Camera camera;
        public Room room;
        public MeshRenderer[] markers;
        public Text text;

        void LateUpdate()
        {
            bool shown = Mathf.Abs(room.mapStats.position.x - camera.transform.position.x) < camera.orthographicSize * camera.aspect;
            // Shown while the horizontal distance is below the view's half width, orthographicSize
            // × aspect. At size 5.5 and aspect 16/9 the half width is about 9.78, so an offset of
            // 14.09 prints "-". Inside the view, a marker prints '1' when its material is
            // originalMaterial and '0' otherwise.
            text.text = shown ? string.Concat(markers.Select(m => m.material == room.originalMaterial ? '1' : '0')) : "-";
        }
    }
}
