/*
 * Asset supplying four sprites read-only; NoteImage chooses among them by note type and checker
 * side.
 */
using UnityEngine;

public class NoteSprite : ScriptableObject
{
    [SerializeField]
    Sprite leftTapSprite;
    [SerializeField]
    Sprite rightTapSprite;
    [SerializeField]
    Sprite sameSprite;
    [SerializeField]
    Sprite flickSprite;

    public Sprite LeftTapSprite { get { return leftTapSprite; } }
    public Sprite RightTapSprite { get { return rightTapSprite; } }
    public Sprite SameSprite { get { return sameSprite; } }
    public Sprite FlickSprite { get { return flickSprite; } }
}
