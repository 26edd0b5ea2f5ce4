/*
 * Asset holding six serialized numbers and no behaviour.
 */
using UnityEngine;

public class NoteReelData : ScriptableObject {
	public float radius;
	public float width;
	public float beginAngle;
	public float startAngle;
	public float endAngle;
	public int separateNum;
}
