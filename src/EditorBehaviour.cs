/*
 * Base component whose DisableInEditor removes the component itself at once.
 */
using UnityEngine;

public class EditorBehaviour : MonoBehaviour
{
    public virtual void DisableInEditor()
    {
        DestroyImmediate(this);
    }
}
