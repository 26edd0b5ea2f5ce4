/*
 * Asset holding the rule screen's content: page-numbered text entries and a list of textures,
 * created from the ScriptableObject/RuleData menu.
 */
using System;
using UnityEngine;

/// <summary>
/// ルール説明画面の設定情報
/// </summary>
[CreateAssetMenu(menuName = "ScriptableObject/RuleData", fileName = "RuleData", order = 301)]
public class RuleData : ScriptableObject {

    /// <summary>
    /// Serializable so each page and multiline description pair can be edited in the inspector.
    /// </summary>
    [Serializable]
    public class RuleTextData
    {
        [SerializeField] private int page;
        [SerializeField, Multiline] private string description;

        public int Page {
            get {
                return page;
            }

            set {
                page = value;
            }
        }

        public string Description {
            get {
                return description;
            }

            set {
                description = value;
            }
        }
    }

    [SerializeField] RuleTextData[] ruleTexts;
    [SerializeField] Texture2D[] textures;

    public RuleTextData[] RuleTexts {
        get {
            return ruleTexts;
        }
    }
    public Texture2D[] Textures {
        get {
            return textures;
        }
    }

    /// <summary>
    /// 解放
    /// </summary>
    public void Release()
    {
        // Sets each element to null but keeps both arrays and their lengths, so later element
        // reads return null; the textures themselves are not destroyed here.
        for (int i = 0; i < Textures.Length; i++)
        {
            Textures[i] = null;
        }

        for (int i = 0; i < RuleTexts.Length; i++)
        {
            RuleTexts[i] = null;
        }
    }
}
