/*
 * Adds an EditorActivator to the given object and hands it to CopyValue.
 */
using UnityEngine;

public class EditorActivator : EditorConnector
{
    public override void AddNonstandard(GameObject gameObject)
    {
        CopyValue(gameObject.AddComponent<EditorActivator>());
    }
}
