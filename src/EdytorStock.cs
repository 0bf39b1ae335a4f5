/*
 * Builds the editor's field catalogue on Awake from the land chosen by Info.landId. The create
 * fields are placed in front of that land's fields, and create.Length is prepended to the
 * per-category counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EditorStock : MonoBehaviour
{
    [Header("State")]
    public Field[] fieldAll;
    //Na zasadzie: tworzenie (l.przedmiotów), l. ścian, l. wrogów, l. dekoracji, l. tła
    public int[] fieldTypeArray;
    [Header("Data")]
    public Field[] create;
    public Land[] land;

    void Awake()
    {
        Land stage = land[Info.landId];
        List<Field> fieldList = stage.field.ToList();
        List<int> typeList = stage.fieldTypeArray.ToList();
        fieldList.InsertRange(0, create);
        // Example: 4 create fields and land counts [10, 8, 5, 3] give [4, 10, 8, 5, 3], the five
        // counts EditorInitializer reads.
        typeList.Insert(0, create.Length);
        fieldAll = fieldList.ToArray();
        fieldTypeArray = typeList.ToArray();
        land = null;
    }
}

[Serializable]
public class Land
{
    public string Name;
    public Field[] field;
    public int[] fieldTypeArray;
}

[Serializable]
public class Field
{
    public string Name;
    public int id;
    public Sprite icon;
    public GameObject prefab;
    public EditorNonstandard nonstandard;
    public List<GameObject> subobject;
    public int category;
    public bool isDynamic;
    /// <summary>
    /// PrepareField puts the object on physics layer layer + 15.
    /// </summary>
    public int layer;
}
