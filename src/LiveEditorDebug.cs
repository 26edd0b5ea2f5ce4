/*
 * Singleton MonoBehaviour holding no fields; its Start method is empty.
 */
using UnityEngine;

/// <summary>
/// ライブ編集でのデバッグ用の設定を持っておく
/// </summary>
public class LiveEditorDebug : SingletonMonoBehaviour<LiveEditorDebug>
{
    private void Start()
    {

    }
}
