using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One mesh part of a character (face, hair, top, bottom, shoes): its skinned mesh, the mesh asset
/// set on it and the state of its materials.
/// </summary>
[Serializable]
public class ModelData
{
	[SerializeField] SkinnedMeshRenderer skinnedMesh;

	Material[] defaultMaterials;
	Texture skinTex;
	float outlineLength;
	List<ExtraBoneData> extraBones = new List<ExtraBoneData>();
	List<SpringBone> springBones = new List<SpringBone>();

	/// <summary>
	/// Name of the mesh asset now set, or null.
	/// </summary>
	public string Name { get; private set; }
	public SkinnedMeshRenderer SkinnedMesh { get { return skinnedMesh; } }
	public bool IsHighQuality { get; set; }
	/// <summary>
	/// The material type the part is drawn with; None = its own materials.
	/// </summary>
	public GameUnit.MaterialType MaterialType { get; private set; }

	/// <summary>
	/// Keeps the part's own materials (for ResetMaterial) and the skin texture.
	/// </summary>
	public void Init(Texture skinTex = null)
	{
		this.skinTex = skinTex;
		defaultMaterials = skinnedMesh.sharedMaterials;
	}

	/// <summary>
	/// Sets the mesh, bounds and textures of the asset.
	/// </summary>
	public void SetData(CharaMeshData meshData)
	{
		Name = meshData.meshName;
		skinnedMesh.sharedMesh = meshData.mesh;
		skinnedMesh.localBounds = new Bounds(meshData.boundsCenter, meshData.boundsExtents * 2f);
		Material[] materials = skinnedMesh.materials;
		for (int i = 0; i < materials.Length && i < meshData.texs.Count; i++)
		{
			materials[i].mainTexture = meshData.texs[i];
		}
	}

	/// <summary>
	/// Takes the cloth bones of the asset; the springs of the part's bones collide with colliders.
	/// </summary>
	public void SetExtraBone(List<ExtraBoneData> extraBoneDatas, Transform root, List<SpringCollider> colliders)
	{
		extraBones = new List<ExtraBoneData>(extraBoneDatas);
		springBones = new List<SpringBone>(skinnedMesh.GetComponentsInChildren<SpringBone>());
		foreach (SpringBone bone in springBones)
		{
			bone.colliders = colliders.ToArray();
		}
	}

	/// <summary>
	/// Takes the mesh off the part.
	/// </summary>
	public void Remove()
	{
		Name = null;
		skinnedMesh.sharedMesh = null;
		extraBones.Clear();
		springBones.Clear();
	}

	public void ChangeMaterial(GameUnit.MaterialType type, bool isShadowAvailable)
	{
		MaterialType = type;
	}

	/// <summary>
	/// Back to the part's own materials.
	/// </summary>
	public void ResetMaterial()
	{
		MaterialType = GameUnit.MaterialType.None;
		if (defaultMaterials != null)
		{
			skinnedMesh.sharedMaterials = defaultMaterials;
		}
	}

	public void SetSpringEnabled(bool isEnabled)
	{
		foreach (SpringBone bone in springBones)
		{
			bone.enabled = isEnabled;
		}
	}

	public void SetOutlineLength(float width)
	{
		outlineLength = width;
	}

	public void SetShadowAvailable(bool isAvailable)
	{
	}
}
