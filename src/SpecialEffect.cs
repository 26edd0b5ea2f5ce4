/*
 * Skill activation effects. The serialized Effect2D and Effect3D entries describe which
 * SpecialEffect to use, its material type, texture, delay, play time and placement. The component
 * can play, re-material and stop everything under it. PlayEffect prefers child particle systems
 * and falls back to an Animator "Action" state. A negative delay makes the effect start part-way
 * through.
 */
using Live;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スキル発動時の演出
/// </summary>
public class SpecialEffect : MonoBehaviour
{
	[System.Serializable]
	public class FaceMotionData
	{
		public float time;
		public CharacterMotions.Facial type = CharacterMotions.Facial.Default;
	}

	// 顔パーツの変更に対応した追加表情データ クラス
	[System.Serializable]
	public class NewFacialData
	{
		public float time;
		public CharacterMotions.NewFacialType facialType;
		public bool isFollowEye = false;
	}

	public enum MaterialType
	{
		Additive,
		AlphaBlended,
		ColorAdditive,
		ColorAlphaBlended,
		SpriteDefault,
		SpriteDouble,
		AlphaAdditive,
		ColorAlphaAdditive,
		UnLitTexture
	} 

	public enum ModelTargetType
	{
		None,
		Main,
		Lip,
		RightHand,
		LeftHand,
		Camera,
		Hip
	}

	[System.Serializable]
	public class Effect2D
	{
		public SpecialEffect effect;
		public MaterialType matType;
		public Texture tex;
		public float delayTime;
		public float playTime;
		public Vector2 pos;
	}

	[System.Serializable]
	public class Effect3D
	{
		public SpecialEffect effect;
		public MaterialType matType;
		public Texture tex;
		public float delayTime;
		public float playTime;
		public Vector3 pos;
		public Vector3 rot;
		public ModelTargetType targetType;
		public bool isConstraint;
	}

	public void PlayEffect(float delayTime)
	{
		var particles = gameObject.GetComponentsInChildren<ParticleSystem>();
		if (0 < particles.Length)
		{
			// Example: a delay of -0.5 simulates each system 0.5 s ahead, then plays it, so it
			// appears half a second in.
			if (delayTime < 0)
			{
				foreach (var particle in particles)
				{
					particle.Simulate(-delayTime);
					// Play(false) plays only this system. The loop already covers every child
					// system.
					particle.Play(false);
				}
			}
			else
			{
				foreach (var particle in particles)
				{
					particle.Play(false);
				}
			}
		}
		else
		{
			var animator = gameObject.GetComponentInChildren<Animator>();
			if (animator != null)
			{
				// A negative delay is passed to PlayInFixedTime as the fixed start time. Otherwise
				// "Action" restarts at time 0.
				if (delayTime < 0)
				{
					animator.PlayInFixedTime("Action", 0, delayTime);
				}
				else
				{
					animator.Play("Action", 0, 0f);
				}
			}
		}
	}

	public void SetMaterial(Material mat, Texture tex)
	{
		var renderers = gameObject.GetComponentsInChildren<Renderer>();
		if (0 < renderers.Length)
		{
			// The texture is written into the passed material itself, and that one material is
			// shared by all renderers.
			mat.mainTexture = tex;
			foreach (var renderer in renderers)
			{
				renderer.sharedMaterial = mat;
			}
		}
		else
		{
			// Used only when there are no renderers. Here the texture goes on each RawImage and
			// the material keeps its own mainTexture.
			var images = gameObject.GetComponentsInChildren<RawImage>();
			foreach (var image in images)
			{
				image.material = mat;
				image.texture = tex;
			}
		}
	}

	public void Stop()
	{
		// Only particle systems are stopped. An Animator started by PlayEffect keeps running.
		var particles = gameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (var particle in particles)
		{
			particle.Stop();
		}
	}
}
