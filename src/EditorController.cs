/*
 * Runs the level editor. A chosen Field becomes a hidden template (readyField) plus a preview copy
 * with no colliders. Placing clones the template under a map child and keeps those children sorted
 * by their numeric names. Each placement or deletion goes onto an undo history of at most 30
 * entries; while brush is on, objects are instead collected in brushedObjects and committed as one
 * entry. Deletion only deactivates objects. Save detaches inactive children, writes an editor file
 * and a game file from the rest in sibling order, then reattaches them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class EditorController : MonoBehaviour
{
	[Header("Data")]
	public List<Activity> activities;
	public LayerMask layerUI;
	[Header("State")]
    public EditorNonstandard additionalComponent;
    /// <summary>
    /// Decides whether NewActivity() records the brushed batch as a Removing or an Adding entry.
    /// </summary>
    public bool bin;
    /// <summary>
    /// While true, NewActivity(Activity) only gathers objects into brushedObjects instead of
    /// recording history.
    /// </summary>
    public bool brush;
    public int category;
    /// <summary>
    /// Mask built in ChooseField and used by IsPlaceEmpty to find overlapping objects.
    /// </summary>
    public LayerMask categoryLayer;
    public Field field;
    public EditorNonstandard nonstandard;
	/// <summary>
	/// Inactive template that CreateField clones; IsFieldReady tests whether it exists.
	/// </summary>
	public GameObject readyField;
	/// <summary>
	/// Copy with no colliders; IsPlaceEmpty and TerrainCheck read its position as the spot for the
	/// next clone.
	/// </summary>
	public Transform previewField;
	[Header("State - map settings")]
	public int character;
	public int timeOfDay;
	[Header("State - positions")]
    public GameObject[] pointObjects = new GameObject[3];
    public Vector2[] pointPositions = new Vector2[3];
    public int pointId;
	[Header("Requirement")]
	public GameObject activityGameObject;
	public EditorControl control;
	public Transform map;
    public EditorStock stock;
    public EditorUI ui;
    [HideInInspector]
    public List<GameObject> brushedObjects = new List<GameObject>();
    [Header("Requirement - settings")]
    public Text characterText;
    public GameObject[] characterObjects;
    public Text timeOfDayText;
    /// <summary>
    /// BoxCollider added by the last PrepareField call; IsPlaceEmpty reads the template's bounds
    /// from it.
    /// </summary>
    private new Collider collider;
    /// <summary>
    /// Assigned by EditorInitializer.Start so other components can reach the controller.
    /// </summary>
    public static EditorController controller;

	[Serializable]
	public class Activity
	{
		public GameObject[] gameObject;

		public Activity(GameObject[] gameObject)
		{
			this.gameObject = gameObject;
		}		

		public Activity(GameObject gameObject)
		{
			this.gameObject = new GameObject[] { gameObject };
		}

		public virtual void Undo(EditorController controller) { }
	}

	/// <summary>
	/// Undone by destroying the placed objects.
	/// </summary>
	public class Adding : Activity
	{
		public Adding(GameObject[] gameObject) : base(gameObject) { }

		public Adding(GameObject gameObject) : base(gameObject) { }

		public override void Undo(EditorController controller)
		{
			controller.DestroyField(gameObject);
		}
	}
	
	/// <summary>
	/// Undone by reactivating the objects, which DeleteField only deactivated.
	/// </summary>
	public class Removing : Activity
	{
		public Removing(GameObject[] gameObject) : base(gameObject) { }

		public Removing(GameObject gameObject) : base(gameObject) { }

		public override void Undo(EditorController controller)
		{
			foreach (GameObject obj in gameObject)
				obj.SetActive(true);
		}
	}

	/// <summary>
	/// Records an inactive child and its sibling index so Save can put it back in the same place.
	/// </summary>
	private class ChildInParent
	{
		public int id;
		public Transform child;

		public ChildInParent(int id, Transform child)
		{
			this.id = id;
			this.child = child;
		}
	}

	void NewActivity(Activity activity)
	{
		if (brush)
		{
			brushedObjects.AddRange(activity.gameObject);
			return;
		}

		// Newest first, so UndoActivity always takes index 0.
		activities.Insert(0, activity);

		// With 31 entries the oldest, at index 30, is dropped.
		if (activities.Count > 30)
			activities.RemoveAt(30);

		RefreshActivity();		
	}

	/// <summary>
	/// Commits brushedObjects as a single entry. brush is cleared so the private overload records
	/// the entry instead of collecting the objects again. It is then set to true, whatever it was
	/// before.
	/// </summary>
	public void NewActivity()
	{
		brush = false;

		if (bin)
			NewActivity(new Removing(brushedObjects.ToArray()));
		else
			NewActivity(new Adding(brushedObjects.ToArray()));

		brushedObjects.Clear();
		brush = true;
	}

	void RefreshActivity()
	{
		activityGameObject.SetActive(activities.Count > 0);
	}

	/// <summary>
	/// Removes the newest entry before undoing it; with an empty history, activities[0] throws. The
	/// preview is then moved to the camera position minus (1000, 1000, 0).
	/// </summary>
	public void UndoActivity()
	{
		Activity activity = activities[0];
		activities.RemoveAt(0);
		activity.Undo(this);
		RefreshActivity();

		if (previewField)
			previewField.position = control.cameraTransform.position - (Vector3)Vector2.one * 1000;
	}

	public void ChooseField(int id)
	{
        if (IsFieldReady())
        {
            Destroy(readyField);
            Destroy(previewField.gameObject);
        }
		field = stock.fieldAll[id];
		readyField = PrepareField(field);		
		nonstandard = field.nonstandard;
        previewField = Instantiate(readyField.transform);

        // The preview keeps no colliders; Destroy removes them at the end of the frame.
        Collider[] colliders = previewField.GetComponents<Collider>();
        foreach (var colider in colliders)
            Destroy(colider);

        readyField.SetActive(false);
        // '+' binds tighter than '<<', so the bit is 15 + layer, matching the layer PrepareField
        // gives the template. For example, layer 2 gives bit 17 and bit 15 is added below; layer 0
        // gives bit 15 plus bit 16; layer 3 gives bit 18 alone.
        categoryLayer = (LayerMask)(1 << 15 + field.layer);

        if (field.layer != 3)
            categoryLayer |= 1 << 15;

        if (field.layer == 0)
            categoryLayer |= 1 << 16;

        // For layers above 1, the grid is moved to the lowest z of the preview renderer's bounds.
        float z = 0.0f;
        if (field.layer > 1)
            z = previewField.GetComponentInChildren<Renderer>().bounds.min.z;

        control.grid.localPosition = new Vector3(0, 0, z);
        ui.CenterEnd();
	}

	/// <summary>
	/// Refuses terrain wherever TerrainCheck finds any, and lets a nonstandard field refuse through
	/// Create. Otherwise it places a clone and moves it to the sibling index that keeps the
	/// children sorted by numeric name, then records it for undo.
	/// </summary>
	public void CreateField()
	{
		if (IsTerrain() && TerrainCheck())
		{
            EditorUI.Communique("Every terrain field have to have unique horizontal position");
			return;
		}

        if (nonstandard && !nonstandard.Create(readyField.transform.position))
            return;
        
		// The clone is appended as the last child, so childs counts only the children that were
		// there before it.
		Transform tMap = map.GetChild(field.isDynamic.ToInt());
		GameObject edited = CreateField(tMap, field);
		int childs = tMap.childCount - 1;
		int part = Mathf.CeilToInt(childs * 0.5f);
		int i = part;

        // Fast paths cover insertion before the first child or after the last existing one. When
        // the clone is the only child, GetChild(0) is the clone itself, and the loop below ends
        // with i = 0.
        if (int.Parse(tMap.GetChild(0).name) > field.id)
            i = 0;
        else if (childs > 0 && int.Parse(tMap.GetChild(childs - 1).name) < field.id)
            i = childs;
        else
            while(true)
            {
                int ch = GetValue(tMap, i);
                // Stops on a child with the same id, where childs != i keeps the clone itself from
                // matching, or between a smaller and a larger neighbour. Example: names 1, 3, 5, 7
                // and id 4 give part 2 and i 2; child 2 is 5 and child 1 is 3, so the clone goes
                // to index 2.
                if ((childs != i && ch == field.id) || (i > 0 && GetValue(tMap, i - 1) < field.id && ch > field.id))
                    break;

                // The step halves, rounded up, on each pass; once the step is 1, the loop ends
                // after that move.
                float cutPart = part * 0.5f;
                part = Mathf.CeilToInt(cutPart);

                if (ch < field.id)
                    i += part;
                else
                    i -= part;

                if (cutPart < 1)
                    break;
            }
        
        edited.transform.SetSiblingIndex(i);

		NewActivity(new Adding(edited));
	}

    int GetValue(Transform parent, int i)
    {
        // Children are named with their Field id, so the name parses as an int.
        return int.Parse(parent.GetChild(i).name);
    }

    /// <summary>
    /// The template is inactive, so the clone is activated after parenting. additionalComponent,
    /// set by PrepareField, attaches its own nonstandard copy.
    /// </summary>
    public GameObject CreateField(Transform parent, Field field)
    {
        GameObject newObject = Instantiate(readyField);
        newObject.transform.SetParent(parent);
        newObject.name = field.id + string.Empty;
        newObject.SetActive(true);

        if (additionalComponent)
            additionalComponent.AddNonstandard(newObject);

		return newObject;

	}

	/// <summary>
	/// Only deactivates the object, so a Removing entry can bring it back; Save leaves inactive
	/// children out.
	/// </summary>
	public void DeleteField(GameObject gameObject)
	{
		gameObject.SetActive(false);
		EditorNonstandard non = gameObject.GetComponent<EditorNonstandard>();
		if (non)
			non.Delete();
		NewActivity(new Removing(gameObject));
	}

	public void DestroyField(GameObject gameObject)
	{
		Destroy(gameObject);
	}

	public void DestroyField(GameObject[] gameObject)
	{
		for (int i = 0, length = gameObject.Length; i < length; i++)
			DestroyField(gameObject[i]);
	}	

    /// <summary>
    /// Scans downward from index min(id, last) until an id matches, so it finds ids stored at or
    /// below their own index. If none matches, the index drops below zero and the array access
    /// throws.
    /// </summary>
    public Field GetField(int id)
    {
        int numeracja = id;
        if (numeracja >= stock.fieldAll.Length)
            numeracja = stock.fieldAll.Length - 1;

        Field field = null;
        do
        {
            field = stock.fieldAll[numeracja--];
        } while (field.id != id);

        return field;
    }

	/// <summary>
	/// Instantiates the prefab and replaces its 2D colliders with one BoxCollider around the
	/// computed bounds. It puts the root on layer field.layer + 15 and stores the collider and the
	/// field's nonstandard for later calls.
	/// </summary>
	public GameObject PrepareField(Field field)
	{
		GameObject gameObject = Instantiate(field.prefab);
		Bounds bounds = new Bounds();
		Renderer renderer = gameObject.GetComponentInChildren<Renderer>();
        float fX = 1.0f, fZ = 1.0f;
        Vector3 vExt = Vector3.zero;
        // Animated prefabs add only 1% of the renderer's depth. Those tagged Enemy also drop the z
        // offset and pad x and z by one.
        if (gameObject.GetComponentInChildren<Animation>())
        {
            fZ = 0.01f;
            if (field.prefab.tag == "Enemy")
            {
                fX = 0.0f;
                vExt = new Vector3(1, 0, 1);
            }
        }

        // A childless prefab is wrapped in a new empty parent, so the returned root always has
        // children; its own collider and editor behaviour are still read from the copy.
        GameObject instance = gameObject;
        if (gameObject.transform.childCount == 0)
        {
            gameObject.transform.SetParent(new GameObject().transform);
            gameObject = gameObject.transform.parent.gameObject;
        }

        BoxCollider2D boxCollider = instance.GetComponent<BoxCollider2D>();
        if (boxCollider && boxCollider.enabled)
        {
            Bounds boundsTar = boxCollider.bounds;
            Vector3 center = renderer.bounds.center.OnlyZ();
            // A centre z beyond ±100 is replaced by 1; for example, -250 becomes 1.
            if (center.z.Abs() > 100)
                center.z = 1;

            bounds = new Bounds(boundsTar.center + center * fX, boundsTar.size + renderer.bounds.size.OnlyZ() * fZ + vExt);
        }
        else
            bounds = renderer.bounds;

        // DestroyImmediate removes the components at once, so the loop does not meet boxCollider
        // again and the new BoxCollider is the only collider in the same frame.
        DestroyImmediate(boxCollider);
		foreach (var col in gameObject.GetComponentsInChildren<Collider2D>())
            DestroyImmediate(col);

        BoxCollider boxColider = gameObject.AddComponent<BoxCollider>();
        // BoxCollider.center is local, so the bounds centre is stored relative to the root's
        // position.
        boxColider.center = bounds.center - gameObject.transform.position;
        boxColider.size = bounds.size;
        collider = boxColider;

		EditorBehaviour editorComponent = instance.GetComponent<EditorBehaviour>();
		if (editorComponent)
			editorComponent.DisableInEditor();		

		// Read by CreateField to attach a nonstandard copy to each clone.
		additionalComponent = field.nonstandard;
		// Matches bit 15 + layer in ChooseField's categoryLayer; only the returned root gets this
		// layer.
		gameObject.layer = field.layer + 15;

		if (field.prefab.tag == "SpecialLayer")
			gameObject.tag = field.prefab.tag;

		return gameObject;
	}

	public void TryDeleteField(Vector2 point)
	{
		// Deletes the nearest collider the ray hits in the combined mask; a miss does nothing.
		Collider collider = GetObjectAtPoint(point, 229376 | 262144);
		if (collider)
			DeleteField(collider.gameObject);
	}

	/// <summary>
	/// Opens the selected nonstandard for editing and drops any field being placed.
	/// </summary>
	public void SetNonstandard(EditorNonstandard nonstandard)
	{
		this.nonstandard = nonstandard;
		nonstandard.Edit();
		EndPlacingField();
	}

	public void ConnectObject(Transform transform)
	{
		// Toggles transform in the selected nonstandard's list. The 'Occupied' tag marks a linked
		// object so that no other owner can take it, and unlinking resets the tag to 'Untagged'.
		List<Transform> items = nonstandard.GetConnectedItems();
		bool connected = items.Contains(transform);
		if (!connected && IsOccupied(transform))
		{
			EditorUI.Communique("This object is already assigned to another one");
			return;
		}


		ui.ConnectionAction(transform, !connected);
		string tag = "Untagged";
		if (!connected)
		{
			items.Add(transform);
			tag = "Occupied";
		}
		else
			items.Remove(transform);

		transform.tag = tag;
	}

	public bool IsConnecting()
	{
		return ui.connection.activeSelf;
	}

	public bool IsConnectionTypesMatches(Transform transform)
	{
		// A link is allowed only when the object's name equals the nonstandard's connection type.
		return transform.name == nonstandard.GetConnectionType();
	}

	public bool IsOccupied(Transform transform)
	{
		return transform.tag == "Occupied";
	}

	public void StartConnecting()
	{
		ui.ConnectionBegin();
	}

	public void ChooseCrate(Transform transform,int id)
	{
		ui.DisactiveSelectedCrate();
		control.oldColor = Color.white;
		// The chosen crate id goes into value slot 0; when nonstandard is an EditorEmpty, the id
		// is capped at 9.
		nonstandard.SetValue(0, id);
	}

	public bool IsChoosingCrate()
	{
		return ui.cratesSelector.activeSelf;
	}

	public void PrepareSettingPointPosition(int id)
	{
		pointId = id;
		ui.PointPositionBegin();
	}

	/// <summary>
	/// Replaces marker 0 with a new instance of characterObjects[value] at pointPositions[0]; value
	/// must index characterObjects.
	/// </summary>
	public void SetCharacter(int value)
	{
		Destroy(pointObjects[0]);
		character = value;
		characterText.text = characterObjects[value].name;
		pointObjects[0] = Instantiate(characterObjects[value], pointPositions[0], Quaternion.identity);
	}

	public void SetPointPosition(Vector2 point)
	{
		SetPointPosition(pointId, point);
		control.Return();
	}

	public void SetPointPosition(int id, Vector2 point)
	{
		pointPositions[id] = point;
		pointObjects[id].transform.position = point;
	}

	public void SetTimeOfDay(int value)
	{
		timeOfDay = value;
		// Only 0, 1 and 2 are valid; other values throw.
		timeOfDayText.text = (new string[] { "Morning", "Evening", "Night" })[value];
	}

	/// <summary>
	/// Without an editor file, it applies defaults, places the markers at the current
	/// pointPositions and returns false. Otherwise it hands loading to Info.general with a
	/// General.EditorMap over this controller and stock, and returns true.
	/// </summary>
	public bool Load()
	{
		if (!File.Exists(Info.sciezkaEdytor))
		{
			SetCharacter(0);
			SetTimeOfDay(0);
			for (int i = 0; i < 3; i++)
				SetPointPosition(i, pointPositions[i]);
			return false;
		}
		else
            Info.general.Load(Info.sciezkaEdytor, new General.EditorMap(this, stock));

        return true;
	}

	public void Save()
	{
		string editorContent = string.Empty;		
		string gameContent = string.Empty;

		Vector2 minMap = Vector2.zero;
        Vector2 maxMap = Vector2.zero;

		// Header example: character 1, time 2 and points (0,0), (5,2), (9,1) give a second line
		// starting 1:2:0:0:5:2:9:1, to which :minX:minY:maxX:maxY is appended later.
		string header = Info.etapId + "\n";
		header += character + ":" + timeOfDay;
		for (int i = 0, length = pointPositions.Length; i < length; i++)
			for (int j = 0; j < 2; j++)
				header += ":" + pointPositions[i][j];
		
		foreach (Transform parent in map)
		{
			string[] bodyGame = null;
			string lastHeader = string.Empty;			    
			Field rodzic = null;
			string body = string.Empty;
			int liczChild = 0;
			int id = 0;

            List<ChildInParent> ignoreds = new List<ChildInParent>();
            // Inactive children are detached so the loops below skip them. Walking backwards and
            // inserting at the front leaves the list in ascending index order for restoring.
            for (int i = parent.childCount - 1; i >= 0; i--)
            {
                Transform child = parent.GetChild(i);
                if (!child.gameObject.activeSelf)
                {
                    ignoreds.Insert(0, new ChildInParent(i, child));
                    child.parent = null;
                }
            }

			foreach (Transform transf in parent)
			{
				string part = SaveWorldPosition(transf);
				EditorNonstandard nonstandard = transf.GetComponent<EditorNonstandard>();

                // The extents start at zero, so the origin always lies inside them.
                Vector2 position = transf.GetComponent<Collider>().bounds.center;

                if (position.x < minMap.x)
                    minMap.x = position.x;
                else if (position.x > maxMap.x)
                    maxMap.x = position.x;

                if (position.y < minMap.y)
                    minMap.y = position.y;
                else if (position.y > maxMap.y)
                    maxMap.y = position.y;

                // Each line is "x\ty", optionally followed by "\t" and the nonstandard text.
                string bottom = "\n";
				if (nonstandard)
				{
					string nonstd = nonstandard.SaveToText();
					if (nonstd.Length > 0)
						bottom = "\t" + nonstd + bottom;
				}				

                string name = SaveName(transf);
                // A new name closes the previous group; because CreateField keeps the children
                // sorted, each id forms one group. The first call has rodzic null and writes
                // nothing.
                if (name != lastHeader)
                {
                    SaveObjectsToContent(ref editorContent, ref gameContent, bodyGame, ref lastHeader, rodzic, body, id, liczChild);

				    rodzic = GetField(int.Parse(transf.name));
				    // One bucket for each subobject, plus bucket 0.
				    bodyGame = new string[rodzic.subobject.Count + 1];
				    id = int.Parse(name);
				    lastHeader = name;
				    body = string.Empty;
				    liczChild = 0;
                }

				body += part + bottom;

				int gameName = SaveGameName(rodzic, transf);
				bodyGame[gameName] += part + bottom;

                liczChild++;
			}

            SaveObjectsToContent(ref editorContent, ref gameContent, bodyGame, ref lastHeader, rodzic, body, id, liczChild);

			// '*' ends each map child's section in both files.
			editorContent += "*\n";
			gameContent += "*\n";

            foreach (var child in ignoreds)
            {
                child.child.SetParent(parent);
                // Restoring in ascending order means each SetSiblingIndex runs after the earlier
                // children are already back in place.
                child.child.SetSiblingIndex(child.id);
            }
		}

        minMap = Main.Round(minMap);
        maxMap = Main.Round(maxMap);
        header += ":" + minMap.x + ":" + minMap.y + ":" + maxMap.x + ":" + maxMap.y + "\n";
        editorContent = header + editorContent;
        gameContent = header + gameContent;

        SaveFile(Info.sciezkaEdytor, editorContent);
        SaveFile(Info.sciezkaGra, gameContent);
	}

    /// <summary>
    /// Writes one group. The header becomes name\tcount; the editor file gets all the group's
    /// lines, and the game file gets one block per bucket, labelled id + bucket index, with a count
    /// of that bucket's '\n' characters.
    /// </summary>
    static void SaveObjectsToContent(ref string editorContent, ref string gameContent, string[] bodyGame,ref string header,Field field, string body, int id, int q)
    {
        if (field == null)
            return;

        header += "\t" + q + "\n";
        editorContent += header + body;
        if (bodyGame.Length == 0)
            gameContent += header + body;
        else for (int i = 0, lgth = bodyGame.Length; i < lgth; i++)
            gameContent += (i + id) + "\t" + bodyGame[i].CheckForNull().CountChar('\n') + "\n" + bodyGame[i];
    }

	/// <summary>
	/// Looks up the collider at point among the listed names. For the first listed name, it counts
	/// matching neighbours to the left and right, minus one each; otherwise it counts below, plus
	/// one, and above. It returns left:right:down:up. With no hit or no name match, all four stay
	/// 0.
	/// </summary>
	public string SaveElevatorPath(Vector2 point, string[] names)
	{
		int up = 0, down = up, left = up, right = up;
		Collider collider = GetDecorationAtPoint(point);
		if (collider)
		{

			string name = null;
			for (int i = 0, length = names.Length; i < length; i++)
			{
				name = names[i];
				if (name == collider.name)
					break;
			}

			// If no name matched, name holds the last entry and this check fails.
			if (name == collider.name)
			{
				if ((int.Parse(name) - int.Parse(names[0])) == 0)
				{
					left = GetAmountOfDecorationInLine(name, point, Vector2.left) - 1;
					right = GetAmountOfDecorationInLine(name, point, Vector2.right) - 1;
				}
				else
				{
					down = GetAmountOfDecorationInLine(name, point, Vector2.down) + 1;
					up = GetAmountOfDecorationInLine(name, point, Vector2.up);
				}
			}
		}
		return left + ":" + right + ":" + down + ":" + up;
	}
	
	private void SaveFile(string path, string content)
	{		
		if (File.Exists(path))
			File.Delete(path);
		
		StreamWriter sw = File.CreateText(path);
		sw.Write(content);
		sw.Close();		
	}

	string SaveName(Transform transform)
	{
		return transform.name;
	}

	/// <summary>
	/// Probes both subobject positions: a hit on the first counts 2 and on the second 1. The % 3
	/// maps 1, 2 and 3 to buckets 1, 2 and 0. No hit, or a field with no subobjects, gives 0.
	/// </summary>
	int SaveGameName(Field field, Transform transform)
	{
		if(field.subobject.Count > 0)
		{
			BoxCollider coll =  transform.GetComponent<BoxCollider>();
			int liczba = SaveSubobject(field, coll, 0) * 2;
			liczba += SaveSubobject(field, coll, 1);

			if (liczba > 0)
				return liczba % 3;
		}
		return 0;
	}

	int SaveSubobject(Field field, BoxCollider box,int id)
	{
		int[] coordinates = field.subobject[id].name.ToIntArray('_');
		// mul is -1 for id 0 and 0.5 for id 1, so the offset from the box centre is the negated or
		// the halved pair parsed from the subobject's name.
		float mul = id - 1 + id * 0.5f;
		Vector2 point = new Vector2(coordinates[1] * mul, coordinates[2] * mul);		
		Collider collider = GetObjectAtPoint(point, box);
		// Counts only a hit on the box's own layer that carries the same name as the box.
		return (collider && box.name == collider.name).ToInt();
	}

	string SaveWorldPosition(Transform transform)
	{
		Vector2 position = transform.position;
        return position.x + "\t" + position.y;
	}

	public Collider GetDecorationAtPoint(Vector2 point)
	{
		return GetObjectAtPoint(point, 131072);
	}

	/// <summary>
	/// Steps one unit at a time from point and counts consecutive hits named name; returns 0 when
	/// the first neighbour differs.
	/// </summary>
	int GetAmountOfDecorationInLine(string name, Vector2 point, Vector2 direction)
	{
		Collider hit;
        int suma = -1;
		do
		{		
            suma++;
			point += direction;
			hit = GetDecorationAtPoint(point);
		} while (hit && hit.name == name);
        
        return suma;
	}

	public Collider GetObjectAtPoint(Vector2 point)
	{
		return GetObjectAtPoint(point, 65536);
	}

	public Collider GetObjectAtPoint(Vector3 point,int layer)
	{
		// The ray starts at z = -10 and runs 100 units along +z, so only colliders in that span
		// are found; with no hit, hit.collider is null.
		point.z = -10;
		RaycastHit hit;
		Physics.Raycast(point, Vector3.forward, out hit, 100, layer);
		return hit.collider;
	}

	public Collider GetObjectAtPoint(Vector2 point,BoxCollider box)
	{		
		// point is an offset from the box centre, and only the box's own layer is searched.
		return GetObjectAtPoint(point + (Vector2)box.bounds.center, 1 << box.gameObject.layer);
	}

	public Collider GetTerrainAtPoint(Vector2 point)
	{
		return GetObjectAtPoint(point, 32768);
	}

	/// <summary>
	/// The template is briefly activated at the preview position because an inactive object's
	/// collider reports empty bounds. Half extents of 0.35 × size make the test box 70% of the
	/// template in each axis. Only overlaps that share readyField's tag block the place.
	/// </summary>
	public bool IsPlaceEmpty()
	{        
		readyField.transform.position = previewField.position;
		readyField.SetActive(true);
        Bounds bounds = collider.bounds;        
        
        readyField.SetActive(false);                

        Collider[] colliders = Physics.OverlapBox(bounds.center, bounds.size * 0.35f, Quaternion.identity, categoryLayer);
		        
		foreach (var col in colliders)
		{
			if (col.tag == readyField.tag)
                return false;
		}

        return true;
	}

	bool TerrainCheck()
	{
		// Casts down from y = 10000 at the preview's x with no length limit, using the mask
		// GetTerrainAtPoint uses, so any terrain in that column counts.
		Vector2 pos = new Vector2(previewField.position.x, 10000);
		return Physics.Raycast(pos,Vector2.down,Mathf.Infinity,32768);
	}

	public void EndPlacingField()
	{
        // Does nothing when no field is being placed.
        if (!IsFieldReady())
            return;

        Destroy(readyField);
        Destroy(previewField.gameObject);
    }

    public bool IsBackgroundCategory()
    {
        return field.category == 4;
    }

    public bool IsEnemyCategory()
    {
        return field.category == 3;
    }

    public bool IsGridDisabled()
    {
        return ui.center.activeSelf || ui.settings.activeSelf;
    }

    public bool IsFieldReady()
    {
        // Unity's object-to-bool conversion makes this false when readyField is null or has been
        // destroyed.
        return readyField;
    }

    public bool IsTerrain()
    {
        return field.layer == 0;
    }

    public void SetCategory(int id)
    {
        category = id;
    }
}
