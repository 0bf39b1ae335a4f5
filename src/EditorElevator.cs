/*
 * Elevator nonstandard: placement is allowed only where the ray hits a collider whose name is in
 * requiredFieldType. Saving appends the left:right:down:up path from
 * EditorController.SaveElevatorPath, measured from the box collider's centre.
 */
using UnityEngine;

public class EditorElevator : EditorNonstandard
{
    [Header("Elevator")]
    public string[] requiredFieldType;

    public override void AddNonstandard(GameObject gameObject)
    {
        // Placed copies get the same requiredFieldType array and a clone of the values.
        EditorElevator elevatorEditorComponent = gameObject.AddComponent<EditorElevator>();
        elevatorEditorComponent.requiredFieldType = requiredFieldType;
        CopyValue(elevatorEditorComponent);
    }

    public override bool Create(Vector2 position)
    {
        Collider collider = EditorController.controller.GetObjectAtPoint(position, 131072);

        if (collider)
            foreach (var field in requiredFieldType)
                if (collider.name == field)
                        return true;

        EditorUI.Communique("Elevator requires mounting");
        return false;
    }

    public override void Load(string info)
    {
        base.Load(info);        
    }

    public override string SaveToText()
    {
        return base.SaveToText() + ":" + EditorController.controller.SaveElevatorPath(GetComponent<BoxCollider>().bounds.center, requiredFieldType);
    }
}
