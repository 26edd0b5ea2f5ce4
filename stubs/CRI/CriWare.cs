// Stand-in for CRIWARE's CriWare: where installed files go (the application's persistent data folder).
using UnityEngine;

public static class CriWare
{
	public static string installTargetPath { get { return Application.persistentDataPath; } }
}
