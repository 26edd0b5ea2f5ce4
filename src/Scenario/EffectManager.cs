/*
 * Spawns scenario effects. CreateEffect chooses one of three prefabs by effect type, attaches it
 * under rootObj and starts it with the characters and the offset table. With isMessage set, it
 * then tracks the scenario state each frame until the state moves from Message to Next. If the
 * next button was clicked in the meantime, it tells the effect to skip to its end.
 */
using CRI.Adx2;
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Scenario
{
	namespace Effect
	{
		public class EffectManager : MonoBehaviour
		{
			[SerializeField] GameObject rootObj;
			[SerializeField] ScenarioChara[] charas;
			[SerializeField] EffectObject[] effects;
			[SerializeField] EffectOffsetData effectOffsetData;
			[SerializeField] Button nextButton;

			/// <summary>
			/// エフェクト生成
			/// </summary>
			public void CreateEffect(EffectData effectData, bool isMessage = true)
			{
				var efObj = default(EffectObject);
				switch (effectData.EffectType)
				{
					case EffectType.Destroy:
						// The effects array must hold the Destroy, Once and Loop prefabs at
						// indices 0, 1 and 2; any other type leaves efObj null and nothing is
						// created.
						efObj = Instantiate(effects[0]);
						break;
					case EffectType.Once:
						efObj = Instantiate(effects[1]);
						break;
					case EffectType.Loop:
						efObj = Instantiate(effects[2]);
						break;
				}
				if (efObj == null)
				{
					return;
				}

				efObj.transform.SetParent(rootObj.transform);
				// Parked far to the side at x 10000 until the effect's delayed show positions it.
				efObj.transform.position = new Vector3(10000f, 0, 0);
				efObj.transform.localScale = new Vector3(1, 1, 1);

				efObj.StartEffect(effectData, charas, effectOffsetData);

				if (isMessage)
				{
					var isClick = false;
					// Seeds the previous state so the first frame compares against the state at
					// creation.
					var state = SingletonMonoBehaviour<ScenarioManager>.Instance.CurrentState;
					nextButton.OnClickAsObservable()
					.Subscribe(_ =>
					{
						isClick = true;
					});

					// Each frame stores the current state. The stream completes on the first frame
					// where the stored state is Message and the current one is Next, which runs
					// the completion handler. Because it is tied to efObj, destroying the effect
					// first ends the stream without completion.
					this.UpdateAsObservable()
						.TakeWhile(_ => !(state == ScenarioManager.State.Message && SingletonMonoBehaviour<ScenarioManager>.Instance.CurrentState == ScenarioManager.State.Next))
						.Subscribe(_ =>
						{
							state = SingletonMonoBehaviour<ScenarioManager>.Instance.CurrentState;
						}
						, () =>
						{
							// Without a click, the effect keeps running until its command life
							// runs out.
							if(!isClick)
							{
								return;
							}

							efObj.ActionSkipMessage();
						})
						.AddTo(efObj.gameObject);
				}
			}
		}
	}
}
