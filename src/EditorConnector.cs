/*
 * Keeps a list of map objects linked to this connector and stores them as text. Load reads child
 * indices under the map's second child and passes each object to the controller's ConnectObject.
 * SaveToText writes the indices of the active linked objects. When the inherited value is
 * non-empty, the base data comes first, separated by ';'.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EditorConnector : EditorNonstandard
{
    [Header("Connector")]
    [Header("Data")]
    public string connectionType;
    [Header("State")]

    public List<Transform> connected = new List<Transform>();
    #region Inheritance
    public override void AddNonstandard(GameObject gameObject)
    {
        EditorConnector connector = gameObject.AddComponent<EditorConnector>();
        CopyValue(connector);
        base.CopyValue(connector);
    }
    public override void Delete()
    {
        // Each linked transform goes to ConnectObject, starting from the last one.
        for (int i = connected.Count - 1; i >= 0; i--)
        {
            EditorController.controller.ConnectObject(connected[i]);
        }
    }
    public override void Edit()
    {
        base.Edit();
        EditorController.controller.StartConnecting();
    }
    public override List<Transform> GetConnectedItems()
    {
        return connected;
    }
    public override string GetConnectionType()
    {
        return connectionType;
    }
    public override void Load(string info)
    {
        EditorController controller = EditorController.controller;
        Transform map = controller.map.GetChild(1);
        controller.nonstandard = this;
        // The format with the base prefix is used only while value is non-empty, so Load and
        // SaveToText must agree on it. For example, "abc;2:5" loads "abc" through the base class
        // and then links the children at indices 2 and 5.
        if (value.Length > 0)
        {
            string[] splittedInfo = info.Split(';');
            base.Load(splittedInfo[0]);
            info = splittedInfo[1];
        }
        if (info.Length == 0)
        {
            return;
        }
        int[] connectedInts = info.ToIntArray(':');
        foreach (int position in connectedInts)
        {
            controller.ConnectObject(map.GetChild(position));
        }
    }
    public override string SaveToText()
    {
        Main.RemoveNull(connected);
        // Linked objects at sibling indices 3 and 7 (both active) give "3:7". Inactive objects are
        // skipped, so they are not restored on load.
        string final = string.Join(":", connected.Where(o => o.gameObject.activeSelf).Select(o => o.GetSiblingIndex().ToString()).ToArray());
        if (value.Length > 0)
        {
            final = base.SaveToText() + ";" + final;
        }
        return final;
    }
    #endregion
    protected void CopyValue(EditorConnector connector)
    {
        connector.connectionType = connectionType;
    }
}
