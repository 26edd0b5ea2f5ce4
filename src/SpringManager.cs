/*
 * Calls UpdateSpring on each listed bone every frame, in array order, skipping null entries. Stop
 * disables the component, and Resume re-enables it and resets every bone.
 */
using UnityEngine;

public class SpringManager : MonoBehaviour
{
    // 更新の順番
    // 親のボーンと子ボーンは親が先に計算する順番にしないとずれるので 親→子 の順に
    public SpringBone[] springBones;
    
    /// <summary>
    /// When set, blocks both the per-frame updates and Resume.
    /// </summary>
    [SerializeField] private bool isForceDeactive;

    void Update()
    {
        if(isForceDeactive)
        {
            return;
        }
        for (int i = 0; i < springBones.Length; i++)
        {
            // nullチェック
            if (springBones[i] != null) springBones[i].UpdateSpring();
        }
    }
    
    /// 
    /// 揺れものを停止する
    /// 
    public void Stop()
    {
        this.enabled = false;
    }

    /// 
    /// 揺れものを再生する
    /// 
    public void Resume()
    {
        if (isForceDeactive)
        {
            return;
        }

        this.enabled = true;
        for (int i = 0; i < springBones.Length; i++)
        {
            // nullチェック
            if (springBones[i] != null) springBones[i].Reset();
        }
    }
}
