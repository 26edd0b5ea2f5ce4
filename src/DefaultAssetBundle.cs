/*
 * Serializes an array of ScriptableObject assets and finds one by its exact runtime type, building
 * the lookup dictionary on the first GetData call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DefaultAssetBundle : ScriptableObject
{
    [SerializeField]
    private ScriptableObject[] assets;

    private Dictionary<Type, ScriptableObject> assetDatas;

    /// <summary>
    /// Keys are exact types, so asking for a base class of a stored asset returns null. Each asset
    /// in the array must have a different type, or the dictionary build throws.
    /// </summary>
    public T GetData<T>() where T : ScriptableObject
    {
        if (assetDatas == null) {
            assetDatas = new Dictionary<Type, ScriptableObject>();
            foreach (var asset in assets) {
                assetDatas.Add(asset.GetType(), asset);
            }
        }

        if (!assetDatas.ContainsKey(typeof(T))) {
            return null;
        }

        return assetDatas[typeof(T)] as T;
    }
}
