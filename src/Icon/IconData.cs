/*
 * Serializable settings for one icon kind, edited in the Unity inspector. Each value is exposed
 * only through a read-only property, so runtime code cannot change an entry after it loads.
 */
using System;
using UnityEngine;

namespace Icon
{
	// アイコンのデータ
    [System.Serializable]
    public class IconData
    {
	    [SerializeField]
	    private IconType iconType;
	    public IconType IconType { get { return iconType; } }

	    [SerializeField]
	    private DataType dataType;
	    public DataType DataType { get { return dataType; } }

	    [SerializeField]
	    private CountType countType;
	    public CountType CountType { get { return countType; } }

	    [SerializeField]
	    private ImageType imgType;
	    public ImageType ImgType { get { return imgType; } }

	    [SerializeField]
	    private bool isShowBig = false;
	    public bool IsShowBig { get { return isShowBig; } }


	    [SerializeField]
	    private Sprite[] icons;
	    public Sprite[] Icons { get { return icons; } }

	    [SerializeField]
	    private Texture2D[] texs;
	    public Texture2D[] Texs { get { return texs; } }

	    /// <summary>
	    /// Defaults to 110 by 110 for new entries. Serialized values replace this initializer when
	    /// the asset loads.
	    /// </summary>
	    [SerializeField]
	    private Vector2 size = Vector2.one * 110;
	    public Vector2 Size { get { return size; } }
    }
}
