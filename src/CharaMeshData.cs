/*
 * Holds one character's mesh data as a Unity asset: the mesh, its textures, material types, extra
 * bone entries, stored bounds center and extents, a matching name and a link to another
 * CharaMeshData.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharaMeshData : ScriptableObject
{
    public GameUnit.CharaMeshType	type;
    public string	meshName;
    public Mesh		mesh;
    public CharaMeshData		shortMeshData;
    public List<Texture>		texs = new List<Texture>();
    public List<GameUnit.MaterialType> matTypes = new List<GameUnit.MaterialType>();
    public List<ExtraBoneData>	extraBoneDatas = new List<ExtraBoneData>();
    public Vector3		boundsCenter;
    public Vector3		boundsExtents;
    public string	matchingName = string.Empty;
};
