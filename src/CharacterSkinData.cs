/*
 * Asset holding the selectable skin prefabs plus a default one, read by index through simple
 * accessors.
 */
using UnityEngine;

[CreateAssetMenu]
public class CharacterSkinData : ScriptableObject
{
    public GameObject[] Skin;
    public GameObject DefaultSkin;

    public int Length()
    {
        return Skin.Length;
    }

    public GameObject GetCSkin(int index)
    {
        return Skin[index];
    }

    public GameObject GetDefaultSkin()
    {
        return DefaultSkin;
    }
}
