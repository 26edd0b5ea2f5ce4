/*
 * Attaches a hair model to a target head and detaches it again. Init moves the optional hair root
 * under the head and gives its spring bones the head colliders. It then rebinds the skinned mesh
 * to the head, initializes the model data and parents this object under the mesh target. Remove
 * undoes this.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// モデルのパーツ情報
/// </summary>
public class HairModel : MonoBehaviour
{
    [SerializeField]
    private int charaId;
    public int CharaId
    {
        get
        {
            return charaId;
        }
        set
        {
            charaId = value;
        }
    }

    [SerializeField]
    private ModelData modelData;
    public ModelData Data
    {
        get
        {
            return modelData;
        }
        set
        {
            modelData = value;
        }
    }

    [SerializeField]
    private Transform hairRoot;
    public Transform HairRoot
    {
        get
        {
            return hairRoot;
        }
        set
        {
            hairRoot = value;
        }
    }

    /// <summary>
    /// ユーザーの頭、家族の頭にそれぞれ行うセットアップ、行わなくてもいいが行った方良い
    /// </summary>
    /// <param name="headTarget">位置などを合わせる対象、基本はユーザーの頭</param>
    /// <param name="meshTarget">メッシュを親設定する対象、基本はユーザーの頭の親</param>
    /// <param name="cols">当たり判定を入れる対象</param>
    public void Init(Transform headTarget, Transform meshTarget, List<SpringCollider> cols)
    {
        // 当たり判定をセットアップ
        if (HairRoot != null)
        {
            HairRoot.SetParent(headTarget);
            // Resets the local transform so that the hair root sits exactly on the head, whatever
            // its previous pose.
            HairRoot.localPosition = Vector3.zero;
            HairRoot.localRotation = Quaternion.identity;
            HairRoot.localScale = Vector3.one;

            var springBones = HairRoot.gameObject.GetComponentsInChildren<SpringBone>();
            // Keeps colliders whose name contains "head" in any letter case. Every spring bone
            // receives this same array, replacing its earlier colliders. When a hair root exists,
            // cols must be non-null.
            var colliders = cols.Where(c => 0 <= c.name.ToLower().IndexOf("head")).ToArray();

            foreach (var springBone in springBones)
            {
                springBone.colliders = colliders;
            }
        }

        Data.SkinnedMesh.rootBone = headTarget;
        Data.SkinnedMesh.transform.SetParent(meshTarget);
        Data.Init();

        transform.SetParent(meshTarget);
    }

    public void Remove()
    {
        Data.Remove();

        // HairRoot has been reparented to the head, so destroying this object alone would leave it
        // behind; it is skipped if Init ran without a hair root.
        if (HairRoot != null)
        {
            DestroyImmediate(HairRoot.gameObject);
        }
        // Destroy is deferred to the end of the frame, unlike the immediate destruction of the
        // hair root.
        Destroy(gameObject);
    }
}
