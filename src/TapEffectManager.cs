/*
 * Keeps a fixed ring of TapEffects that are placed at touch positions from UITouchManager press
 * events. Update expires each active effect after removeTime of unscaled time and handles changes
 * of time scale. The handler is subscribed in OnEnable and removed in OnDisable, so taps are
 * handled only while the component is enabled.
 */
using UnityEngine;

public class TapEffectManager : SingletonMonoBehaviour<TapEffectManager>
{
    [SerializeField] private TapEffect[] tapEffects;
    [SerializeField] private float removeTime;                  //!< 再利用可能になるまでの時間
    private Camera targetCamera;
    private int curEffectIndex;

    public int EffectId
    {
        get; set;
    }

    protected override void Awake()
    {
        base.Awake();
        targetCamera = this.GetComponent<Camera>();
    }
    void OnEnable()
    {
        UITouchManager.pressEvent += RunTapEffect;
    }

    void OnDisable()
    {
        UITouchManager.pressEvent -= RunTapEffect;
    }

    void Update()
    {
        foreach (var tap in tapEffects)
        {
            if (!tap.gameObject.activeSelf)
            {
                continue;
            }

            float time = Time.unscaledTime - tap.StartTime;
            // Within the lifetime, an effect started while time was stopped is stepped by hand
            // while time stays stopped and is removed once time runs again. A normally playing
            // effect is removed if time stops.
            if (time <= removeTime)
            {
                //PauseされるかTimeが停止していたら残りのアニメーションを再生しない
                if (tap.IsStopEffect)
                {
                    if (Time.timeScale == 0f)
                    {
                        tap.UpdateEffect(time);
                    }
                    else
                    {
                        tap.Stop();
                    }
                }

                //Timeが0になったら残りのアニメーションを再生しない
                else if (Time.timeScale == 0f)
                {
                    tap.Stop();
                }
            }
            else
            {
                tap.Stop();
            }
        }
    }

    private void RunTapEffect(int touchId, Vector2 pos)
    {
        // The touch position has z = 0, and the effect is placed at a fixed depth of 100.
        Vector3 wPos = targetCamera.ScreenToWorldPoint(pos);
        TapEffect tapEffect = tapEffects[curEffectIndex];
        tapEffect.transform.position = new Vector3(wPos.x, wPos.y, 100f);
        tapEffect.Play(EffectId);
        // Round-robin reuse: with three effects, taps use indices 0, 1, 2, 0, so the oldest effect
        // is restarted even if it is still active.
        curEffectIndex = (curEffectIndex + 1) % tapEffects.Length;
    }
}
