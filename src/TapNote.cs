using UnityEngine;

/// <summary>
/// タップノーツ
/// </summary>
public class TapNote : NoteBase
{

}
