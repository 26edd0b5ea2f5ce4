/*
 * Holds one serialized Texture2D in an asset that can be created from the editor menu, read
 * through Texture and replaced through Set.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObject/JacketData", fileName = "Jacket_000", order = 205)]
public class JacketData : ScriptableObject
{
    [SerializeField]
    Texture2D texture;

    public Texture2D Texture
    {
        get
        {
            return this.texture;
        }
    }

    public void Set(Texture2D texture)
    {
        this.texture = texture;
    }
}
