using UnityEngine;
using Stage;

/// <summary>
/// フリックノーツの挙動を制御するスクリプト
/// </summary>
public class FlickNote : NoteBase
{
}
