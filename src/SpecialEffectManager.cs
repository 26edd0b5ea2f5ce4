/*
 * Plays timed special effects on the live's event model: background images, facial motions, 2D and
 * 3D effect prefabs, voices and sound effects. Each Play coroutine first waits through
 * WaitForTime, which follows the live song clock once it is running and uses plain seconds before
 * that. Effect clones get their own copy of a material from Resources and are recorded in
 * cloneObjs. Release hides the background and destroys the recorded clones, while Init only
 * empties the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpecialEffectManager : SingletonMonoBehaviour<SpecialEffectManager>
{
    /// <summary>
    /// Resources path for effect materials; the placeholder is filled with the name of the effect's
    /// matType enum value.
    /// </summary>
    readonly string materialNameFormat = "SpecialEffect/{0}";

    [SerializeField]
    SpecialEffectBg bg;

    /// <summary>
    /// Every clone made by PlayEffect2D or PlayEffect3D is added here so Release can destroy it.
    /// </summary>
    List<SpecialEffect> cloneObjs = new List<SpecialEffect>();

    /// <summary>
    /// 背景アクション中フラグ
    /// </summary>
    public bool IsBgAction
    {
        get
        {
            // The background counts as active exactly while its GameObject is active, which
            // SetBgTexture turns on and ReleaseBg turns off.
            return bg.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        // Only forgets the references; existing clones stay in the scene and Release will no
        // longer destroy them.
        cloneObjs.Clear();
    }

    /// <summary>
    /// 背景画像設定
    /// </summary>
    /// <param name="tex"></param>
    public void SetBgTexture(Texture tex)
    {
        bg.SetTexture(tex);
        // The texture is set before the object is activated.
        bg.gameObject.SetActive(true);
    }

    /// <summary>
    /// 背景画像解放
    /// </summary>
    public void ReleaseBg()
    {
        bg.gameObject.SetActive(false);
    }

    /// <summary>
    /// 口パク＆瞬き開始
    /// </summary>
    /// <param name="motion"></param>
    /// <returns></returns>
    public IEnumerator PlayFacial(SpecialEffect.FaceMotionData motion)
    {
        yield return StartCoroutine(WaitForTime(motion.time));

        LiveUnit.EventModel.MyMotionController.PlayFacialMotion(motion.type, false);
    }

    public IEnumerator PlayFacial(SpecialEffect.NewFacialData facialData)
    {
        yield return StartCoroutine(WaitForTime(facialData.time));

        LiveUnit.EventModel.MyMotionController.PlayFacialMotion(facialData.facialType);

        // Sets whether the model's eyes follow a target, after the facial motion is started.
        LiveUnit.EventModel.SetEyeTarget(facialData.isFollowEye);
    }

    /// <summary>
    /// 2Dエフェクト再生コルーチン
    /// </summary>
    /// <param name="effect"></param>
    /// <returns></returns>
    public IEnumerator PlayEffect2D(SpecialEffect.Effect2D effect)
    {
        yield return StartCoroutine(WaitForTime(effect.delayTime));

        // エフェクト生成
        SpecialEffect clone = Instantiate(effect.effect);
        // Each effect gets its own material instance, so SetMaterial changes do not touch the
        // loaded asset or other clones.
        Material material = Instantiate(Resources.Load<Material>(string.Format(materialNameFormat, effect.matType.ToString())));

        clone.transform.SetParent(transform);
        clone.transform.localPosition = effect.pos;
        clone.SetMaterial(material, effect.tex);
        clone.PlayEffect(effect.delayTime);
        cloneObjs.Add(clone);

        // With a playTime of zero or less the effect is not stopped here and stays until Release.
        if (0 < effect.playTime)
        {
            yield return StartCoroutine(WaitForTime(effect.playTime));

            // 削除
            if (clone != null)
            {
                clone.Stop();
            }
        }
    }

    /// <summary>
    /// ３Dエフェクト再生コルーチン
    /// </summary>
    /// <param name="effect"></param>
    /// <returns></returns>
    public IEnumerator PlayEffect3D(SpecialEffect.Effect3D effect)
    {
        yield return StartCoroutine(WaitForTime(effect.delayTime));

        // エフェクト生成
        SpecialEffect clone = Instantiate(effect.effect);
        // effect.pos is an offset; how it is applied depends on targetType and isConstraint below.
        Vector3 effectPos = effect.pos;
        Transform target = null;

        // モデルの各種パーツをターゲットに
        switch (effect.targetType)
        {
            case SpecialEffect.ModelTargetType.None:
                // With no target, the offset is made relative to the model's world position and
                // target stays null.
                effectPos += LiveUnit.EventModel.transform.position;
                break;
            case SpecialEffect.ModelTargetType.Main:
                target = LiveUnit.EventModel.MainTarget;
                break;
            case SpecialEffect.ModelTargetType.Lip:
                target = LiveUnit.EventModel.LipTarget;
                break;
            case SpecialEffect.ModelTargetType.RightHand:
                target = LiveUnit.EventModel.RightFingerTarget;
                break;
            case SpecialEffect.ModelTargetType.LeftHand:
                target = LiveUnit.EventModel.LeftFingerTarget;
                break;
            case SpecialEffect.ModelTargetType.Camera:
                target = LiveCameraManager.CameraTarget;
                break;
            case SpecialEffect.ModelTargetType.Hip:
                target = LiveUnit.EventModel.HipTarget;
                // An enum value not listed here leaves target null without adding the model
                // position.
                break;
        }

        // モデルにコンストレイント
        if (effect.isConstraint)
        {
            // Constrained effects are parented to the target, so pos and rot are local and the
            // effect follows the part as it moves.
            clone.transform.SetParent(target);
            clone.transform.localPosition = effectPos;
            clone.transform.localEulerAngles = effect.rot;
        }
        // ローカル更新
        else
        {
            // Unconstrained effects are placed once in world space at the target's current
            // position plus the offset, then no longer follow it.
            Vector3 targetPos = target == null ? Vector3.zero : target.position;
            clone.transform.position = targetPos + effectPos;
            clone.transform.eulerAngles = effect.rot;
        }

        // マテリアル適応＆再生
        Material material = Instantiate(Resources.Load<Material>(string.Format(materialNameFormat, effect.matType.ToString())));
        clone.SetMaterial(material, effect.tex);
        clone.PlayEffect(effect.delayTime);
        cloneObjs.Add(clone);

        // The 3D stop threshold is 0.01 seconds, not zero as in PlayEffect2D, so a playTime of
        // 0.01 or less is never stopped here.
        if (0.01f < effect.playTime)
        {
            yield return StartCoroutine(WaitForTime(effect.playTime));

            // 削除
            if (clone != null)
            {
                clone.Stop();
            }
        }
    }

    /// <summary>
    /// ボイスを再生するコルーチン
    /// </summary>
    /// <param name="delayTime"></param>
    /// <param name="voiceName"></param>
    public IEnumerator PlayVoice(float delayTime, string voiceName)
    {
        // 待機
        yield return StartCoroutine(WaitForTime(delayTime));

        // ボイス再生
        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayCpk(CRI.Adx2.SoundCategory.VOICE, voiceName, false);
    }

    /// <summary>
    /// ボイスを再生するコルーチン
    /// </summary>
    /// <param name="delayTime"></param>
    /// <param name="sheetName"></param>
    /// <param name="voiceName"></param>
    public IEnumerator PlayVoice(float delayTime, string sheetName, string voiceName)
    {
        // 待機
        yield return StartCoroutine(WaitForTime(delayTime));

        // ボイス再生
        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayCpk(CRI.Adx2.SoundCategory.VOICE, sheetName, voiceName, false);
    }

    /// <summary>
    /// SEを再生するコルーチン
    /// </summary>
    /// <param name="delayTime"></param>
    /// <param name="seName"></param>
    public IEnumerator PlaySe(float delayTime, string seName)
    {
        // 待機
        yield return StartCoroutine(WaitForTime(delayTime));

        // SE再生
        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayCpk(CRI.Adx2.SoundCategory.SE, seName);
    }

    /// <summary>
    /// SEを再生するコルーチン
    /// </summary>
    /// <param name="delayTime"></param>
    /// <param name="sheetName"></param>
    /// <param name="seName"></param>
    public IEnumerator PlaySe(float delayTime, string sheetName, string seName)
    {
        // 待機
        yield return StartCoroutine(WaitForTime(delayTime));

        // SE再生
        SingletonMonoBehaviour<CriSoundManager>.Instance.PlayCpk(CRI.Adx2.SoundCategory.SE, sheetName, seName);
    }

    /// <summary>
    /// While the song clock is running, the wait is measured on it: with CurLiveTime 12.0 and
    /// delayTime 1.5, it yields each frame until CurLiveTime reaches 13.5.
    /// </summary>
    private IEnumerator WaitForTime(float delayTime)
    {
        if (SingletonMonoBehaviour<LiveSound>.Instance != null && 0 < SingletonMonoBehaviour<LiveSound>.Instance.CurLiveTime)
        {
            float playTime = SingletonMonoBehaviour<LiveSound>.Instance.CurLiveTime + delayTime;

            while (SingletonMonoBehaviour<LiveSound>.Instance.CurLiveTime < playTime)
            {
                yield return null;
            }
        }
        else
        {
            // Before the live clock starts, or without a LiveSound instance, waits in scaled game
            // time instead.
            yield return new WaitForSeconds(delayTime);
        }
    }

    /// <summary>
    /// リリース
    /// </summary>
    public void Release()
    {
        // 背景リリース
        ReleaseBg();

        // 生成したモデル削除
        foreach (SpecialEffect obj in cloneObjs)
        {
            // Entries already destroyed elsewhere are skipped.
            if (obj != null)
            {
                Destroy(obj.gameObject);
            }
        }
        // Clearing after the loop keeps destroyed clones from being handled again by a later
        // Release.
        cloneObjs.Clear();
    }
}
