using UnityEngine;

/// <summary>
/// Marks a string field that holds a scene name, so the editor offers the scenes to pick from.
/// </summary>
public class SceneNameAttribute : PropertyAttribute
{
	/// <summary>
	/// Whether only the scenes enabled in the build are offered.
	/// </summary>
	public bool EnableOnly { get; private set; }

	public SceneNameAttribute(bool enableOnly)
	{
		EnableOnly = enableOnly;
	}
}
