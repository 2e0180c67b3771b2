/*
 * Copies this object's tag onto its direct children at start. Deeper descendants are left
 * unchanged.
 */
using UnityEngine;

public class SC_TagApplicant : MonoBehaviour
{
    void Start()
    {
        TagChildrenWithParentTag(gameObject);
    }

    void TagChildrenWithParentTag(GameObject parent)
    {
        foreach (Transform child in parent.transform)
        {
            child.gameObject.tag = parent.tag;
        }
    }
}
