// The host's part: the level editor scene (4), as Unity would load it from the scene file. The main camera
// looks at the grid, a second camera at the buttons (layer 5, box colliders, named after the methods they
// call on the Editor object); EditorStock's fields are land 0's prefabs from LevelScene, by game id.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class EditorScene
{
    public static void Build()
    {
        Transform root = Make("Prefabs", null).transform;
        root.gameObject.SetActive(false);
        LevelScene.General();

        Camera camera = Make("Main Camera", null, new Vector3(0, 5, -10)).AddComponent<Camera>();
        camera.tag = "MainCamera";
        camera.orthographicSize = 9;
        Camera cameraUI = Make("UI Camera", null, new Vector3(100, 0, -10)).AddComponent<Camera>();
        // The grid collider (layer 0) lies behind the map: taps on the grid hit it.
        Transform gridCollider = Make("GridCollider", null, new Vector3(0, -4, 5)).transform;
        gridCollider.gameObject.AddComponent<BoxCollider>().size = new Vector3(1000, 1000, 1);
        Transform map = Make("Map", null).transform;
        Make("Static", map);
        Make("Dynamic", map);

        // The buttons' messages reach EditorControl and EditorUI on this object; the UI camera looks at it.
        GameObject editor = Make("Editor", null, new Vector3(100, 0, 0));
        EditorControl control = editor.AddComponent<EditorControl>();
        EditorUI ui = editor.AddComponent<EditorUI>();
        string[] tools = { "Bin", "Brush", "Undo", "Save", "Try", "Exit", "Settings", "Crates", "Objects1", "Objects2", "Enemies", "Background" };
        Image[] tool = tools.Select((name, i) => Button(name, editor.transform, new Vector2(-7.7f + 1.4f * i, 4.3f))).ToArray();

        ui.center = Make("CenterPanel", editor.transform);
        ui.parentIcon = Make("Icons", ui.center.transform).transform;
        for (int i = 0; i < 5; i++) Make("Category" + i, ui.parentIcon);
        Button("Icon", ui.parentIcon.GetChild(0), Vector2.zero);
        ui.settings = Make("SettingsPanel", editor.transform);
        string[] settings = { "Character", "TimeOfDay", "StartPosition", "CrystalPosition", "FinishPosition", "SettingsEnd" };
        for (int i = 0; i < settings.Length; i++) Button(settings[i], ui.settings.transform, new Vector2(-2, 2.5f - i));
        ui.form = Make("FormPanel", editor.transform);
        Button("FormEnd", ui.form.transform, new Vector2(6.5f, 3));
        ui.variableRow = Make("Row", ui.form.transform, new Vector2(3, 2));
        ui.variableRow.AddComponent<Text>();
        Button("Minus", ui.variableRow.transform, new Vector2(-1.5f, 0));
        Button("Plus", ui.variableRow.transform, new Vector2(1.5f, 0));
        ui.cratesSelector = Make("CratesSelector", editor.transform);
        for (int i = 0; i < 10; i++) Button(i.ToString(), ui.cratesSelector.transform, new Vector2(-6.75f + 1.5f * i, -4));
        ui.connection = Hint(editor.transform, "Connection", "Tap Empty crates to link or unlink them");
        ui.pointPosition = Hint(editor.transform, "PointPosition", "Tap the grid to set the point");
        ui.communique = Hint(editor.transform, "Communique", "").GetComponent<Text>();
        foreach (GameObject panel in new[] { ui.center, ui.settings, ui.form, ui.variableRow, ui.cratesSelector }) panel.SetActive(false);

        EditorController controller = Make("EditorController", null).AddComponent<EditorController>();
        controller.layerUI = 1 << 5;
        controller.activityGameObject = tool[2].gameObject;
        controller.activityGameObject.SetActive(false);
        controller.control = control;
        controller.map = map;
        controller.ui = ui;
        controller.characterText = Label(ui.settings.transform, "CharacterText", new Vector2(2, 2.5f));
        controller.timeOfDayText = Label(ui.settings.transform, "TimeOfDayText", new Vector2(2, 1.5f));
        // Markers of the points: scripts-free models named after the player prefabs, the crystal and the finish.
        controller.characterObjects = new[] { Marker("Fox", root), Marker("FoxRoll", root) };
        controller.pointObjects = new[] { null, Marker("Crystal", null), Marker("Finish", null) };
        controller.pointPositions = new[] { new Vector2(0, 1), new Vector2(5, 1), new Vector2(10, 1) };

        control.binImage = tool[0];
        control.brushImage = tool[1];
        control.camera = camera;
        control.cameraTransform = camera.transform;
        control.cameraUI = cameraUI;
        control.controller = controller;
        control.grid = Make("Grid", null).transform;
        control.gridCollider = gridCollider;
        control.ui = ui;

        controller.stock = Stock(Make("EditorStock", null).AddComponent<EditorStock>(), root);
        Make("EditorInitializer", null).AddComponent<EditorInitializer>().controller = controller;
    }

    /// <summary>
    /// Icons are named by index: 0-13 the common fields (ids 0-13, category 0); land 0: category 1 14 Bush, 15 Grass,
    /// 16 Stone, 17 Dirt, 18 Wood; 2 19 Elevator, 20 LevelCrack, 21 Trapdoor; 3 22 BigRabbit; 4 23, 24 the rails. No
    /// index exceeds its field's id (EditorController.GetField searches down from the id). Field layers: 0 terrain,
    /// 1 objects, 2 decorations, 3 enemies.
    /// </summary>
    static EditorStock Stock(EditorStock stock, Transform root)
    {
        GameObject[] prefab = LevelScene.Land(root).array;

        EditorElevator elevator = Make("EditorElevator", root).AddComponent<EditorElevator>();
        elevator.value = new[] { 20, 5 };
        elevator.valueName = new[] { "Speed", "Delay" };
        elevator.requiredFieldType = new[] { "31", "32" };
        EditorActivator activator = Make("EditorActivator", root).AddComponent<EditorActivator>();
        activator.connectionType = "12";
        EditorEmpty empty = Make("EditorEmpty", root).AddComponent<EditorEmpty>();
        empty.value = new[] { 0 };
        empty.valueName = new[] { "Crate" };
        // A terrain tile's neighbours "n_x_y": left (-1 * (1, 0)) and right (0.5 * (2, 0)), see EditorController.SaveSubobject.
        GameObject[] neighbours = { Make("0_1_0", root), Make("1_2_0", root) };

        stock.create = Enumerable.Range(0, 14).Select(id => Field(prefab, id, 0, 1, true, id == 11 ? activator : id == 12 ? (EditorNonstandard)empty : null)).ToArray();
        List<Field> land = new List<Field> { Field(prefab, 14, 1, 2, false) };
        land.AddRange(new[] { 15, 18, 21, 24 }.Select(id => Field(prefab, id, 1, 0, false, null, neighbours)));
        land.Add(Field(prefab, 27, 2, 1, true, elevator));
        land.Add(Field(prefab, 29, 2, 1, true));
        land.Add(Field(prefab, 30, 2, 1, true));
        land.Add(Field(prefab, 28, 3, 3, true));
        land.Add(Field(prefab, 31, 4, 2, false));
        land.Add(Field(prefab, 32, 4, 2, false));
        stock.land = new[] { new Land { Name = "Forest", field = land.ToArray(), fieldTypeArray = new[] { 5, 3, 1, 2 } } };
        return stock;
    }

    static Field Field(GameObject[] prefab, int id, int category, int layer, bool dynamic, EditorNonstandard nonstandard = null, params GameObject[] subobject)
    {
        return new Field { Name = prefab[id].name, id = id, icon = new Sprite { name = prefab[id].name }, prefab = prefab[id], nonstandard = nonstandard,
            subobject = subobject.ToList(), category = category, isDynamic = dynamic, layer = layer };
    }

    static GameObject Make(string name, Transform parent, Vector3 position = default)
    {
        return LevelScene.Make(name, parent, position);
    }

    /// <summary>
    /// A tappable UI object: on layer 5 with a box collider the UI camera sees, and an image.
    /// </summary>
    static Image Button(string name, Transform parent, Vector2 position)
    {
        GameObject button = Make(name, parent, position);
        button.layer = 5;
        button.AddComponent<BoxCollider>();
        return button.AddComponent<Image>();
    }

    static Text Label(Transform parent, string name, Vector2 position)
    {
        return Make(name, parent, position).AddComponent<Text>();
    }

    static GameObject Hint(Transform parent, string name, string text)
    {
        Text label = Label(parent, name, new Vector2(0, -3));
        label.text = text;
        label.gameObject.SetActive(false);
        return label.gameObject;
    }

    static GameObject Marker(string name, Transform parent)
    {
        GameObject marker = Make(name, parent);
        LevelScene.Model(marker, new Vector3(.5f, 1, 1), new Vector3(0, .5f));
        return marker;
    }
}
