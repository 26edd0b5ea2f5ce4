/*
 * Shows the menu background on two RawImages: bgImage holds the current texture and bgImageClone a
 * copy of the previous one. Play copies the old texture, material and anchors to the clone and
 * puts the new texture on bgImage. A coroutine then fades bgImage's alpha along imageFadeCurve
 * over fadeTime before hiding the clone. Textures whose name contains "CP" switch to the chroma
 * material. SetChildren keeps instantiated background prefabs parented here, reusing name matches
 * and destroying the rest, and LoadBackGround builds an asset path from the selected menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class MenuBackGroundController : SingletonMonoBehaviour<MenuBackGroundController> {

	/// <summary>ピボットタイプ</summary>
	public enum PivotPoint : int {
		Top = 0,	// 上
		Middle,		// 中央
		Bottom,		// 下
	};

	/// <summary>クロマ書式</summary>
	private static readonly string formatCP = "MenuBackGround/{0}/{1}_CP";

	/// <summary>背景画像コンポーネント</summary>
	[SerializeField] private RawImage bgImage = null;

	/// <summary>背景画像クローンコンポーネント</summary>
	[SerializeField] private RawImage bgImageClone = null;

	[SerializeField] private AnimationCurve imageFadeCurve = null;
	[SerializeField] private float fadeTime = 0f;

	/// <summary>クロママテリアル</summary>
	[SerializeField] private Material chromaMaterial = null;

	/// <summary>通常マテリアル</summary>
	private Material normalMaterial = null;

	/// <summary>背景オブジェクトリスト</summary>
	private List<GameObject> bgObjectList = new List<GameObject>();

	/// <summary>初期化処理</summary>
	protected override void Awake() {
		base.Awake();
		// The scene's original material is kept so non-CP textures can return to it after the
		// chroma material was used.
		this.normalMaterial = bgImage.material;
	}

	/// <summary>テクスチャセット処理</summary>
	public void SetTexture(Texture bgTex, PivotPoint pivot, bool isDeleteObject = false) {
		// This overload always crossfades, even for a null or unchanged texture, then optionally
		// clears the children.
		this.Play(bgTex, pivot);

		if (isDeleteObject) {
			this.SetChildren(null);
		}
	}

	/// <summary>テクスチャセット処理</summary>
	public void SetTexture(
		Texture bgTex = null,
		bool isDeleteObject = false,
		bool isCrossFade = true,
		PivotPoint pivotType = PivotPoint.Middle) {

		// A null or unchanged texture returns at once, so isDeleteObject is not applied either.
		if(bgTex == null || 
		   bgImage.texture == bgTex) {
			return;
		}

		// A crossfade needs an active object to run its coroutine; otherwise the texture is
		// swapped instantly.
		if (isCrossFade && gameObject.activeSelf) {
			Play(bgTex, pivotType);
		}
		else {
			bgImage.texture = bgTex;
			// "CP" may appear anywhere in the name; e.g. both "Sky_CP" and "CPField" use the
			// chroma material.
			if(0 <= bgTex.name.IndexOf("CP")) {
				bgImage.material = chromaMaterial;
			}
			else {
				bgImage.material = normalMaterial;
			}
			this.SetPivot(pivotType);
		}

		if (isDeleteObject) {
			this.SetChildren(null);
		}
	}

	/// <summary>背景ロード</summary>
	public void LoadBackGround(string assetName, System.Action<string, Texture> finished = null) {

		// E.g. SelectMenu MenuTop and asset "Sky" give "MenuBackGround/MenuTop/Sky_CP". SelectMenu
		// is set before the new menu's Init, so calls during Init use the menu being loaded.
		var assetPath = string.Format(MenuBackGroundController.formatCP, 
									  Menu.SelectMenu.ToString(),
	                                  assetName);
		
		LoaderManager.LoadData<Texture>(assetPath, finished);
	}

	/// <summary>再生</summary>
	private void Play(Texture bgTex, PivotPoint pivot) {

		// クローン側にテクスチャ設定
		this.bgImageClone.texture          = bgImage.texture;
		// The clone copies material and placement so the old image looks unchanged while the new
		// one fades in over it.
		this.bgImageClone.material         = bgImage.material;
		RectTransform cloneRectTransform   = bgImageClone.gameObject.GetComponent<RectTransform>();
		RectTransform bgRectTransform      = bgImage.gameObject.GetComponent<RectTransform>();
		cloneRectTransform.anchorMin       = bgRectTransform.anchorMin;
		cloneRectTransform.anchorMax       = bgRectTransform.anchorMax;
		cloneRectTransform.anchoredPosition= bgRectTransform.anchoredPosition;

		// 背景側に渡されたテクスチャ設定
		this.bgImage.texture = bgTex;
		// bgTex may be null here; otherwise its name decides the material as in SetTexture.
		if(bgTex != null && 0 <= bgTex.name.IndexOf("CP")) {
			this.bgImage.material = chromaMaterial;
		}
		else {
			this.bgImage.material = normalMaterial;
		}

		// ピボット変更
		SetPivot(pivot);

		// Each call starts another coroutine; ones already running are not stopped.
		StartCoroutine(IterateSetTexture());
	}

	/// <summary>ピボット設定</summary>
	private void SetPivot(PivotPoint pivot) {
		var rectTransform = bgImage.gameObject.GetComponent<RectTransform>();
		// Half the height, e.g. 1200 gives 600; the offset moves the image inward from a top or
		// bottom anchor by that amount.
		float diff = rectTransform.sizeDelta.y * 0.5f;

		switch(pivot) {

		case PivotPoint.Top:
			rectTransform.anchorMin        = new Vector2(0f, 1f);
			rectTransform.anchorMax        = new Vector2(1f, 1f);
			rectTransform.anchoredPosition = new Vector2(0f, -diff);
			break;

		case PivotPoint.Middle:
			rectTransform.anchoredPosition = Vector2.zero;
			rectTransform.anchorMin        = new Vector2(0f, 0.5f);
			rectTransform.anchorMax        = new Vector2(1f, 0.5f);
			rectTransform.anchoredPosition = Vector2.zero;
			break;

		case PivotPoint.Bottom:
			rectTransform.anchorMin        = new Vector2(0f, 0f);
			rectTransform.anchorMax        = new Vector2(1f, 0f);
			rectTransform.anchoredPosition = new Vector2(0f, diff);
			break;
		}
	}

	/// <summary>クロスフェード</summary>
	private IEnumerator IterateSetTexture() {
		float time = 0f;

		// The clone shows the old image fully opaque for the whole fade.
		bgImageClone.gameObject.SetActive(true);
		bgImageClone.color = Color.white;

		while (time < fadeTime) {
			// Alpha follows the curve at normalized time; e.g. fadeTime 0.5 and time 0.25 evaluate
			// at 0.5. With fadeTime 0 the loop is skipped and the new image appears at once.
			float prog = imageFadeCurve.Evaluate(time / fadeTime);
			bgImage.color = new Color(1f, 1f, 1f , prog);
			time += Time.deltaTime;
			yield return null;
		}

		// When the fade ends, bgImage is opaque and the clone is emptied and hidden.
		bgImage.color      = Color.white;
		bgImageClone.color = Color.clear;
		bgImageClone.texture = null;
		bgImageClone.gameObject.SetActive(false);
	}

	/// <summary>対象の子オブジェクト設定処理</summary>
	public void SetChildren(GameObject[] newBgObjects = null) {
		// With nothing kept yet, every given prefab is instantiated; a null array adds nothing.
		if (bgObjectList.Count == 0) {
			if (newBgObjects != null) {
				foreach (var obj in newBgObjects) {
					GameObject newObj = Object.Instantiate<GameObject>(obj);
					newObj.transform.SetParent(this.transform);
					bgObjectList.Add(newObj);
				}
			}
		}
		else {
			if (newBgObjects != null && 0 < newBgObjects.Length) {
				List<GameObject> copyList = new List<GameObject>();

				foreach (var newObject in newBgObjects) {
					// Matching uses Contains because instantiated copies get "(Clone)" appended to
					// their names.
					GameObject sameObj =
						(from x in bgObjectList
							where x.name.Contains(newObject.name)
							select x).FirstOrDefault();

					if (sameObj != null) {
						// Prevents one kept object from being listed twice when several inputs
						// match it.
						if (!copyList.Contains(sameObj)) {
							copyList.Add(sameObj);
						}
					}
					else {
						GameObject newObj = Object.Instantiate<GameObject>(newObject);
						newObj.transform.SetParent(this.transform);
						copyList.Add(newObj);
					}
				}

				// Kept objects not matched by any new prefab are destroyed immediately.
				var willDeleteList = bgObjectList.Except(copyList).ToList();
				foreach (var delObject in willDeleteList) {
					Object.DestroyImmediate(delObject);
				}

				bgObjectList.Clear();
				bgObjectList = copyList;
			}
			else {
				// A null or empty array destroys every kept object.
				foreach (var bgObject in bgObjectList) {
					Object.DestroyImmediate(bgObject);
				}
				bgObjectList.Clear();
			}
		}
	}

	public List<Image> GetCanvasObject() {
		List<Image> imageList = new List<Image>();

		foreach(var bgObject in bgObjectList) {
			var canvasArray = bgObject.GetComponentsInChildren<Canvas>();
			foreach (var canvasObj in canvasArray) {
				var imageArray = canvasObj.gameObject.GetComponentsInChildren<Image>();
				foreach (var imageObj in imageArray) {
					imageList.Add(imageObj);
				}
			}
		}

		// Returns null rather than an empty list when no Image is found under any background
		// Canvas.
		return imageList.Count <= 0 ? null : imageList;
	}
		
	protected override void OnDestroy() {

		// Background objects are destroyed along with this controller, followed by the main
		// image's object.
		foreach(var bgObject in bgObjectList) {
			Object.DestroyImmediate(bgObject);
		}
		bgObjectList.Clear();

		Object.DestroyImmediate(bgImage.gameObject);
		Object.DestroyImmediate(bgImage);
		bgImage = null;

		base.OnDestroy();
	}
}
