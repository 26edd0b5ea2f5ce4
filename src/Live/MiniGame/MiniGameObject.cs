/*
 * Tracks a drawing mini-game: Init stores the ordered targets and scales for aspect, Play sets
 * mesh, character textures and the finish callback, and each Touch tests the finger against the
 * next target only. Hits advance applyCount and set the player texture's scroll, while a per-frame
 * subscription eases a gauge toward Progress. Touch fires the finish callback once the last target
 * is hit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;

namespace Live.MiniGame
{
    public class MiniGameObject : MonoBehaviour
    {

        [SerializeField]
        private Transform objRoot;
        [SerializeField]
        private Renderer unitRenderer;
        [SerializeField]
        private Renderer playerRenderer;
        [SerializeField]
        private Texture[] unitTexs;
        [SerializeField]
        private Texture[] playerTexs;
        [SerializeField]
        private Vector2 applyRange;
        [SerializeField]
        private ParticleSystem particle;

        private List<MiniGameData.TargetInfo> targetInfos;

        private UnityEngine.Camera touchCamera;

        public Vector2 StartPoint
        {
            get
            {
                return targetInfos[0].targetPos * ScreenManager.AspectDiffRate;
            }
        }

        public float Progress
        {
            get
            {
                // Progress stays 0 until a second target is hit; after that it is the progress of
                // the latest hit target.
                if (applyCount <= 1) return 0;
                return targetInfos[applyCount - 1].progress;
            }
        }

        private int applyCount = 0;

        private bool isTurnRight;
        private float playerGaugeProgress;
        [SerializeField]
        private float playerGaugeSpeed;

        private void Awake()
        {

            // Copies both materials so the texture and offset changes below affect only these
            // renderers, not the shared asset.
            unitRenderer.sharedMaterial = Instantiate(unitRenderer.sharedMaterial);
            playerRenderer.sharedMaterial = Instantiate(playerRenderer.sharedMaterial);
            touchCamera = SingletonMonoBehaviour<UICamera>.Instance.GetComponent<UnityEngine.Camera>();
        }
        public void Init(List<MiniGameData.TargetInfo> targetInfos)
        {
            this.targetInfos = targetInfos;
            objRoot.localScale = Vector3.one * ScreenManager.AspectDiffRate;
            // applyRange is scaled in place, so each Init call multiplies it by AspectDiffRate
            // again.
            applyRange *= ScreenManager.AspectDiffRate;
        }

        public void Play(Mesh mesh, System.Action finishEvent)
        {
            unitRenderer.gameObject.GetComponent<MeshFilter>().mesh = mesh;
            playerRenderer.gameObject.GetComponent<MeshFilter>().mesh = mesh;
            // Texture arrays are indexed by OshimenType minus one, so that type's values must
            // start at 1.
            unitRenderer.sharedMaterial.SetTexture("_MainTex", unitTexs[LiveData.OshimenType.GetHashCode() - 1]);
            playerRenderer.sharedMaterial.SetTexture("_MainTex", playerTexs[LiveData.OshimenType.GetHashCode() - 1]);
            FinishEvent = finishEvent;

       
            applyCount = 0;


            // Each frame once a target is hit, the gauge steps toward Progress by playerGaugeSpeed
            // × deltaTime without passing it; e.g. speed 0.5 at 0.02 s per frame moves 0.01. The
            // subscription is tied to this GameObject's lifetime.
            this.UpdateAsObservable()
                .Where(_ => 0 < applyCount && playerGaugeProgress != Progress)
                .Subscribe(_ =>
                {
                    playerGaugeProgress = Mathf.Min(Progress, playerGaugeProgress + playerGaugeSpeed * Time.deltaTime);
                    SetPlayerProgress(playerGaugeProgress);
                })
                .AddTo(gameObject);
        }
        public void SetUnitProgress(float progress)
        {
            // Progress 0 to 1 maps to a vertical texture offset of 0 to 0.5.
            unitRenderer.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(0, progress * 0.5f));
        }

        private void SetPlayerProgress(float progress)
        {
            playerRenderer.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(0, progress * 0.5f));
        }

   
        public void Delete()
        {
            unitRenderer.gameObject.SetActive(false);
            playerRenderer.gameObject.SetActive(false);
        }

        public IEnumerator Remove(float actionTime)
        {
            float time = 0;
            Color col = Color.white;
            while (time < actionTime)
            {
                col.a = 1 - (time / actionTime);
                unitRenderer.sharedMaterial.SetColor("_MainCol", col);
                yield return null;

                // Checked after the yield because the object may be destroyed while the coroutine
                // waits.
                if (gameObject == null) yield break;
                time += Time.deltaTime;
            }
            Destroy(gameObject);
        }

        private event System.Action FinishEvent = () => { };

        public void Touch(Vector2 touchPos)
        {
            // IsTouchApply runs first and may advance applyCount; the callback fires when that hit
            // was the last target.
            if (IsTouchApply(applyCount, touchPos) && applyCount == targetInfos.Count)
            {
                FinishEvent();
            }
        }

        private bool IsTouchApply(int index, Vector2 touchPos)
        {
            touchPos = touchCamera.ScreenToWorldPoint(touchPos);
            Vector2 targetPos = targetInfos[index].targetPos * ScreenManager.AspectDiffRate;
            // The hit box is centred on the target; e.g. target (1, 2) and range (0.4, 0.2) accept
            // x 0.8 to 1.2 and y 1.9 to 2.1.
            Rect rect = new Rect(targetPos.x - applyRange.x * 0.5f, targetPos.y - applyRange.y * 0.5f, applyRange.x, applyRange.y);
            bool result = rect.Contains(touchPos);
            if (result)
            {
                applyCount++;
                particle.transform.position = targetPos;
                particle.Play();
                SetPlayerProgress(targetInfos[index].progress);
            }
            return result;
        }
    }
}
