using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The editor's panels. Lives on the EditorControl object, so a tapped UI button whose name is one
/// of the public methods below (CenterEnd, SettingsEnd, FormEnd, Minus0, Plus0, ...) reaches it
/// through EditorControl's SendMessage.
/// </summary>
public class EditorUI : MonoBehaviour
{
    [Header("Requirement")]
    public GameObject center;
    public Transform parentIcon;
    public GameObject settings;
    public GameObject form;
    public GameObject variableRow;
    public GameObject cratesSelector;
    public GameObject connection;
    public GameObject pointPosition;
    public Text communique;
    [Header("Data")]
    public float rowSpacing = 1.5f;
    public Color linkedColor = new Color(0.5f, 1f, 0.5f);
    string[] names;
    int[] values;
    List<Text> rows = new List<Text>();
    /// <summary>
    /// The form has buttons for this many values; the rest are not shown.
    /// </summary>
    const int maxRows = 3;
    public static EditorUI ui;

    /// <summary>
    /// Keeps the rows in step with the values, which the buttons and the crate selector change.
    /// </summary>
    void LateUpdate()
    {
        if (form.activeSelf)
        {
            Refresh();
        }
    }
    public static void Communique(string text)
    {
        ui.communique.text = text;
        ui.communique.gameObject.SetActive(true);
        ui.CancelInvoke("CommuniqueEnd");
        ui.Invoke("CommuniqueEnd", 2f);
    }
    void CommuniqueEnd()
    {
        communique.gameObject.SetActive(false);
    }
    /// <summary>
    /// Shows the icons of one category only: 0 crates, 1 and 2 objects, 3 enemies, 4 background.
    /// </summary>
    public void CenterBegin(int category)
    {
        SettingsEnd();
        FormEnd();
        PointPositionEnd();
        center.SetActive(true);
        for (int i = 0; i < parentIcon.childCount; i++)
        {
            parentIcon.GetChild(i).gameObject.SetActive(i == category);
        }
        EditorController.controller.SetCategory(category);
    }
    public void CenterEnd()
    {
        center.SetActive(false);
    }
    public void SettingsBegin()
    {
        CenterEnd();
        FormEnd();
        PointPositionEnd();
        settings.SetActive(true);
    }
    public void SettingsEnd()
    {
        settings.SetActive(false);
    }
    /// <summary>
    /// Opening the form for another object drops what the last one left open.
    /// </summary>
    public void FormBegin()
    {
        FormEnd();
        form.SetActive(true);
    }
    public void FormEnd()
    {
        form.SetActive(false);
        connection.SetActive(false);
        cratesSelector.SetActive(false);
        foreach (Text row in rows)
        {
            row.gameObject.SetActive(false);
            Destroy(row.gameObject);
        }
        rows.Clear();
    }
    /// <summary>
    /// Row i is a copy of variableRow, rowSpacing lower per row, with its buttons (children 0 and 1)
    /// renamed "Minus" + i and "Plus" + i. The values array is the edited object's own, so it shows
    /// every change.
    /// </summary>
    public void VariableFieldBegin(string[] names, int[] values)
    {
        this.names = names;
        this.values = values;
        int count = Mathf.Min(Mathf.Min(names.Length, values.Length), maxRows);
        Transform pattern = variableRow.transform;
        for (int i = 0; i < count; i++)
        {
            Vector2 position = (Vector2)pattern.localPosition + Vector2.down * rowSpacing * i;
            Transform row = Main.CanvasChildNew(pattern.parent, Instantiate(variableRow), position);
            row.name = "Row" + i;
            row.GetChild(0).name = "Minus" + i;
            row.GetChild(1).name = "Plus" + i;
            row.gameObject.SetActive(true);
            rows.Add(row.GetComponent<Text>());
        }
    }
    void Refresh()
    {
        for (int i = 0; i < rows.Count; i++)
        {
            rows[i].text = names[i] + ": " + values[i];
        }
    }
    /// <summary>
    /// Values never go below 0.
    /// </summary>
    void Change(int id, int step)
    {
        EditorController.controller.nonstandard.SetValue(id, Mathf.Max(0, values[id] + step));
    }
    public void Minus0()
    {
        Change(0, -1);
    }
    public void Plus0()
    {
        Change(0, 1);
    }
    public void Minus1()
    {
        Change(1, -1);
    }
    public void Plus1()
    {
        Change(1, 1);
    }
    public void Minus2()
    {
        Change(2, -1);
    }
    public void Plus2()
    {
        Change(2, 1);
    }
    public void CratesSelectorBegin()
    {
        cratesSelector.SetActive(true);
    }
    /// <summary>
    /// Hides the selector once a crate was picked; ChooseCrate sets the value.
    /// </summary>
    public void DisactiveSelectedCrate()
    {
        cratesSelector.SetActive(false);
    }
    public void ConnectionBegin()
    {
        connection.SetActive(true);
    }
    /// <summary>
    /// A linked target is tinted linkedColor, an unlinked one back to white.
    /// </summary>
    public void ConnectionAction(Transform transform, bool linked)
    {
        foreach (Renderer renderer in transform.GetComponentsInChildren<Renderer>())
        {
            renderer.material.color = linked ? linkedColor : Color.white;
        }
    }
    /// <summary>
    /// Closes the other panels so the next tap on the grid sets the point.
    /// </summary>
    public void PointPositionBegin()
    {
        SettingsEnd();
        CenterEnd();
        FormEnd();
        pointPosition.SetActive(true);
    }
    public void PointPositionEnd()
    {
        pointPosition.SetActive(false);
    }
}
