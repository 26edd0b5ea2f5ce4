/*
 * Crossfades two RawImage cards on an animator, drawing random textures from a de-duplicated list
 * so the two cards never show the same entry. Awake runs Init to cache state hashes for every
 * FadeStateName; callers then fill TextureList with SetTexture, call Prepare, then PlayAllLoop.
 * Each time the current clip ends, a one-shot timer waits intervalSeconds, swaps one card's
 * texture and advances the fade state, cycling FadeOne and FadeTwo after the start clip.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class MonitorCardViewController : MonoBehaviour
{
	public enum FadeStateName
	{
		Idle,
		FadeOne,
		FadeTwo
	}

	private enum ShowCard
	{
		Front,
		Back
	}

	private const int fadeLayer = 0;

	[SerializeField]
	private FadeStateName startClip;

	[SerializeField]
	private Animator monitorAnimator;

	[SerializeField]
	private RawImage[] showCards;

	[SerializeField]
	private int intervalSeconds = 4;

	private Dictionary<FadeStateName, int> fadeHashDict = new Dictionary<FadeStateName, int>();

	private int currentClipIndex;

	private List<Texture> textureList = new List<Texture>();

	private bool initFinished;

	private int textureCount;

	private int cardFrontIndex;

	private int cardBackIndex;

	public List<Texture> TextureList => textureList;

	private void Awake()
	{
		Init();
	}

	public void Init()
	{
		// The guard lets Init run more than once; without it a second Add of the same key would
		// throw.
		if (!initFinished)
		{
			foreach (FadeStateName fadeStateName in Enumerable.Cast<FadeStateName>(Enum.GetValues(typeof(FadeStateName))))
			{
				fadeHashDict.Add(fadeStateName, Animator.StringToHash(fadeStateName.ToString()));
			}
			initFinished = true;
		}
	}

	public void SetTexture(Texture tex)
	{
		if (textureList == null)
		{
			textureList = new List<Texture>();
		}
		// Duplicates are ignored, which the distinct-index loops rely on.
		if (!textureList.Contains(tex))
		{
			textureList.Add(tex);
		}
	}

	public void Prepare()
	{
		textureCount = TextureList.Count;
		cardFrontIndex = UnityEngine.Random.Range(0, textureCount);
		cardBackIndex = UnityEngine.Random.Range(0, textureCount);
		// Needs at least two textures; with one, Range(0, 1) always returns 0 and this loop never
		// ends.
		while (cardFrontIndex == cardBackIndex)
		{
			cardBackIndex = UnityEngine.Random.Range(0, textureCount);
		}
		showCards[ShowCard.Front.GetHashCode()].texture = TextureList[cardFrontIndex];
		showCards[ShowCard.Back.GetHashCode()].texture = TextureList[cardBackIndex];
	}

	public void PlayAllLoop(FadeStateName stateName = FadeStateName.Idle)
	{
		startClip = stateName;
		PlayByStateName(startClip);
		bool isReady = true;
		currentClipIndex = startClip.GetHashCode();
		this.UpdateAsObservable().Subscribe(delegate
		{
			// isReady stops new timers from starting while one is pending, since normalizedTime
			// stays at or above 1 after the clip ends.
			if (monitorAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f && isReady)
			{
				isReady = false;
				// Take(1) turns the interval into a single delay; AddTo ties both subscriptions to
				// this GameObject's lifetime.
				Observable.Interval(TimeSpan.FromSeconds(intervalSeconds)).Take(1).Subscribe(delegate
				{
					// The texture swap runs before the transit, so it keys off the clip that just
					// finished.
					ChangeShowTexture();
					PlayAutoTransit();
					isReady = true;
				}).AddTo(base.gameObject);
			}
		}).AddTo(base.gameObject);
	}

	public void PlayAutoTransit()
	{
		// With three states, index 0 goes to 1, 1 goes to 2, and 2 wraps to FadeOne (1), so Idle
		// plays only at the start.
		if (currentClipIndex < fadeHashDict.Count - 1)
		{
			currentClipIndex++;
		}
		else
		{
			currentClipIndex = FadeStateName.FadeOne.GetHashCode();
		}
		PlayByHash(fadeHashDict[(FadeStateName)currentClipIndex]);
	}

	public void PlayByStateName(FadeStateName stateName)
	{
		monitorAnimator.Play(fadeHashDict[stateName], fadeLayer, 0f);
	}

	public void PlayByHash(int stateHash)
	{
		monitorAnimator.Play(stateHash, fadeLayer, 0f);
	}

	private void ChangeShowTexture()
	{
		// Index 1 (FadeOne) refreshes the front card and any other index the back card, each
		// redrawn until it differs from the other card.
		if (currentClipIndex == 1)
		{
			cardFrontIndex = UnityEngine.Random.Range(0, textureCount);
			while (cardFrontIndex == cardBackIndex)
			{
				cardFrontIndex = UnityEngine.Random.Range(0, textureCount);
			}
			showCards[ShowCard.Front.GetHashCode()].texture = TextureList[cardFrontIndex];
		}
		else if (currentClipIndex == 2)
		{
			cardBackIndex = UnityEngine.Random.Range(0, textureCount);
			while (cardFrontIndex == cardBackIndex)
			{
				cardBackIndex = UnityEngine.Random.Range(0, textureCount);
			}
			showCards[ShowCard.Back.GetHashCode()].texture = TextureList[cardBackIndex];
		}
		else
		{
			cardBackIndex = UnityEngine.Random.Range(0, textureCount);
			while (cardFrontIndex == cardBackIndex)
			{
				cardBackIndex = UnityEngine.Random.Range(0, textureCount);
			}
			showCards[ShowCard.Back.GetHashCode()].texture = TextureList[cardBackIndex];
		}
	}

	private void OnDestroy()
	{
		// Entries are nulled and the list cleared; the textures themselves are not destroyed.
		if (textureList != null && textureList.Count > 0)
		{
			for (int i = 0; i < textureList.Count; i++)
			{
				textureList[i] = null;
			}
			textureList.Clear();
		}
	}
}
