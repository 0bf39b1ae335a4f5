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

	/// <summary>
	/// The crate is one the level can make: the selector's 0 to 9.
	/// </summary>
	public override void SetValue(int id, int value)
	{
		base.SetValue(id, Mathf.Min(value, 9));
	}
}
