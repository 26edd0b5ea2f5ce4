using System;
using UnityEngine;

namespace Scenario
{
	/// <summary>
	/// A character's standing picture for scenarios: the body, where it sits, and a face sprite
	/// for each expression placed at the face position.
	/// </summary>
	public class ScenarioCharaData : ScriptableObject
	{
		[Serializable]
		public class FaceData
		{
			public FaceType faceType;
			public Sprite sprite;
		}

		[SerializeField] private Sprite bodySprite;
		[SerializeField] private Vector3 diffPosition;
		[SerializeField] private Vector2 facePosition;
		[SerializeField] private FaceData[] faces = new FaceData[0];

		public Sprite BodySprite { get { return bodySprite; } }

		/// <summary>
		/// Offset of the body from its stage slot.
		/// </summary>
		public Vector3 DiffPosition { get { return diffPosition; } }

		/// <summary>
		/// Centre of the face on the body picture.
		/// </summary>
		public Vector2 FacePosition { get { return facePosition; } }

		/// <summary>
		/// Face sprite of that expression, or null when the character has none.
		/// </summary>
		public Sprite GetFace(FaceType faceType)
		{
			foreach (FaceData face in faces)
			{
				if (face.faceType == faceType)
				{
					return face.sprite;
				}
			}
			return null;
		}
	}
}
