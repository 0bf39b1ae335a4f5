using UnityEngine;

public class EditorEmpty : EditorNonstandard
{
    public override void AddNonstandard(GameObject gameObject)
    {
        CopyValue(gameObject.AddComponent<EditorEmpty>());
    }

	/// <summary>
	/// Opens the normal value form, then the crate selector.
	/// </summary>
	public override void Edit()
	{
		base.Edit();
		EditorUI.ui.CratesSelectorBegin();
	}
}
