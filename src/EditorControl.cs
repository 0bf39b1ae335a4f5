/*
 * Turns keyboard and single-touch input into map editor actions. Update reads the Escape and V
 * keys and hands each one-finger touch to Dotyk. Dotyk treats a drag as a camera pan plus a cursor
 * pass without action, and a release with no recent drag as a tap. Cursor raycasts the UI first,
 * then the world, and sends the result to EditorController: delete, connect, select, set a point
 * position or place a field. A tap on a UI element whose name is not a number calls the method of
 * that name through SendMessage, for example Bin, Save or Try.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EditorControl : MonoBehaviour
{
    [Header("Requirement")]
    public Image binImage;
    public Image brushImage;
    public Camera camera;
    public Transform cameraTransform;
    public Camera cameraUI;
    public EditorController controller;
    public Transform grid;
    public Transform gridCollider;
    public EditorUI ui;
    [Header("Color")] [SerializeField] Color enterColor;
    int counter;
    [HideInInspector] public Color oldColor;
    Image oldImage;
    /// <summary>
    /// Cooldown in frames. It is set to 4 while dragging and to 10 after a tap. It counts down only
    /// on frames without exactly one touch, so it blocks taps right after a drag or another tap.
    /// </summary>
    int okres;
    float propX;
    float propY;
    /// <summary>
    /// Static, so it survives the scene load in Try. Start uses it to put the camera back.
    /// </summary>
    static Vector3 lastCameraPosition;
    void Start()
    {
        // Viewport deltas are fractions of the width and of the height; both are scaled to the
        // height, so a drag moves the camera evenly on both axes.
        propX = (float)Screen.width / Screen.height;
        propY = 1;
        if (lastCameraPosition != Vector3.zero)
        {
            cameraTransform.position = lastCameraPosition;
            // A zero offset only moves the grid collider back under the restored camera.
            CameraPosition(Vector3.zero);
        }
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Return();
        }
        if (Input.GetKeyDown(KeyCode.V))
        {
            Save();
        }
        int touchCount = Input.touchCount;
        if (touchCount == 1)
        {
            Dotyk();
        }
        else if (okres > 0)
        {
            okres--;
        }
        // Cursor sets counter to 0 before this check in the same frame, so nothing fires while the
        // brush keeps reaching the world. On the first later frame without such a pass, counter is
        // 1 and NewActivity runs, as long as objects were brushed.
        if (controller.brush && controller.brushedObjects.Count > 0 && counter > 0)
        {
            controller.NewActivity();
        }
        counter++;
    }
    void CameraPosition(Vector3 vector3)
    {
        cameraTransform.position += vector3;
        // The grid collider follows the camera 9 units lower, rounded to whole units.
        gridCollider.position = ((Vector2)(cameraTransform.position + vector3 + Vector3.up * (-9))).Round();
    }
    void Cursor(Vector2 point, bool action)
    {
        RaycastHit hit = RaycastMask(point, cameraUI, controller.layerUI);
        // Any UI hit stops world input, so a tap on a button never touches the map behind it.
        if (TestUI(hit, action) || controller.IsChoosingCrate())
        {
            CursorEnd();
            return;
        }
        if (controller.IsGridDisabled())
        {
            CursorEnd();
            return;
        }
        counter = 0;
        hit = RaycastMask(point, camera, 229376);
        if (!hit.transform)
            hit = RaycastMask(point, camera, 262144);
        if (Action(action))
        {
            Transform hittedTransform = hit.transform;
            if (hittedTransform)
            {
                // Bin mode wins over connecting, selecting and placing.
                if (controller.bin)
                {
                    controller.DeleteField(hittedTransform.gameObject);
                    return;
                }
                
                // Connecting and selecting need a real tap, not a brush drag. When connection
                // types do not match, the tap falls through to selecting the object's
                // EditorNonstandard.
                if (action && !controller.IsBackgroundCategory())
                {
                    if (controller.IsConnecting() && controller.IsConnectionTypesMatches(hittedTransform))
                    {
                        controller.ConnectObject(hittedTransform);
                        return;
                    }
                    EditorNonstandard nonstandardObject = hittedTransform.GetComponent<EditorNonstandard>();
                    if (nonstandardObject)
                    {
                        controller.SetNonstandard(nonstandardObject);
                        return;
                    }
                }
            }
        }
        if (ui.pointPosition.activeSelf)
        {
            hit = RaycastMask(point, camera, Info.general.layerObstacle);
            if (Action(action))
            {
                controller.SetPointPosition(((Vector2)hit.point).Round());
            }
        }
        else if (controller.previewField)
        {
            // The preview follows the cursor on every pass. A field is created only on an action
            // and only when the place is empty.
            hit = RaycastMask(point, camera, 1);
            controller.previewField.position = ((Vector2)hit.point).Round();
            if(Action(action))
            {
                if(controller.IsPlaceEmpty())
                {
                    controller.CreateField();
                }
            }
        }
    }
    bool Action(bool action)
    {
        // In brush mode, drag passes count as actions, so dragging paints.
        return action || controller.brush;
    }
    void CursorEnd()
    {

    }
    /// <summary>
    /// Closes only the first open panel in this order, so each Escape press steps back one layer.
    /// </summary>
    public void Return()
    {
        if (ui.settings.activeSelf)
        {
            ui.SettingsEnd();
        }
        else if (ui.form.activeSelf)
        {
            ui.FormEnd();
        }
        else if (ui.center.activeSelf)
        {
            ui.CenterEnd();
        }
        else if (ui.pointPosition.activeSelf)
        {
            ui.PointPositionEnd();
        }
    }
    void Dotyk()
    {
        Touch touch = Input.GetTouch(0);
        Vector2 deltaPosition = camera.ScreenToViewportPoint(touch.deltaPosition);
        deltaPosition = ProporcjeEkran(deltaPosition);
        switch (touch.phase)
        {
            case TouchPhase.Moved:
                // Small moves are ignored until a drag has started (okres is 4). After that, every
                // move counts.
                if (okres != 4 && (deltaPosition.magnitude <= 0.0062f))
                {
                    break;
                }
                okres = 4;
                Cursor(touch.position, false);
                if (!controller.brush)
                {
                    // Scales the touch delta to the frame time. For example, a frame of 0.016 s
                    // and a touch interval of 0.032 s give 0.5. A zero, NaN or infinite ratio
                    // falls back to 0.1.
                    var frameScale = Time.deltaTime / touch.deltaTime;
                    if (frameScale == 0 || float.IsNaN(frameScale) || float.IsInfinity(frameScale))
                    {
                        frameScale = 0.1f;
                    }
                    Vector2 vector = deltaPosition * frameScale;
                    Vector3 vector3 = new Vector3(-vector.x, -vector.y, 0);
                    // The camera moves opposite to the finger, scaled by 18.
                    CameraPosition(vector3 * 18);
                }
                break;
            case TouchPhase.Ended:
                // A release is treated as a tap only when okres is 0. During the release okres is
                // still 4 from the drag, so lifting the finger after a drag does not tap.
                if (okres > 0)
                    break;
                Cursor(touch.position, true);
                okres = 10;
                break;
            default:
                break;
        }
    }
    Vector2 ProporcjeEkran(Vector2 punkt)
    {
        return new Vector2(punkt.x * propX, punkt.y * propY);
    }
    void ChangeOldColor(bool value, Image image, Color replacement)
    {
        Color color = Color.white;
        if (value)
        {
            color = replacement;
        }
        // When the image is currently highlighted, the new tint goes to oldColor. ExitUI then
        // restores it instead of the previous color.
        color.a = 0.5882353f;
        if (oldImage == image)
        {
            oldColor = color;
        }
        else
        {
            image.color = color;
        }
    }
    bool TestUI(RaycastHit hit, bool akcja)
    {
        if (!hit.transform)
        {
            ExitUI(oldImage);
            return false;
        }
        EnterUI(hit.transform.GetComponent<Image>());
        if (akcja)
        {
            // Names that are not numbers are method names on this object. Numeric names choose a
            // crate while crate choosing is on, and a field otherwise.
            if (!int.TryParse(hit.transform.name, out int id))
            {
                SendMessage(hit.transform.name);
                return true;
            }
            if (controller.IsChoosingCrate())
            {
                controller.ChooseCrate(hit.transform, id);
                return true;
            }
            controller.ChooseField(id);
        }
        return true;
    }
    void EnterUI(Image image)
    {
        if (image == oldImage)
        {
            return;
        }
        ExitUI(oldImage);
        // The image's own color is saved so ExitUI can put it back when the cursor leaves.
        oldColor = image.color;
        image.color = enterColor;
        oldImage = image;
    }
    void ExitUI(Image image)
    {
        if (!image)
        {
            return;
        }
        image.color = oldColor;
        oldImage = null;
    }
    void Background()
    {
        ui.CenterBegin(4);
    }
    public void Bin()
    {
        controller.bin = !controller.bin;
        ChangeOldColor(controller.bin, binImage, new Color(1f, 0.5f, 0.5f));
        // Turning the bin on stops placing fields, closes the center panel and resets the category
        // to -1.
        if (controller.bin)
            controller.EndPlacingField();
        ui.CenterEnd();
        controller.SetCategory(-1);
    }
    void Brush()
    {
        controller.brush = !controller.brush;
        ChangeOldColor(controller.brush, brushImage, new Color(0.75f, 1f, 0.75f));
    }
    void Character()
    {
        // The index wraps around. With 3 characters and the index at 2, ++ gives 3, and 3 % 3
        // selects 0.
        controller.SetCharacter(++controller.character % controller.characterObjects.Length);
    }
    void Crates()
    {
        ui.CenterBegin(0);
    }
    void CrystalPosition()
    {
        controller.PrepareSettingPointPosition(1);
    }
    void Enemies()
    {
        ui.CenterBegin(3);
    }
    void Exit()
    {
        controller.Save();
        Silnik.ScenaLadowanie(1);
    }
    void FinishPosition()
    {
        controller.PrepareSettingPointPosition(2);
    }
    void Objects1()
    {
        ui.CenterBegin(1);
    }
    void Objects2()
    {
        ui.CenterBegin(2);
    }
    void Save()
    {
        controller.Save();
        EditorUI.Communique("Map saved");
        Return();
    }
    void Settings()
    {
        ui.SettingsBegin();
    }
    void StartPosition()
    {
        controller.PrepareSettingPointPosition(0);
    }
    void TimeOfDay()
    {
        // Cycles through the values 0, 1 and 2.
        controller.SetTimeOfDay(++controller.timeOfDay % 3);
    }
    void Try()
    {
        controller.Save();
        Info.achievement = new bool[2];
        Info.state = new int[] { 5, 0 };
        // The camera position is kept so Start can restore it when the editor scene opens again.
        lastCameraPosition = cameraTransform.position;
        Silnik.ScenaLadowanie(3);
    }
    void Undo()
    {
        controller.UndoActivity();
    }
    RaycastHit RaycastMask(Vector3 pozycja, Camera kamera, LayerMask maska)
    {
        Ray screenPointToRay = kamera.ScreenPointToRay(pozycja);
        // Returns the nearest hit. When nothing is hit, it returns a default RaycastHit whose
        // transform is null, which callers check.
        RaycastHit[] hits = Physics.RaycastAll(screenPointToRay, float.PositiveInfinity, maska).OrderBy(o => o.distance).ToArray();
        foreach (RaycastHit hit in hits)
        {
            return hit;
        }
        return new RaycastHit();
    }
}
