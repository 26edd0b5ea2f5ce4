/*
 * A selectable UI button that shows one of two sprite pairs, depending on whether its id matches a
 * shared selected id. An Init overload sets the id, label and sprites. OnButton then links the
 * button to an IntReactiveProperty shared by a group: a click writes this id into it, and every
 * LateUpdate repaints the button as on or off. With isActiveIcon off, the board sprite goes on the
 * button and the select sprite on the child icon. With it on, the select sprite goes straight onto
 * the button and the icon is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

[RequireComponent(typeof(Button), typeof(RectTransform))]
public class IconButton : MonoBehaviour
{
    /// <summary>
    /// ボタン
    /// </summary>
    [SerializeField]
    protected Button button;
    /// <summary>
    /// アイコンImage
    /// </summary>
    [SerializeField]
    protected Image icon;
    /// <summary>
    /// テキスト
    /// </summary>
    [SerializeField]
    Text text;

    [SerializeField]
    protected Sprite boardOnSprite;
    [SerializeField]
    protected Sprite boardOffSprite;

    [SerializeField]
    protected Sprite selectOnSprite;
    [SerializeField]
    protected Sprite selectOffSprite;

    /// <summary>
    /// アイコン表示の有無
    /// </summary>
    [SerializeField]
    protected bool isActiveIcon;

    /// <summary>
    /// Stays -1 until Init is called. A button left at -1 matches only when the shared id is also
    /// -1.
    /// </summary>
    protected int id = -1;

    Color SelectOnColor { get; set; }
    Color SelectOffColor { get; set; }

    public Text Text { get { return text; } }

    /// <summary>
    /// AWakeメソッド
    /// </summary>
    void Awake()
    {
        // Falls back to the Button on the same object, which RequireComponent makes sure exists.
        button = button ?? GetComponent<Button>();
    }

    void OnDestroy()
    {
        selectOnSprite = null;
        selectOffSprite = null;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="selectOnColor">OnSpriteの色</param>
    /// <param name="selectOffColor">OffSpriteの色</param>
    public void Init(int id, string name, Color selectOnColor, Color selectOffColor)
    {
        // This overload only stores the colors. Sprites are not repainted here, and the colors
        // apply only through the color helpers below.
        this.id = id;

        text.text = name;

        SelectOnColor = selectOnColor;
        SelectOffColor = selectOffColor;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="isUseDefault">デフォルトのスプライトを使うかどうか</param>
    /// <param name="selectOnSprite">Onの時のスプライト</param>
    /// <param name="selectOffSprite">Offの時のスプライト</param>
    public void Init(int id, string name, bool isUseDefault, Sprite selectOnSprite = null, Sprite selectOffSprite = null, bool isActive = false)
    {
        this.id = id;

        text.text = name;

        // With isUseDefault true, the sprites assigned in the inspector are kept and the passed
        // ones are ignored.
        if (!isUseDefault)
        {
            this.selectOnSprite = selectOnSprite;
            this.selectOffSprite = selectOffSprite;
        }

        SelectOnColor = Color.white;
        SelectOffColor = Color.white;

        SetSelectOffButtonSprite();

        icon.SetNativeSize();

        // Assigned after the off sprite is painted, so that first paint uses the earlier flag
        // value. The new value applies at the next repaint driven by OnButton.
        isActiveIcon = isActive;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="isUseDefault">デフォルトのスプライトを使うかどうか</param>
    /// <param name="selectOnSprite">Onの時のスプライト</param>
    /// <param name="selectOffSprite">Offの時のスプライト</param>
    public void Init(int id, bool isUseDefault, Sprite selectOnSprite = null, Sprite selectOffSprite = null)
    {
        this.id = id;

        text.text = string.Empty;

        if (!isUseDefault)
        {
            // In this overload the custom on sprite also replaces the board-on sprite, so a
            // selected button shows it both as board and as icon.
            boardOnSprite = this.selectOnSprite = selectOnSprite;
            this.selectOffSprite = selectOffSprite;
        }

        SelectOnColor = Color.white;
        SelectOffColor = Color.white;

        SetSelectOffButtonSprite();

        icon.SetNativeSize();

        isActiveIcon = false;
    }

    /// <summary>
    /// ボタンのイベント設定
    /// </summary>
    public virtual void OnButton(IntReactiveProperty selectId)
    {
        // Both subscriptions end when this object is destroyed. Each further call to OnButton adds
        // another pair.
        button
            .OnClickAsObservable()
            .TakeUntilDestroy(gameObject)
            .Subscribe(_ =>
            {
                selectId.Value = id;
            })
            .AddTo(gameObject);

        this.LateUpdateAsObservable()
            .TakeUntilDestroy(gameObject)
            .Subscribe(_ =>
            {
                // Checked every frame, so a button repaints as soon as another member of the group
                // changes the shared id, with no explicit deselect call.
                if (selectId.Value == id)
                {
                    SetSelectOnButtonSprite();
                }
                else
                {
                    SetSelectOffButtonSprite();
                }
            })
            .AddTo(gameObject);
    }

    public Sprite GetSprite()
    {
        // Returns the on-state sprite, including a custom one passed to Init.
        return selectOnSprite;
    }

    void SetInitButtonColor()
    {
        button.image.color = SelectOffColor;
    }

    void SetSelectButtonColor()
    {
        button.image.color = SelectOnColor;
    }

    /// <summary>
    /// ボタンのSpriteを選択していない時Spriteに設定
    /// </summary>
    void SetSelectOffButtonSprite()
    {
        if (!isActiveIcon)
        {
            button.image.sprite = boardOffSprite;
            icon.sprite = selectOffSprite;

            icon.gameObject.SetActive(true);
        }
        else
        {
            button.image.sprite = selectOffSprite;

            icon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ボタンのSpriteを選択している時Spriteに設定
    /// </summary>
    void SetSelectOnButtonSprite()
    {
        if (!isActiveIcon)
        {
            button.image.sprite = boardOnSprite;
            icon.sprite = selectOnSprite;

            icon.gameObject.SetActive(true);
        }
        else
        {
            button.image.sprite = selectOnSprite;

            icon.gameObject.SetActive(false);
        }
    }
}
