/*
 * Shows exchange-shop cards on four card objects used as a ring, keeping indices into the card
 * data for the left, centre and right cards plus the centre object and the object behind it.
 * DataLoad fills the data array, starts texture loads, waits for the loader to be idle, then draws
 * the three visible cards and the centre card's point count. During a drag the object behind is
 * redrawn with the incoming card; when the drag settles every index steps once around its array
 * and the point count changes. A button flips the centre card's face.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

using UniRx;
using UniRx.Triggers;

using Icon;

namespace ItemExchange
{
	/// <summary>
	/// 交換ショップでのカードデータを
	///	入れ替えながら表示するためのクラス
	/// </summary>
	public class ItemExchangeMainCardManager : MonoBehaviour
	{
		#region Struct
		/// <summary>
		/// 交換されるアイテムを表示する用のクラスとして用意
		/// コーディング順序の入れ替えを間違えると
		/// 使えなくなるので順番違うと警告
		/// </summary>
		[Serializable]
		public struct CardObjData
		{
			public RawImage cardImage ;
			public Image messageImage ;
			public Image stampImage ;
		}

		/// <summary>
		/// スプライト入れるのに用意　
		/// </summary>
		public struct ExchangeCardData
		{
			public Texture2D front;
			public Texture2D back ;
			public Sprite message ;
			public Sprite stamp ;
			public int point ;
			public bool isFront ;
		}
		#endregion

		#region Var
		/// <summary>
		/// カード反転のボタン
		/// </summary>
		[SerializeField]
		private Button reverseButton;
		
    /// <summary>
    /// カードの必要アイテム数を表示するベース画像
    /// </summary>
    [SerializeField]
    private Image pointBg ;
    
    /// <summary>
    /// カードのスワイプ移動
    /// </summary>
    [SerializeField]
    private ItemExchangeCardMover mover ;
    
    /// <summary>
    /// カードに必要なpoint数
    /// </summary>
    [SerializeField]
    private NumberSprites exchangePointNumber ;

		/// <summary>
		/// 交換ショップデータから取得したカードを扱います
		/// </summary>
		private ExchangeCardData[] exchangeCardDatas ;
		/// <summary>
		/// 中央にあるカードのexchangeCardDatasでの何番目かを示します
		/// </summary>
    private int centerIdx ;
		/// <summary>
		/// 左にあるカードのexchangeCardDatasでの何番目かを示します
		/// </summary>
    private int leftIdx ;
		/// <summary>
		/// 右にあるカードのexchangeCardDatasでの何番目かを示します
		/// </summary>
    private int rightIdx ;
		/// <summary>
		/// 真ん中のオブジェクトを取得するために使います
		/// </summary>
    private int centerObjIdx ;

		/// <summary>
		/// 中央の反対側にあるカードのcardObjが配列で何番目にあるかを指します
		/// </summary>
    private int centerBackObjIdx = 2 ;

      /// <summary>
      /// 表示する用のカードとバックカードのゲームオブジェクト
      /// </summary>
      [SerializeField]
      private CardObjData[] cardObjs = new CardObjData[4] ;
      
    /// <summary>
    /// テクスチャ取得が成功しているか
    /// </summary>
    /// <value>成功していたらtrue それ以外ならfalseを返す</value>
    public bool IsSuccessLoad { get { return isSuccessLoad ; } }
    /// <summary>
    /// テクスチャ取得が失敗した場合は
    /// falseになる
    /// </summary>
    private bool isSuccessLoad = true ;
		#endregion

		#region Method
    private void Start()
    {
      //キャラ反転ボタンを押された場合に行われる
      reverseButton.OnClickAsObservable()
      .Subscribe(_ =>
      {
        bool reverse = true ;
        // XOR with true toggles the stored face; it persists in the data but is reset to front
        // whenever CheckCardMove draws this card as the incoming one.
        this.exchangeCardDatas[centerIdx].isFront ^= reverse ;
        this.SetTexture(centerObjIdx , centerIdx) ;
      })
      .AddTo(this.gameObject) ;

      //スワイプした時実行させるイベント設定
      mover.BeginDrag = BeginDragDel;
      // The mover calls these only during an accepted drag, and MoveEnd only after the settle
      // animation, with a value of -1, 0 or 1.
      mover.DragDel = CheckCardMove;
      mover.DragEndDel = MoveEnd ;
    }

		/// <summary>
		/// スライド系終了イベント
		/// 移動処理を終了し
		/// カード配列位置の移し替え、
		/// カードのIndex取得
		/// カードポイントの表示を変える
		/// </summary>
		/// <param name="value">移動量</param>
    public void MoveEnd(float value)
    {
			//移動系を終了
      this.SetActiveCardInfo(true);

			//移動していないなら処理終了
      if(value == 0.0f)
      {
        return ;
      }
			
			//移動した量に応じて配列位置を変更
      int baseIdx = -1 ;
      // A value of 1 turns the ring so the left card reaches the centre, giving step -1; -1 brings
      // the right card in, giving step +1.
      if(value < 0.0f)
      {
        baseIdx = 1 ;
      }

      centerIdx += baseIdx ;
      leftIdx   += baseIdx ;
      rightIdx  += baseIdx ;
      //リングバッファのように処理させる
      int len = this.exchangeCardDatas.Length ;
      // Example with five cards: centre 0, left 4, right 1 after a step of -1 become -1, 3, 0, and
      // -1 wraps to 4.
      centerIdx = this.CheckIndexCirculation(centerIdx , len) ;
      leftIdx   = this.CheckIndexCirculation(leftIdx   , len) ;
      rightIdx  = this.CheckIndexCirculation(rightIdx  , len) ;

			//移動した量に応じてカードオブジェクトの位置を変更
      centerObjIdx += baseIdx ;
      // Object indices move by the same step over the four objects: from centre 0 and back 2, a
      // step of -1 gives 3 and 1.
      this.centerBackObjIdx += baseIdx ;
      len = this.cardObjs.Length ;
      centerObjIdx = this.CheckIndexCirculation(centerObjIdx , len) ;
      this.centerBackObjIdx = this.CheckIndexCirculation(centerBackObjIdx , len) ;
      
      //ポイント入れ替え
      this.exchangePointNumber.SetScore(this.exchangeCardDatas[centerIdx].point) ;
    }

		/// <summary>
		/// ドラッグスタートデリゲート
		/// カードの移動処理を開始し
    /// ポイント部分を消す
		/// </summary>
    public void BeginDragDel()
    {
      this.SetActiveCardInfo(false) ;
    }

		/// <summary>
		/// ドラッグデリゲート
		/// カードを移動させながら
    /// どちらに移動するのか判定して
    /// 移動先の裏カードを変更する
		/// </summary>
		/// <param name="value">移動量</param>
    public void CheckCardMove(float value)
    {
      //移動量が0以上の場合はleftの裏カードに変更を
      int baseIdx = 0 ;
      // A rightward drag brings in the card beyond the left one and a leftward drag the card
      // beyond the right one; leftIdx - 1 can be -1, which CheckIndexCirculation maps to the last
      // index.
      if(value >= 0.0f)
      {
        baseIdx = this.CheckIndexCirculation(leftIdx -1 , this.exchangeCardDatas.Length) ;
      }
      else
      {
        baseIdx = this.CheckIndexCirculation(rightIdx +1 , this.exchangeCardDatas.Length) ;
      }
      
      //移動先のカードは表面で描く
      this.SetTexture(centerBackObjIdx , baseIdx , true) ;
    }
		
		/// <summary>
		/// ポイント表示と反転ボタンの表示を切り替える
		/// </summary>
		/// <param name="flag">表示するか</param>
    private void SetActiveCardInfo(bool flag)
    {
        //移動開始と同時に消して　移動が終わってから表示
        pointBg.gameObject.SetActive(flag) ;
        reverseButton.gameObject.SetActive(flag) ;
    }

		/// <summary>
		/// 交換ショップメニューでカード一対を読み込む
		/// 1回しか読み込むことはない
		/// </summary>
		/// <param name="showCardList">交換ショップデータ</param>
    public void DataLoad(NwDataExchangeInfo.OutParameter.ShowCard[] showCardList)
    {
      // The coroutine runs on this component, so it stops if this object is deactivated or
      // destroyed before loading finishes.
      StartCoroutine(this.Load(showCardList)) ;
    }
		/// <summary>
		/// 情報をAssetBundleから読み込む
		/// </summary>
		/// <param name="showCardList">交換ショップデータ</param>
		/// <returns></returns>
		private IEnumerator Load(NwDataExchangeInfo.OutParameter.ShowCard[] showCardList)
		{
			//データ数で初期化
			this.exchangeCardDatas = new ExchangeCardData[showCardList.Length] ;
			//初期位置を変更しておく
      this.centerIdx = 0 ;
      this.rightIdx  = 1 ;
      // Card 0 starts in the centre, card 1 on the right and the last card on the left; with one
      // card all three are 0, with two cards left and right are both 1.
      this.leftIdx   = this.exchangeCardDatas.Length-1 ;
      //インデックス番号内に変更しておく
      this.rightIdx = this.CheckIndexCirculation(rightIdx  , this.exchangeCardDatas.Length) ;
      this.leftIdx  = this.CheckIndexCirculation(leftIdx   , this.exchangeCardDatas.Length) ;

			//カード種類を読み込む
			for(int i = 0 ; i < showCardList.Length ; ++i)
			{
				//データへの代入処理
				this.exchangeCardDatas[i] = new ExchangeCardData() ;
				this.exchangeCardDatas[i].point = showCardList[i].need_exchange_point_count ;
				this.exchangeCardDatas[i].isFront = true ;

				//カード情報を取得する
				var cardOverAllData = new CardOverAllData() ;
				if(string.IsNullOrEmpty(showCardList[i].option_json))
				{
					// Without option JSON the card is described by its id alone, with zero rare,
					// brand and evolution and a null compatibility.
					cardOverAllData.SetValueData(showCardList[i].card_id , 0 , 0 , 0 , null) ;
				}
				else
				{
					//JSONデコード
					var option = JsonUtility.FromJson<Card.CardOption>(showCardList[i].option_json) ;
					cardOverAllData.SetValueData(showCardList[i].card_id , option.rare , option.brand , option.evolution_type , option.compatibility) ;
				}

        //テクスチャ読み込みを開始する
        LoadTextureAndSprite(cardOverAllData , i) ;
			}
			
			//全て読み込みが終わってから描画開始
			while(LoaderManager.IsLoading)
			{
				// Texture callbacks fill exchangeCardDatas asynchronously, so drawing waits until
				// the loader reports nothing pending.
				yield return null;
			}

			// Object 0 is the centre, 3 the left and 1 the right, matching centerObjIdx 0 and
			// centerBackObjIdx 2.
			this.SetTexture(0 , this.centerIdx) ;
			this.SetTexture(3 , this.leftIdx) ;
			this.SetTexture(1 , this.rightIdx) ;
			
			this.exchangePointNumber.SetScore(this.exchangeCardDatas[centerIdx].point) ;
		}

		/// <summary>
		/// テクスチャとスプライトを入れ替える
		/// </summary>
		/// <param name="objIdx">cardObjと配列のインデックス番号</param>
		/// <param name="spriteDataIdx">交換情報配列のインデックス番号</param>
    /// <param name="isFront">テクスチャを表面にするか</param>
    private void SetTexture(int objIdx , int spriteDataIdx , bool isFront)
    {
      var data = this.cardObjs[objIdx] ;
      var spriteData = this.exchangeCardDatas[spriteDataIdx] ;
			// The chosen face is written back so the two-argument overload and the flip button see
			// it later.
			this.exchangeCardDatas[spriteDataIdx].isFront = isFront ;

			//現在表示状態のイメージと画像を全て見えなくしておく
      data.stampImage.gameObject.SetActive(false) ;
      data.messageImage.gameObject.SetActive(false) ;

      if(isFront)
      {
        data.cardImage.texture = spriteData.front ;
        //スプライトがnullの場合はスプライトを変更しない
        if(spriteData.message != null)
        {
          data.messageImage.gameObject.SetActive(true) ;
          data.messageImage.sprite = spriteData.message ;
        }
      }
      else
      {
        data.cardImage.texture = spriteData.back ;
        if(spriteData.stamp != null)
        {
          data.stampImage.gameObject.SetActive(true) ;
          data.stampImage.sprite = spriteData.stamp ;
        }
      }
    }

		/// <summary>
		/// orverroadメソッド
		/// 現在のisFrontの情報を元に表示テクスチャを変更する 
		/// </summary>
		/// <param name="objIdx">Object index.</param>
		/// <param name="spriteDataIdx">Sprite data index.</param>
    private void SetTexture(int objIdx , int spriteDataIdx)
    {
			bool flag = this.exchangeCardDatas[spriteDataIdx].isFront ;
      this.SetTexture(objIdx , spriteDataIdx , flag) ;
    }

		/// <summary>
		/// インデックス番号補正
		/// -の場合は最後の要素数を指すようにして
		/// 配列内の要素数になるまで循環させる
		/// </summary>
		/// <returns>補正された値 </returns>
		/// <param name="checkIdx">インデックス番号</param>
		/// <param name="arrayLen">配列数</param>
    private int CheckIndexCirculation(int checkIdx , int arrayLen)
    {
      if(checkIdx < 0)
      {
        // Any negative index maps to the last element and others wrap by modulo: with length 4, -1
        // gives 3 and 4 gives 0. Indices here only move by one, so -1 is the only negative value
        // that arrives.
        return arrayLen- 1 ;
      }

      return checkIdx % arrayLen ;
    }

		/// <summary>
		/// カードテクスチャとスタンプ、メッセージスプライトを
		/// AssetBundleから取得する
		/// 不正が有った場合はisSuccessLoadをfalseで上げる
		/// </summary>
		/// <param name="cardOverAllData">カードの情報</param>
		/// <param name="idx">交換リストの配列idx</param>
    private void LoadTextureAndSprite(CardOverAllData cardOverAllData , int idx)
    {
      // Each callback writes into the entry for the index it was given, whenever its load
      // completes.
      SingletonClass<CardDataManager>.Instance.LoadNormalSprites(cardOverAllData, (success) =>
      {
        if(success == true)
        {
          this.exchangeCardDatas[idx].message = SingletonClass<CardDataManager>.Instance.GetFrontStamp(cardOverAllData , Card.CardDataType.CardB) ;
          this.exchangeCardDatas[idx].stamp   = SingletonClass<CardDataManager>.Instance.GetBackStamp(cardOverAllData) ;
          
          this.exchangeCardDatas[idx].front   = cardOverAllData.Resource.NormalTexs.FrontTex ;
          this.exchangeCardDatas[idx].back    = cardOverAllData.Resource.NormalTexs.BackTex ;
        }
        else
        {
          // A failure only clears IsSuccessLoad; the entry keeps null textures and sprites, and
          // Load still draws once the loader is idle.
          this.isSuccessLoad = false ;
        }
      }) ;
		}
		#endregion
	}
}
