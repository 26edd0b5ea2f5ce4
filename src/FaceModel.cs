/*
 * Holds serialized references and tuning values for a swappable face model, and attaches it to or
 * removes it from a target head. Init snaps HeadRoot onto the head and moves each listed child
 * under it. It then rebinds the skinned mesh so that its root bone and its head bone slot point at
 * the head, and initializes the model data. EyeController reads Childs, EyeRangeX/Y and
 * EyeMoveRate from this object. Remove tears down the data and destroys the reparented children
 * before the object itself.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// モデルのパーツ情報
/// </summary>
public class FaceModel : MonoBehaviour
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
    private float tallRate;
    public float TallRate
    {
        get
        {
            return tallRate;
        }
        set
        {
            tallRate = value;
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
    private Transform headRoot;
    public Transform HeadRoot
    {
        get
        {
            return headRoot;
        }
        set
        {
            headRoot = value;
        }
    }

    [SerializeField]
    private Transform lipTarget;
    public Transform LipTarget
    {
        get
        {
            return lipTarget;
        }
        set
        {
            lipTarget = value;
        }
    }

    [SerializeField]
    private Texture skinTex;
    public Texture SkinTex
    {
        get
        {
            return skinTex;
        }
        set
        {
            skinTex = value;
        }
    }

    [SerializeField]
    private List<Transform> acceRoots;
    public List<Transform> AcceRoots
    {
        get
        {
            return acceRoots;
        }
        set
        {
            acceRoots = value;
        }
    }

    /// <summary>
    /// These parts are moved under the head in Init. EyeController searches this list by name for
    /// the irises and eyes, so it must contain both irises.
    /// </summary>
    [SerializeField]
    private List<Transform> childs;
    public List<Transform> Childs
    {
        get
        {
            return childs;
        }
        set
        {
            childs = value;
        }
    }

    /// <summary>
    /// Gives the position in the skinned mesh's bone array whose entry Init replaces with the head
    /// target, so it must lie within that array.
    /// </summary>
    [SerializeField]
    private int headBoneIndex;
    public int HeadBoneIndex
    {
        get
        {
            return headBoneIndex;
        }
        set
        {
            headBoneIndex = value;
        }
    }

    /// <summary>
    /// Holds the yaw limits (min, max) that EyeController clamps its y offset to.
    /// </summary>
    [SerializeField]
    private Vector2 eyeRangeX;
    public Vector2 EyeRangeX
    {
        get
        {
            return eyeRangeX;
        }
        set
        {
            eyeRangeX = value;
        }
    }

    /// <summary>
    /// Holds the pitch limits (min, max) that EyeController clamps its x offset to.
    /// </summary>
    [SerializeField]
    private Vector2 eyeRangeY;
    public Vector2 EyeRangeY
    {
        get
        {
            return eyeRangeY;
        }
        set
        {
            eyeRangeY = value;
        }
    }

    [SerializeField]
    private float eyeMoveRate = 0.5f;
    public float EyeMoveRate
    {
        get
        {
            return eyeMoveRate;
        }
        set
        {
            eyeMoveRate = value;
        }
    }

    [SerializeField]
    private float headScaleRate = 1f;
    public float HeadScaleRate
    {
        get
        {
            return headScaleRate;
        }
        set
        {
            headScaleRate = value;
        }
    }

    /// <summary>
    /// ユーザーの頭、家族の頭に行うセットアップ
    /// </summary>
    /// <param name="headTarget">位置などを合わせる対象、基本はユーザーの頭</param>
    /// <param name="meshTarget">メッシュを親設定する対象、基本はユーザーの頭の親</param>
    public void Init(Transform headTarget, Transform meshTarget)
    {
        HeadRoot.position = headTarget.position;
        HeadRoot.rotation = headTarget.rotation;

        // SetParent keeps each child's current world pose, and from here on the child follows the
        // head.
        foreach (Transform child in Childs)
        {
            child.SetParent(headTarget);
        }

        Data.SkinnedMesh.rootBone = headTarget;
        Data.SkinnedMesh.transform.SetParent(meshTarget);

        // The bones array is read, edited and assigned back as a whole, and the replaced entry
        // takes effect only on that write-back. This makes vertices weighted to the head bone
        // follow headTarget.
        Transform[] bones = Data.SkinnedMesh.bones;
        bones[HeadBoneIndex] = headTarget;
        Data.SkinnedMesh.bones = bones;

        Data.Init();
    }

    public void Remove()
    {
        Data.Remove();
        Data = null;

        // The children now sit under the head rather than this object, so they are destroyed one
        // by one. DestroyImmediate removes them at once rather than at the end of the frame.
        foreach (Transform child in Childs)
        {
            DestroyImmediate(child.gameObject);
        }

        DestroyImmediate(gameObject);
    }
}
