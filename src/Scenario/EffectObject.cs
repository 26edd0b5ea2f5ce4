/*
 * Base for scenario effects. StartEffect records the effect settings and the current command
 * progress, then after DeleyTime seconds shows the effect at a free position or beside a followed
 * character. Each frame it also counts down the command life whenever the scenario's command
 * progress changes, and destroys itself at zero. ActionSkipMessage shows the effect at once and
 * ends it, and subclasses supply ShowEffect and EndEffect.
 */
using System;
using CRI.Adx2;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace Scenario
{
	namespace Effect
	{

		public class EffectObject : MonoBehaviour
		{
			float delayTime;
			/// <summary>
			/// Number of command advances the effect survives: with 2 it is destroyed on the second
			/// change of CommandProgress, and with 0 or less on the first.
			/// </summary>
			int commandLife;
			/// <summary>
			/// Last CommandProgress seen, used to detect each advance.
			/// </summary>
			int commandProgress;
			/// <summary>
			/// Makes the delayed show run at most once, and a skip made before the delay cancels
			/// it.
			/// </summary>
			bool isAlreadyShow;
			Vector2 freePosition;

			ScenarioChara[] charas;
			EffectOffsetData offsetData;
			CharaType followCharaType;
			LayoutType layoutType;

			/// <summary>
			/// 生成したオブジェクトの初期化処理
			/// </summary>
			public void StartEffect(EffectData effectData, ScenarioChara[] charas, EffectOffsetData effectOffsetData)
			{
				this.charas = charas;

				commandLife = effectData.LifeCommandNum;
				commandProgress = SingletonMonoBehaviour<ScenarioManager>.Instance.CommandProgress;
				delayTime = effectData.DeleyTime;
				followCharaType = effectData.FollowCharaType;
				freePosition = effectData.Position;

				layoutType = effectData.LayoutType;
				offsetData = effectOffsetData;

				//遅延時間後に描画
				Observable.Timer(TimeSpan.FromSeconds((double)delayTime)).Subscribe(_ =>
				{
					// A skip before the timer fires has already set the flag, so ShowEffect is not
					// called in that case.
					if (isAlreadyShow) return;

					isAlreadyShow = true;

					if (followCharaType == CharaType.Free)
					{
						// Free placement uses the anchored position, while following a character
						// sets the world position.
						GetComponent<RectTransform>().anchoredPosition = effectData.Position;
					}
					else
					{
						FollowChara();
					}

					ShowEffect();

				}).AddTo(gameObject);


				this.UpdateAsObservable()
					.Where(_ => commandProgress != SingletonMonoBehaviour<ScenarioManager>.Instance.CommandProgress)
					.Subscribe(_ =>
					{
						// Only inequality is checked, so several advances within one frame count
						// as a single decrement.
						commandLife--;
						commandProgress = SingletonMonoBehaviour<ScenarioManager>.Instance.CommandProgress;
						if (commandLife <= 0)
						{
							//もう使い用をなくバクサン	
							Destroy(gameObject);
							return;
						}
						// The followed character's position is read again after each advance.
						if (followCharaType != CharaType.Free)
						{
							FollowChara();
						}
					});
			}

			public void ActionSkipMessage()
			{
				// Set first so a pending delayed show does nothing afterwards.
				isAlreadyShow = true;

				if (followCharaType == CharaType.Free)
				{
					GetComponent<RectTransform>().anchoredPosition = freePosition;
				}
				else
				{
					FollowChara();
				}

				EndEffect();
			}

			/// <summary>
			/// キャラクターに追従
			/// </summary>
			private void FollowChara()
			{
				// Uses the first character whose CurCharaType matches followCharaType and skips
				// Free characters; with no match, the position stays unchanged.
				for (int i = 0; i < charas.Length; i++)
				{
					if (charas[i].CurCharaType == CharaType.Free) continue;
					if (followCharaType == charas[i].CurCharaType)
					{
						Vector3 pos = transform.position;

						// The offset is looked up by character type and layout type, and z keeps
						// its current value.
						pos.x = charas[i].transform.position.x + offsetData[(int)followCharaType, (int)layoutType].x;
						pos.y = charas[i].transform.position.y + offsetData[(int)followCharaType, (int)layoutType].y;
						transform.position = pos;

						break;
					}
				}
			}

			/// <summary>
			/// エフェクト表示
			/// 子クラスでオーバーライドして各エフェクト毎の処理を記述する。
			/// </summary>
			protected virtual void ShowEffect()
			{
			}

			/// <summary>
			/// エフェクト終了
			/// 子クラスでオーバーライドして各エフェクト毎の処理を記述する。
			/// </summary>
			protected virtual void EndEffect()
			{
			}
		}
	}
}
