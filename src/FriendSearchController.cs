/*
 * Runs the friend search area: Init either reruns the last stored search and reopens its result
 * list, or clears all stored terms and calls refreshList. The ID and name fields filter input as
 * it is typed and enable their buttons, and a click runs SearchUser, which builds a
 * FriendSearchList, stores the terms on a non-empty result and opens the list in a popup. The list
 * and its window are held in static fields so CloseListWindow can close them from another screen,
 * as the friend room does when it loads.
 */
using System;
using VELBEVEX;
using UniRx;
using UniRx.Triggers;
using VELBEVEX.Network;
using UnityEngine;
using UnityEngine.UI;

public class FriendSearchController : MonoBehaviour {
	[SerializeField]
	private Button searchIdButton;
	[SerializeField]
	private Button searchNameButton;
	[SerializeField]
	private InputField inputIdField;
	[SerializeField]
	private InputField inputNameField;
	[SerializeField]
	private FriendSearchList searchListPop;

	[SerializeField]
	private Sprite searchListTitle;

	private bool isInitFinied;
    private string prevName = string.Empty;
	private string searchIdText;
	private string searchNameText;

	/// <summary>
	/// Kept across instances; Init reuses them when Friend.isRemainSetting is true.
	/// </summary>
	private static string remainId;
	private static string remainName;

	/// <summary>
	/// Static so that CloseListWindow, which has no instance, can close and destroy the open list.
	/// </summary>
	private static FriendSearchList listPop;
	private static PopupWindow listWindow;

	private System.Action refreshList;

    // 入力制限
    private int MaxNicknameCount {
        // Read from BasicData on every access, so the name limit follows the loaded default asset.
        get {
            var basic = SingletonClass<GameData>.Instance.DefaultAsset.GetData<BasicData>();
            return basic.MaxNicknameCount;
        }
    }

	// init
	public void Init(Action refreshListEvent, Action initFinished ){
		refreshList = refreshListEvent;

		// When the stored search finds results, init is reported finished before the list opens;
		// on an error or an empty result, init still finishes but no list opens.
		if( Friend.isRemainSetting == true ) {
			searchIdText = remainId;
			searchNameText = remainName;
            SetSearchArea();
			SearchUser( searchIdText, searchNameText, delegate {
                isInitFinied = true;
                initFinished();
				OpenSearchList();

			}, delegate {
                isInitFinied = true;
                initFinished();
			} );

		}else {
            searchIdText = string.Empty;
			searchNameText = string.Empty;
			remainId = string.Empty;
			remainName = string.Empty;

			SetSearchArea();
			refreshList();
			isInitFinied = true;
			initFinished();
		}
    }
    
    /// <summary>検索エリア設定</summary>
    private void SetSearchArea() {
        inputIdField.text = searchIdText;
        inputNameField.text = searchNameText;

        // Button subscriptions are added only before init completes, so a later call just
        // refreshes the field text.
        if (isInitFinied == false) {
            SetSearchInputField();
            searchIdButton.OnClickAsObservable().Subscribe(x => {
                Search(searchIdText, string.Empty);
            }).AddTo(gameObject);
            searchNameButton.OnClickAsObservable().Subscribe(x => {
                Search(string.Empty, searchNameText);
            }).AddTo(gameObject);
        }
    }

    /// <summary>入力フィールドの設定</summary>
    private void SetSearchInputField() {
        inputIdField.OnValueChangedAsObservable().Subscribe(text => {
            // IDs are cut to 12 characters and the button is enabled only at exactly 12, e.g. 11
            // typed characters leave it disabled.
            if ( 12 < text.Length ) {
                text = text.Substring ( 0, 12 );
            }

            searchIdButton.interactable = ( 12 == text.Length );
            inputIdField.text = text;
            searchIdText = text;
        }).AddTo(gameObject);

        inputNameField.OnValueChangedAsObservable().Subscribe(text => {
            if ( 0 < text.Length ) {
                LHDebug.Log("*** input name: " + text);
                // The text is cut to MaxNicknameCount, and if either check below reports a match
                // the whole value reverts to prevName, e.g. typing a rejected character after
                // "abc" leaves "abc".
                if (MaxNicknameCount < text.Length) {
                    text = text.Substring(0, MaxNicknameCount);
                }

                bool isError = false;
                // 漢字など　長さ制限は取る方向
                if (InputStringUtility.CheckPattern(text)) {
                    isError = true;
                }
                if (InputStringUtility.CheckSurrogate(text)) {
                    isError = true;
                }

                // 入力がだめなら直前の状態に
                if (isError) {
                    text = prevName;
                }
            }
            // An empty name disables the button; writing text back to the field makes truncations
            // and reverts visible.
            searchNameButton.interactable = ( 0 < text.Length );
            inputNameField.text = text;
            searchNameText = text;
            prevName = text;
        }).AddTo(gameObject);
    }

	// 検索
	private void Search( string id, string name ){
		string userCode = SingletonClass<GameData>.Instance.UserData.UserCode;
		// A search for the caller's own code shows a message instead of a list.
		if( id == userCode ) {
			var msgFormat = TextManager.Get( TextType.FriendException.SearchIDMine );
			var msg = string.Format( msgFormat );
			PopupWindowManager.Open(msg, delegate { }, null, null, PopupWindow.ButtonSpriteType.Close, PopupWindow.SizeType.Small);
		} else {
			SearchUser( id, name, delegate {
				OpenSearchList ();
			} );
		}
    }

	// リスト表示
	public void SearchUser( string id, string name, Action completeEvent = null, Action errorEvent = null ){

		listPop = Instantiate(searchListPop);
		listPop.Init(id, name, ( bool noListFlag ) => {
            // No results means no stored search and only the error callback runs. The list instance
            // stays assigned to listPop.
            if (noListFlag) {
                if (errorEvent != null) {
                    errorEvent();
                }
                return;
            }
            searchIdText = id;
            searchNameText = name;
            remainId = id;
			remainName = name;

            if (completeEvent != null) {
                completeEvent();
            }

        }, ( NetworkError error ) => {
			// On a network error the new list is destroyed before the error handler runs, and
			// errorEvent follows.
			Destroy(listPop.gameObject);
			NwErrorProcess.Analyze(error);

			if( errorEvent != null ) {
				errorEvent();
			}
			
		} );
    }

	private void OpenSearchList(){
		var title   = searchListTitle;
		var content = listPop.gameObject;
		// 絶対使わないけど、ちゃんと消しておく
        listWindow = PopupWindowManager.OpenCustom(content, okEvent: delegate {
            // Closing with OK ends the stored search state: the flag is cleared and the list's
            // stored values are reset before it is destroyed.
            Friend.isRemainSetting = false;
            listPop.ResetRemainValue();
            Destroy(listPop.gameObject);
			listWindow = null;
			listPop = null;
        }, titleSprite: title);

		listPop.SetScrollValue();
	}

	// to static
	public static void CloseListWindow(){
		if( listWindow != null ) {
			// Stores the list's values before closing so a later Init can restore them; the list
			// is destroyed only in the close callback.
			listPop.SetRemainValue();
			listWindow.Close( delegate {
				Destroy(listPop.gameObject);
				listWindow = null;
				listPop = null;
			} );
		}
	}
}
