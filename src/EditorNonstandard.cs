/*
 * Base editor component for fields with extra integer settings. AddNonstandard attaches a copy to
 * each placed object, and Edit opens a form over value and valueName. Values are saved as
 * ':'-joined text and read back by Load. Subclasses override Create to veto placement.
 */
using System.Collections.Generic;
using UnityEngine;

public class EditorNonstandard : MonoBehaviour,ILoad
{
    [Header("Nonstandard")]
    public int[] value;
    public string[] valueName;

	public virtual void AddNonstandard(GameObject gameObject)
	{
        EditorNonstandard nonstand = gameObject.AddComponent<EditorNonstandard>();
        CopyValue(nonstand);
	}

    public virtual bool Create(Vector2 position)
    {
        return true;
    }

	public virtual void Delete() { }

	public virtual void Edit()
	{
		EditorUI.ui.FormBegin();
        EditorUI.ui.VariableFieldBegin(valueName, value);
	}

	public virtual System.Collections.Generic.List<Transform> GetConnectedItems()
	{
		return null;
	}

	public virtual string GetConnectionType()
	{
		return string.Empty;
	}

	/// <summary>
	/// value is resized to valueName's length: parsed [4, 7] with three names becomes [4, 7, 0],
	/// and extra entries are dropped.
	/// </summary>
	public virtual void Load(string info)
	{
		value = info.ToIntArray(':');
		if (valueName.Length > 0)
			System.Array.Resize(ref value, valueName.Length);
	}

	public virtual string SaveToText()
	{
		return Main.Join(value, ":");
	}

	public virtual void SetValue(int id, int value)
	{
		this.value[id] = value;
	}

	protected void CopyValue(EditorNonstandard nonstandard)
    {
        // value is cloned so each placed copy edits its own array; valueName is shared.
        nonstandard.value = value.Clone() as int[];
        nonstandard.valueName = valueName;
    }
}
