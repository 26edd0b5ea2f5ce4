/*
 * Plays one sound effect when the attached Button is clicked, then plays no sound for further
 * clicks for waitTime seconds. At each click the serialized SoundType is converted by name to the
 * CRI SoundSe enum.
 */
using CRI.Adx2;
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;

/// <summary>
/// ボタンクリックの際にサウンドを鳴らす
/// 現在、1つの音しかならせない
/// </summary>
[RequireComponent(typeof(Button))]
public class ButtonClickSoundHelper : MonoBehaviour
{
    [SerializeField]
    private float waitTime = 0.5f;
    [SerializeField]
    private SoundType sound;

    private void Start()
    {
        var button = GetComponent<Button>();
        // Take(1) accepts one click, and Delay holds completion for waitTime (0.5 s gives 500 ms).
        // Repeat then subscribes again, so clicks during the delay play nothing. AddTo ends the
        // chain when the GameObject is destroyed.
        button.OnClickAsObservable().Take(1).Do(_ => 
        {
            try
            {
                // Parsing by name needs a SoundSe member spelled exactly like each SoundType
                // member. A missing one throws, and the catch turns that into a warning with no
                // sound.
                var se = (SoundSe) Enum.Parse (typeof(SoundSe), this.sound.ToString ());    // CRI用のenumに変換する
                SingletonMonoBehaviour<CriSoundManager>.Instance.PlayLocal (se, false);
            }
            catch
            {
                Debug.LogWarning (string.Format ("SoundSe not found: {0}", sound.ToString ()));
            }
        }).Delay(TimeSpan.FromMilliseconds((int)(waitTime * 1000))).Repeat().Subscribe(_ => { }).AddTo(gameObject);
    }

    enum SoundType
    {
        se_decision_01, // 決定
        se_back_01,     // 戻る
        se_option_01,   // オプション
    }
}
