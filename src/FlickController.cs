/*
 * Detects flicks that start on one chosen 2D collider and reports their direction. SetFlickAction
 * must be called first. It resolves the camera, builds default press and release streams, and
 * subscribes to them. A press on the collider records its start point. The release compares the
 * movement with each FlickThreshold and passes the first match to flickEvent. A press held longer
 * than frameCount frames is discarded. IsOutSideConditions suppresses both press and release
 * handling.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public enum DirType{
	None,
	Up,
	Down,
	Left,
	Right,
	Original
}

public class FlickController : MonoBehaviour {

	#region field

	private Camera targetCamera;
	[SerializeField]
	private CameraType cameraType;
	[SerializeField]
	private LayerMask layerMask;
	[SerializeField]
	private GameObject colliderObject;
	[SerializeField]
	private FlickThreshold[] flickThresholds;

	[SerializeField] private int frameCount = 20;
	private bool isDown;
	private System.IDisposable downStream;
	private System.IDisposable upStream;

	#endregion


	#region property

	/// <summary>
	/// タッチ開始イベント
	/// </summary>
	/// <value>The down stream.</value>
	public IObservable<Unit> DownStream {private get; set;}

	/// <summary>
	/// タッチ終了イベント
	/// </summary>
	/// <value>The up stream.</value>
	public IObservable<Unit> UpStream {private get; set;}
		
	/// <summary>
	/// 一連の処理が終了した後に渡すイベント
	/// </summary>
	/// <value>The flick event.</value>
	public System.Action<DirType> flickEvent{ get; set; }

	/// <summary>
	/// 外部から機能を変更するためのフラグ
	/// </summary>
	/// <value><c>true</c> if is outside stop; otherwise, <c>false</c>.</value>
	public bool IsOutSideConditions{ get; set; }

	#endregion

	#region ライフサイクル

	private void Awake(){
		//CameraTypeがNoneじゃない場合はメニューの管理クラスからカメラを参照する
		if (cameraType != CameraType.None) {
			targetCamera = SingletonMonoBehaviour<MenuCameraManager>.Instance.GetCamera (cameraType);
		}
	}

	private void OnDestroy(){
		if (downStream != null) {
			downStream.Dispose ();
			DownStream = null;
		}

		if (upStream != null) {
			upStream.Dispose ();
			UpStream = null;
		}
	}

	#endregion

		
	/// <summary>
	/// Sets the flick action.
	/// </summary>
	public void SetFlickAction(){
		//CameraTypeがNoneじゃない場合はメニューの管理クラスからカメラを参照する
		if (cameraType != CameraType.None) {
			targetCamera = SingletonMonoBehaviour<MenuCameraManager>.Instance.GetCamera (cameraType);
		}

		// カメラがnullのとき(Menu以外で実行、もしくはエラー)
		if (targetCamera == null) {
			// Falls back to the main camera when cameraType is None or no menu camera was
			// returned.
			targetCamera = Camera.main;
		}

		// The defaults read mouse button 0. A stream assigned before this call is kept, so other
		// input sources can drive the flick.
		if (DownStream == null) {
			DownStream = this.UpdateAsObservable()
				.TakeUntilDestroy(gameObject)
				.Where(_ => Input.GetMouseButtonDown(0));
		}

		if (UpStream == null) {
			UpStream = this.UpdateAsObservable()
				.TakeUntilDestroy(gameObject)
				.Where(_ => Input.GetMouseButtonUp(0));
		}


		//引数
		int cnt = 0;
		// These locals are shared by the three subscriptions below, and flickParamReset returns
		// them to the idle state.
		Vector3 downPosition = Vector3.zero, upPosition = Vector3.zero;

		System.Action flickParamReset = () => {
			isDown = false;
			cnt = 0;
			downPosition = Vector3.zero;
			upPosition = Vector3.zero;
		};

		//押したとき
		downStream = DownStream
			.Where(_ => !IsOutSideConditions && !isDown)
			.Subscribe(_ => {
				Collider2D hit = GetHitCollider(Input.mousePosition);

				if (IsHit(hit)) {
					downPosition = Input.mousePosition;
					isDown = true;
				}
			})
			.AddTo(gameObject);

		//離したとき
		upStream = UpStream
			.Where(_ => !IsOutSideConditions && isDown)
			.Subscribe(_ => {
				upPosition = Input.mousePosition;

				Vector3 delta = upPosition - downPosition;

				Vector3 dir = delta.normalized;
				// This is the squared length in pixels, so a threshold distance of 20 means about
				// 4.5 pixels of travel.
				float dis = delta.sqrMagnitude;

				DirType dirType = DirType.None;
				// Thresholds are tried in array order, and the first one that matches wins.
				foreach (var flickThreshold in flickThresholds) {
					dirType = flickThreshold.GetFlickType(dir, dis);
					if (dirType != DirType.None)
						break;
				}

				if (dirType != DirType.None && flickEvent != null)
					flickEvent (dirType);

				flickParamReset();
			})
			.AddTo(gameObject);

		//一連の流れを引数
		this.UpdateAsObservable ()
			.Where (unit => isDown)
			.Subscribe (unit => {
				cnt++;

				//一定フレーム経過したらフリック初期化
				if (cnt > frameCount) {
					flickParamReset ();
				}
			})
			.AddTo (gameObject);			
	}

	public Collider2D GetHitCollider(Vector3 mousePosition) {
		// Converts the screen point to world space through the camera ray's origin and returns a
		// collider on layerMask at that point, or null.
		return Physics2D.OverlapPoint
			( (Vector2)targetCamera.ScreenPointToRay(mousePosition).origin, layerMask.value);
	}

	public bool IsHit(Collider2D hit){
		// Matches by name, so any collider whose object is named like colliderObject counts as a
		// hit.
		return hit != null ? hit.name.Equals (colliderObject.name) : false;
	}

	[System.Serializable]
	private class FlickThreshold{

		[SerializeField]
		private DirType dirType;
		[SerializeField]
		private float originalAngle;
		[SerializeField]
		private float distance = 20;		
		[SerializeField, Range(0, 45)]
		private float angle = 45;
		[SerializeField]
		private Vector3 originalDir = Vector3.zero;

		private Vector3 Dir{
			get{
				Vector3 dir = new Vector3();

				switch (dirType) {
				case DirType.Down:
					dir = Vector3.down;
					break;
				case DirType.Up:
					dir = Vector3.up;
					break;
				case DirType.Left:
					dir = Vector3.left;
					break;
				case DirType.Right:
					dir = Vector3.right;
					break;
				case DirType.Original:
					dir = originalDir;
					break;
				}
					
				return dir;
			}
		}

		/// <summary>
		/// Example: a drag of (30, 10) has a squared distance of 1000, which is above 20, and is
		/// about 18.4° from right, which is under 45, so a Right threshold returns Right. Original
		/// thresholds use originalAngle instead of the 0–45 angle.
		/// </summary>
		public DirType GetFlickType(Vector3 dir, float distance){
			if (dirType != DirType.Original) {
				if (distance > this.distance && angle > Vector2.Angle (dir, Dir)) {
					return dirType;
				}
			} else {
				if (distance > this.distance && originalAngle > Vector2.Angle (dir, Dir)) {
					return dirType;
				}
			}

			return DirType.None;
		}
	}

}
