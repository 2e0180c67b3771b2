/*
 * Copies this object's layer onto its direct children at start. Grandchildren keep their own
 * layers.
 */
using UnityEngine;

public class SC_LayerApplicant : MonoBehaviour
{
    void Start()
    {
        LayerChildrenWithParentTag(gameObject);
    }

    void LayerChildrenWithParentTag(GameObject parent)
    {

        foreach (Transform child in parent.transform)
        {
            child.gameObject.layer = parent.layer;
        }
    }
}
