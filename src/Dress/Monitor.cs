/*
 * Init switches the stage monitor to its normal shader and shows the serialized texture, doing
 * nothing when no LiveStageMain instance exists.
 */
using UnityEngine;
using Stage;

namespace Dress {
    public class Monitor : MonoBehaviour {

		[SerializeField] private Texture monitorTexture;

		public void Init() {
			if (SingletonMonoBehaviour<LiveStageMain>.Instance != null) {
				SingletonMonoBehaviour<LiveStageMain>.Instance.StageModel.Monitor.SetNormalShader();
				SingletonMonoBehaviour<LiveStageMain>.Instance.StageModel.Monitor.SetTexture(monitorTexture);
			}
        }
    }
}
