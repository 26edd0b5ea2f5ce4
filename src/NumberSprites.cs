/*
 * Shows a non-negative integer as a row of digit Images, one sprite per digit, and can count up
 * toward a new value over several frames. SetScore sets the target (curNumber), Update moves the
 * shown value (tmpNumber) toward it each frame, and UpdateNumber swaps sprites, hides unused
 * leading Images and, when enabled, re-centres the visible digits. SetScore runs Initialize itself
 * if Start has not yet done so, so the clamp limit is always set before a score is stored.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 数字Image表示コンポーネント
/// </summary>
public class NumberSprites : MonoBehaviour
{
    [SerializeField]
    private Image[] numberImgs;         // 数字を表示するImage配列（単位の桁数分確保）

    /// <summary>
    /// Sprites are looked up by digit value, so index 0 must hold the sprite for 0 and so on
    /// through index 9.
    /// </summary>
    [SerializeField]
    private Sprite[] numberSprites;     // 数字のSprite

    [SerializeField]
    private float countupSpeed;        // カウントアップ速度

    [SerializeField]
    private bool isAutoAlignCenter;     //  中央揃えを行うかどうか

    [SerializeField]
    private float widthSpacing;         // 並び間隔
    
    [SerializeField]
    private bool isZerofill = false;

	//  非公開変数
	private int numberNum;  // 数字の桁数

    private int maxCount;   // 最大カウント数
    
    private int tmpNumber;  // 現在の値（退避）

    private float countupRemainder;  // 1未満のカウント端数

	private int curNumber;  // 設定値

	private int prevDigit;  // 以前の表示桁数

	private bool isInitialized = false;

    // 設定値と現在の値が異なるかどうか
    public bool IsUpdate { get { return tmpNumber != curNumber; } }

    // 現在の桁数を取得
    public int Digit
    {
        get { return tmpNumber.ToString().Length; }
    }

    private void Start()
    {
        if(!isInitialized)
        {
            Initialize();
        }
    }

    private void Update()
    {
        if(tmpNumber != curNumber)
        {
            if (0 < countupSpeed)
            {
                // Speed is in counts per second. The fractional part is carried over between
                // frames, so slow speeds still advance. Min stops the value from overshooting
                // the target.
                countupRemainder += Time.deltaTime * countupSpeed;
                int step = (int)countupRemainder;
                countupRemainder -= step;
                // If the target is below the shown value, Min returns the target at once, so only
                // upward changes animate.
                tmpNumber = Mathf.Min(tmpNumber + step, curNumber);
            }
            else
            {
                tmpNumber = curNumber;
            }

            UpdateNumber();
        }
    }

    // 初期化
    private void Initialize()
    {
        numberNum = numberImgs.Length;

        maxCount = 1;

        for(int i = 0; i < numberNum; i++)
        {
            maxCount *= 10;
        }
        maxCount--;

        UpdateNumber();

        this.isInitialized = true;
    }

    // スコア設定
    public void SetScore(int score, float countupSpeed = -1.0f)
    {
        if (!isInitialized)
        {
            Initialize();
        }

        // With 3 Images maxCount is 999, so 1500 becomes 999 and -5 becomes 0, keeping every digit
        // within an Image.
        curNumber = Mathf.Clamp(score, 0, maxCount);

        // The default -1 keeps the current speed, while 0 makes Update jump straight to the target
        // on the next frame.
        if (0 <= countupSpeed)
        {
            this.countupSpeed = countupSpeed;
        }
    }

    // リセット
    public void Reset()
    {
        tmpNumber = 0;
        curNumber = 0;

        UpdateNumber();
    }

    // カウントアニメーションスキップ
    public void SkipCountAnimation()
    {
        tmpNumber = curNumber;

        UpdateNumber();
    }

    // 数字更新
    private void UpdateNumber()
    {
        // 数字を文字列表現に変換
        string numberStr = this.isZerofill ? tmpNumber.ToString("D" + this.numberNum) : tmpNumber.ToString();
        var numberStrLen = numberStr.Length;

        // Spriteを指定して数字を表示
        for (int i = 0; i < this.numberNum; i++)
        {
            // This right-aligns the string: with 4 Images and "57", idx runs -2, -1, 0, 1, so the
            // first two Images hide and the last two show 5 and 7.
            int idx = numberStrLen - this.numberNum + i;

            numberImgs[i].gameObject.SetActive(0 <= idx);

            if (0 <= idx)
            {
                int num = int.Parse(numberStr[idx].ToString());
                numberImgs[i].sprite = numberSprites[num];
            }
        }

        // 位置合わせを行う
        if(isAutoAlignCenter)
        {
            if(this.prevDigit != numberStrLen)
            {
                this.prevDigit = numberStrLen;

                // 中央揃えになるように整列
                for (int i = 0; i < numberStrLen; i++)
                {
                    var pos = numberImgs[i + this.numberNum - numberStrLen].transform.localPosition;
                    // Spreads the visible digits evenly about x = 0: two digits with spacing 50
                    // sit at -25 and +25.
                    pos.x = (i - (numberStrLen - 1) * 0.5f) * this.widthSpacing;
                    numberImgs[i + this.numberNum - numberStrLen].transform.localPosition = pos;
                }
            }
        }
    }
}
