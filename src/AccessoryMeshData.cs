/*
 * Builds renderer objects for an avatar's accessories from serialized parallel arrays of types,
 * meshes, materials and textures, attaching each supported entry under its matching root
 * transform. Show, Hide and Release act only on the objects collected in objs by Init.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アバター用のアクセサリメッシュデータ
/// </summary>
public class AccessoryMeshData : ScriptableObject {

	[SerializeField]
	private GameUnit.AccessoryType[]	types;
	[SerializeField]
	private string			meshName;
	[SerializeField]
	private Mesh[]			meshs;
	[SerializeField]
	private Texture[]		textures;
	[SerializeField]
	private Material[]		materials;
	[SerializeField]
	private int				hairId;


	public GameUnit.AccessoryType[] Types 	{ set { types = value; }	get { return types;} }
	public string MeshName { set { meshName = value; }		get { return meshName; } }
	public Mesh[] Meshs { set { meshs = value; }	get { return meshs; } }
	public Texture[] Textures { set { textures = value; } get { return textures; } }
	public Material[] Materials { set { materials = value; } get { return materials; } }
	public int HairId { get { return hairId; } }

	private List<GameObject> objs = new List<GameObject>();

	/// <summary>
	/// Index i pairs types[i], materials[i] and textures[i] with meshs[i], so those arrays need at
	/// least meshs.Length entries; acceRoots is indexed by the accessory type's integer value.
	/// </summary>
	public void Init(List<Transform> acceRoots, float scale = 1.0f) {
		objs.Clear();
		for(int i=0; i<meshs.Length; i++){
			Transform parent = null;
			// Any type not listed here leaves parent null, and that entry is skipped.
			switch(types[i]) {
			case GameUnit.AccessoryType.HatCap :
			case GameUnit.AccessoryType.PierceC:
			case GameUnit.AccessoryType.PierceL:
			case GameUnit.AccessoryType.PierceR:
			case GameUnit.AccessoryType.EyeWear:
			case GameUnit.AccessoryType.SportsVisor:
			case GameUnit.AccessoryType.Ornament:
				parent = (Transform)acceRoots[(int)types[i]];
				break;
			}
			if(parent!=null) {
				GameObject obj = new GameObject(meshs[i].name);
				MeshRenderer renderer = obj.AddComponent<MeshRenderer>();
				renderer.material = materials[i];
				renderer.material.shader= Shader.Find(renderer.material.shader.name);
				renderer.material.mainTexture = textures[i];
				MeshFilter filter = obj.AddComponent<MeshFilter>();
				filter.mesh = meshs[i];
				obj.transform.SetParent(parent);
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localRotation = Quaternion.identity;
				// For example, a scale of 0.5 gives a local scale of (0.5, 0.5, 0.5).
				obj.transform.localScale = Vector3.one * scale;
				objs.Add(obj);
			}
		}
	}
	public void Show()	{
		foreach(GameObject obj in objs) obj.SetActive(true);
	}

	public void Hide() {
		foreach(GameObject obj in objs) obj.SetActive(false);
	}

	/// <summary>
	/// After this, Show and Hide do nothing until Init runs again.
	/// </summary>
	public void Release() {
		foreach(GameObject obj in objs) GameObject.Destroy(obj);
		objs.Clear();
	}
}
