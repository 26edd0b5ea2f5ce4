/*
 * Applies one sorting layer and order to a set of particle systems, scales and loops them
 * together, and destroys or disables its GameObject once none is playing. Awake gathers the
 * systems, sets their renderers and records their original start sizes; LateUpdate does the
 * cleanup while IsActive is true and isDestroy or isDeactive is set.
 */
using System;
using UnityEngine;

public class ParticleSortingLayer : MonoBehaviour
{
    public string defaultSortingLayerName = "Default";

	public bool isDestroy = false;

    public bool isDeactive = false;

	public int addOrder;
    [SerializeField]
	ParticleSystem[] particleSystemArray;

    float[] sizes;

    /// <summary>
    /// Starts with an empty handler so it can be invoked without a null check even when nobody has
    /// subscribed.
    /// </summary>
    private Action<ParticleSortingLayer> _destroyEvent = (a) => { };

	public event Action<ParticleSortingLayer> destroyEvent
    {
        add { _destroyEvent += value; }
        remove { _destroyEvent -= value; }
    }

    public bool IsActive { get; private set; }

	void Awake()
	{
		// An unassigned or empty array falls back to every ParticleSystem in this object and its
		// children.
		if (particleSystemArray == null || particleSystemArray.Length == 0)
		{
			particleSystemArray = gameObject.GetComponentsInChildren<ParticleSystem>();
		}
        sizes = new float[particleSystemArray.Length];
		for (int i = 0; i < particleSystemArray.Length; i++)
		{
			particleSystemArray[i].GetComponent<Renderer>().sortingLayerName = this.defaultSortingLayerName;
			particleSystemArray[i].GetComponent<Renderer>().sortingOrder = this.addOrder;
            sizes[i] = particleSystemArray[i].startSize;

            // IsActive starts true if any system plays on awake.
            IsActive |= particleSystemArray[i].playOnAwake;
        }
	}

    void LateUpdate()
    {
        if(IsActive)
        {
            if (isDestroy || isDeactive)
            {
                bool isPlay = false;
                foreach (var particleSystem in particleSystemArray)
                {
                    if (particleSystem.isPlaying)
                    {
                        isPlay = true;
                        break;
                    }
                }

                if (isPlay == false)
                {
                    if (isDestroy)
                    {
                        // Listeners run before Destroy; when both isDestroy and isDeactive are
                        // set, destruction wins.
                        _destroyEvent(this);
                        Destroy(this.gameObject);
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    public void SetScale(float scale)
    {
        for (int i = 0; i < particleSystemArray.Length; i++)
        {
            // Scales from the sizes recorded in Awake, so calls do not compound: base 2 with scale
            // 1.5 gives 3, then scale 0.5 gives 1.
            particleSystemArray[i].startSize = sizes[i] * scale;
        }
    }

    public void SetLoop(bool isLoop)
    {
        for (int i = 0; i < particleSystemArray.Length; i++)
        {
            particleSystemArray[i].loop = isLoop;
        }
    }

	public void Play()
	{
		for (int i = 0; i < particleSystemArray.Length; i++)
		{
			particleSystemArray[i].Play();
		}
	}

	public void Stop()
    {
        for (int i = 0; i < particleSystemArray.Length; i++)
        {
            particleSystemArray[i].Stop();
        }
    }

    public void Active()
    {
        for (int i = 0; i < particleSystemArray.Length; i++)
        {
            particleSystemArray[i].Play();
        }

        // Unlike Play, this turns on the LateUpdate cleanup; Deactive turns it off, so stopped
        // systems then stay in place.
        IsActive = true;
    }

    public void Deactive()
    {
        for (int i = 0; i < particleSystemArray.Length; i++)
        {
            particleSystemArray[i].Stop();
        }

        IsActive = false;
    }
}
