/*
 * Drives a camera from its own transform each frame: scale x sets the near clip plane, scale z
 * sets the field of view, and an optional aim target makes it look at and move toward that target.
 * On high quality it adds a disabled BloomEffect at start, which the bloom methods enable and set
 * to fixed intensities per BloomType. An optional callback runs at the end of each LateUpdate.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class LiveCameraSettings : MonoBehaviour
{
    public enum BloomType
    {
        None,
        Weak,
        Normal,
        Strong,
        VeryStrong,
    }

    public Transform aimTarget;
    public Material bloomMaterial;

    private Camera targetCamera;
    private BloomEffect bloom;

    private BloomType curBloomType;

    private void Start()
    {
        targetCamera = GetComponent<Camera>();

        // Bloom is added only on high quality, only when no BloomEffect exists yet, and not for
        // the listed device name; otherwise bloom stays null and every bloom method below does
        // nothing.
        if (UserDataLoader.SaveData.IsHighQuality)
        {
            if (gameObject.GetComponent<BloomEffect>() == null)
            {
                var deviceName = DeviceChecker.DeviceName;
                if (deviceName != null)
                {
                    switch (deviceName)
                    {
                        case "SCL21":
                            return;
                        default:
                            break;
                    }
                }

                bloom = gameObject.AddComponent<BloomEffect>();
                bloom.intensity = 0.7f;
                bloom.threshhold = 0.95f;
                bloom.blurWidth = 1f;
                bloom.bloomMaterial = bloomMaterial;
                bloom.downsampleSize = 256;

                // Starts disabled until a BloomType other than None or a SetBloom call turns it
                // on.
                bloom.enabled = false;
            }
        }
    }

    public float NearlyDist { get; set; }

    private void LateUpdate()
    {
        // Scale is read as data here, e.g. scale x 0.05 gives a near plane of 0.1 and scale z 40
        // gives a 40 degree field of view.
        this.targetCamera.nearClipPlane = Mathf.Max(0.1f, this.transform.localScale.x);
        this.targetCamera.fieldOfView = this.transform.localScale.z;

        if (this.aimTarget != null)
        {
            this.transform.LookAt(this.aimTarget);

            // Pulls the camera toward the target by that fraction of the current distance, e.g.
            // distance 10 and NearlyDist 0.3 move it 3 units closer.
            if (NearlyDist > 0)
            {
                var dist = (aimTarget.position - transform.position).magnitude;
                var pos = transform.position;
                pos += transform.forward * dist * NearlyDist;
                transform.position = pos;
            }
        }

        if (LateUpdateCallback != null)
        {
            LateUpdateCallback();
        }
    }

    /// <summary>
    /// Starts as an empty delegate; setting it to null makes the check in LateUpdate skip it.
    /// </summary>
    private System.Action LateUpdateCallback = delegate { };

    public void UpdateBloomIntensity(BloomType bloomType)
    {
        if (this.bloom != null)
        {
            // Keeps the current intensity for None and for values outside the enum, which also
            // leave enabled as it is.
            var intensity = this.bloom.intensity;
            switch (bloomType)
            {
                case BloomType.None:
                    this.bloom.enabled = false;
                    break;
                case BloomType.Weak:
                    this.bloom.enabled = true;
                    intensity = 0.1f;
                    break;
                case BloomType.Normal:
                    this.bloom.enabled = true;
                    intensity = 0.15f;
                    break;
                case BloomType.Strong:
                    this.bloom.enabled = true;
                    intensity = 0.20f;
                    break;
                case BloomType.VeryStrong:
                    this.bloom.enabled = true;
                    intensity = 0.25f;
                    break;
            }
            this.bloom.intensity = intensity;
        }
    }

    public void SetBloomIntensity(BloomType bloomType)
    {
        UpdateBloomIntensity(bloomType);

        // Stored even when bloom is null, so ResetBloomIntensity can reapply it later, e.g. after
        // SetBloom has toggled the effect.
        this.curBloomType = bloomType;
    }

    public void ResetBloomIntensity()
    {
        UpdateBloomIntensity(this.curBloomType);
    }

	public void SetLateUpdateCallback(System.Action action)
	{
		this.LateUpdateCallback = action;
	}

    public void SetBloom()
    {
        if (this.bloom != null)
        {
            // Toggles the effect without changing its intensity.
            this.bloom.enabled = !this.bloom.enabled;
        }
    }

    public void SetBloom(bool isEnabled)
    {
        if (this.bloom != null)
        {
            this.bloom.enabled = isEnabled;
        }
    }
}
