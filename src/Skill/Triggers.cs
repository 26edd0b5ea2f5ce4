/*
 * Evaluates skill conditions. The constructor registers one checker per FireType and per
 * TriggerType, and IsFire and IsTrigger look up the checker and call it with a value and optional
 * compare values. The checkers read live state from singletons and static data: combo and perfect
 * counts, full-combo flags, the selected deck and the save data's bonus series.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Skill
{
	public class Triggers
	{
		// 各トリガールール処理
		private Dictionary<TriggerType, TriggerHandler> TriggerCheckers { get; set; }

		/// <summary>
		/// val is the rule's own parameter, such as a percentage or an interval. compares carries
		/// extra values, such as an evaluation or a deck card index.
		/// </summary>
		public delegate bool TriggerHandler( int val, params int[] compares );

		// 各発火条件ケース処理
		private Dictionary<FireType, TriggerHandler> FireCheckers { get; set; }

		public Triggers()
		{
			// フリーの発動条件
			FireCheckers = new Dictionary<FireType, TriggerHandler>();
			FireCheckers.Add( FireType.Always, IsAlways );
			// IsRandom treats val as a percent: 30 succeeds when Random.value is below 0.3, and 0
			// or less never succeeds.
			FireCheckers.Add( FireType.Random, IsRandom );
			// IsEveryCombo is true at positive combo counts that are multiples of val, so val 10
			// fires at 10, 20 and so on. val must be nonzero, because an integer remainder by zero
			// throws.
			FireCheckers.Add( FireType.EveryCombo, IsEveryCombo );
			FireCheckers.Add( FireType.EveryPerfect, IsEveryPerfect );
			FireCheckers.Add( FireType.FullCombo, IsFullCombo );
			FireCheckers.Add( FireType.FullPerfect, IsFullPerfect );
			// IsLessThanEvaluate succeeds when compares[0] is at most val, and IsMoreThanEvaluate
			// when val is at most compares[0]. Both return false for an empty compares.
			FireCheckers.Add( FireType.LessThanEvaluate, IsLessThanEvaluate );
			FireCheckers.Add( FireType.MoreThanEvaluate, IsMoreThanEvaluate );
			// IsMoreThanFanserRarity reads compares[0] without a length check, so it needs at
			// least one compare value.
			FireCheckers.Add( FireType.MoreThanFanserRarity, IsMoreThanFanserRarity );
			// The Match checkers use compares[0] as an index into the selected deck's cards and
			// are false when compares is empty. IsMatchSeries succeeds if any bonus series id
			// equals that card's SeriesId.
			FireCheckers.Add( FireType.MatchOshimen, IsMatchOshimen );
			FireCheckers.Add( FireType.MatchGenre, IsMatchGenre );
			FireCheckers.Add( FireType.MatchBrand, IsMatchBrand );
			FireCheckers.Add( FireType.MatchSeries, IsMatchSeries );
			FireCheckers.Add( FireType.SeriesComp, IsSeriesComp );
			FireCheckers.Add( FireType.MatchSeriesComp, IsMatchSeriesComp );

			// トリガーの発動条件
			TriggerCheckers = new Dictionary<TriggerType, TriggerHandler>();
			TriggerCheckers.Add( TriggerType.Random, IsRandom );
			TriggerCheckers.Add( TriggerType.EveryCombo, IsEveryCombo );
			TriggerCheckers.Add( TriggerType.EveryPerfect, IsEveryPerfect );
			TriggerCheckers.Add( TriggerType.LessThanEvaluate, IsLessThanEvaluate );
			TriggerCheckers.Add( TriggerType.MoreThanEvaluate, IsMoreThanEvaluate );
			TriggerCheckers.Add( TriggerType.MoreThanFanserRarity, IsMoreThanFanserRarity );
		}

		//-----条件分岐-----//

		public bool IsTrigger( TriggerType type, float val, params float[] compares )
		{
			bool result = false;

			// Timer bypasses the table and uses the float values: it succeeds while val is below
			// compares[0], which must exist.
			if( type == TriggerType.Timer )
			{
				result = IsTimer( val, compares[ 0 ] );
			}
			else if( TriggerCheckers.ContainsKey( type) == true )
			{
				// Other values are truncated to int, so 2.9 becomes 2. A type with no registered
				// checker leaves the result false.
				result = TriggerCheckers[ type ].Invoke( (int)val, System.Array.ConvertAll( compares, ( v => (int)v ) ) );
			}

			return result;
		}

		public bool IsFire( FireType type, int val, params int[] compares )
		{
			// Unlike IsTrigger, a FireType missing from the table makes this lookup throw
			// KeyNotFoundException.
			return FireCheckers[ type ].Invoke( val, compares );
		}

		//-----発火処理-----//

		// 常に発動
		private bool IsAlways( int val, int[] compares ) { return true; }

		//-----トリガー処理-----//

		// 一定のゲーム開始後経過した地点で発動
		private bool IsTimer( float timer, float progress ) { return (timer < progress); }

		// 一定の確率で発動
		private bool IsRandom( int val, int[] compares ) { return ( Random.value < ( val * 0.01f ) ); }

		// 一定コンボ数毎に発動
		private bool IsEveryCombo( int val, int[] compares ) { return ( 0 < SingletonMonoBehaviour< LiveMain >.Instance.ComboCount && ( SingletonMonoBehaviour< LiveMain >.Instance.ComboCount % val == 0 ) ); }

		// 一定パーフェクト数毎に発動
		private bool IsEveryPerfect( int val, int[] compares ) { return ( 0 < SingletonMonoBehaviour< LiveMain >.Instance.PerfectCount && ( SingletonMonoBehaviour< LiveMain >.Instance.PerfectCount % val == 0 ) ); }

		// 現在の判定が指定値以下の場合発動
		private bool IsLessThanEvaluate( int val, int[] compares ) { return ( 0 < compares.Length && ( compares[ 0 ] <= val ) ); }

		// 現在の判定が指定値以上の場合発動
		private bool IsMoreThanEvaluate( int val, int[] compares ) { return ( 0 < compares.Length && ( val <= compares[ 0 ] ) ); }

		//-----発動条件分岐-----//

		// フルコンボ時
		private bool IsFullCombo( int val, int[] compares ) { return LiveData.IsFullCombo; }

		// フルパーフェクト時
		private bool IsFullPerfect( int val, int[] compares ) { return LiveData.IsFullPerfect; }

		// ファンサーの希少度以上の場合発動
		private bool IsMoreThanFanserRarity( int val, int[] compares ) { return ( val <= compares[ 0 ] ); }

		// 推しメンが居る
		private bool IsMatchOshimen( int val, int[] compares ) { return (0 < compares.Length && SingletonClass< DeckDataManager >.Instance.GetSelectDeckCards()[ compares[ 0 ] ].IsMatchOshimen); }

		// ジャンル条件
		private bool IsMatchGenre( int val, int[] compares ) { return ( 0 < compares.Length && SingletonClass< DeckDataManager >.Instance.GetSelectDeckCards()[ compares[ 0 ] ].Values.Genre == LivePlayData.SaveData.Genre ); }

		// ブランド条件
		private bool IsMatchBrand( int val, int[] compares ) { return ( 0 < compares.Length && SingletonClass< DeckDataManager >.Instance.GetSelectDeckCards()[ compares[ 0 ] ].Values.Brand == LivePlayData.SaveData.Brand ); }

		// シリーズ条件
		private bool IsMatchSeries( int val, int[] compares )
		{
			bool result = false;

			// ボーナス対象シリーズが設定されているか
			if( 0 < compares.Length && LivePlayData.SaveData.BonusSeriesIds != null )
			{
				// 対象シリーズID
				foreach( int id in LivePlayData.SaveData.BonusSeriesIds )
				{
					result |= id == SingletonClass< DeckDataManager >.Instance.GetSelectDeckCards()[ compares[ 0 ] ].Values.SeriesId;
				}
			}

			return result;
		}

		// シリーズコンプ時
		private bool IsSeriesComp( int val, int[] compares ) { return SingletonClass< DeckDataManager >.Instance.SelectDeck.IsSeriesComp; }

		// シリーズコンプ条件
		private bool IsMatchSeriesComp( int val, int[] compares )
		{
			bool result = false;

			//デッキがシリーズコンプし、且つ、ボーナス対象シリーズが設定されているか
			if( SingletonClass< DeckDataManager >.Instance.SelectDeck.IsSeriesComp &&
				LivePlayData.SaveData.BonusSeriesIds != null &&
				0 < LivePlayData.SaveData.BonusSeriesIds.Length )
			{
				// 対象シリーズID
				foreach( int id in LivePlayData.SaveData.BonusSeriesIds )
				{
					result |= id == SingletonClass< DeckDataManager >.Instance.SelectDeck.SeriesCompId;
				}
			}

			return result;
		}
	}
}
