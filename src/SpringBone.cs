/*
 * Simulates the tip of a bone with position Verlet integration and turns the bone to point at that
 * tip. Each update applies stiffness along the bone axis, drag, and a constant force. The tip is
 * then held at the rest length from the bone and pushed out of any overlapping SpringCollider
 * spheres. UpdateSpring is meant to be called each frame by a driver such as SpringManager. Reset
 * puts the tip back at the child and restarts a 30-update hold during which the rotation is not
 * applied.
 */
using UnityEngine;

public class SpringBone : MonoBehaviour
{
	public Transform child;
	// グラビティに似た吸収力 垂直下向きに
	public Vector3 boneAxis = new Vector3(0.0f, 1.0f, 0.0f);
	// 半径がsphereColiderの大きさに作用する
	public float radius = 0.5f;
	// 軌道修正の作用具合 値が大きいほどキレ良く修正 過大な値は発狂
	public float stiffnessForce = 0.02f;
	// 軌道修正の減衰力
	public float dragForce = 0.01f;
	// 強制的に力を加える 重いものも動くように
	public Vector3 springForce = new Vector3(0.0f, -0.05f, 0.0f);
	public SpringCollider[] colliders;
	/// <summary>
	/// Rest distance from this bone to its child, captured in Start; the tip is always projected
	/// back to this distance.
	/// </summary>
	private float springLength;
	/// <summary>
	/// Rest local rotation captured in Awake; each simulated step starts from it so rotations do
	/// not pile up.
	/// </summary>
	private Quaternion localRotation;
	private Transform trs;
	private Vector3 currTipPos;
	private Vector3 prevTipPos;

    // ゲーム開始直後はシェイクしないように停止させるカウント
    private int waitCount = 30;

	/// 
	/// 各値初期化
	/// 
	void Awake ()
	{
        trs = transform;
        localRotation = transform.localRotation;

        //iPhone62/iPhone6Sあたりで60フレームの補正をかける
        float adjust = Application.targetFrameRate / 60.0f;
        float pow = Mathf.Pow(adjust, 1.5f);
        springForce = springForce / pow;
        stiffnessForce = stiffnessForce / pow;
        dragForce = dragForce / pow;
    }

	void Start ()
	{
		springLength = Vector3.Distance(trs.position, child.position);
		prevTipPos = currTipPos = child.position;
	}

    /// 
    /// Reset position.
    /// 
    public void Reset()
    {
        if (child != null)
        {
            //timeScaleが0でもprevTipPosとcurrTipPosを同値にしたいのでIf外に出す
            prevTipPos = currTipPos = child.position;
        }
        waitCount = 30;
    }

    /// メイン処理
    /// 
    public void UpdateSpring ()
	{
        Vector3 force=Vector3.zero;
        // When deltaTime is zero (paused), the simulation is skipped but the bone is still turned
        // toward the stored tip.
        if (0.0f < Time.deltaTime)
		{
			trs.localRotation = Quaternion.identity * localRotation;
            // Each force is divided by dt² here and multiplied by dt² in the integration step. The
            // per-step displacement is therefore stiffness along the axis, plus drag times (prev −
            // curr), plus springForce, whatever the frame time.
            float time = Time.deltaTime * Time.deltaTime;
            force = trs.rotation * (boneAxis * stiffnessForce) / time;
			force += (prevTipPos - currTipPos) * dragForce / time;
			force += springForce / time;

			Vector3 temp = currTipPos;
			// Verlet step: new tip = current + (current − previous) + force·dt², so velocity comes
			// only from the two stored positions.
			currTipPos = currTipPos - prevTipPos + currTipPos + force * time;
			currTipPos = ((currTipPos - trs.position).normalized * springLength) + trs.position;

			for (int i = 0; i < colliders.Length; i++)
			{
				// An overlapping tip is moved along the collider-to-tip direction to exactly
				// touching distance, then reprojected to the rest length. Colliders are handled in
				// array order, so a later one can move the tip back toward an earlier one.
				if (Vector3.Distance(currTipPos, colliders[i].transform.position) <= radius + colliders[i].radius)
				{
                    Vector3 normal = (currTipPos - colliders[i].transform.position).normalized;
					currTipPos = colliders[i].transform.position + (normal * (radius + colliders[i].radius));
					currTipPos = ((currTipPos - trs.position).normalized * springLength) + trs.position;
				}
			}
			prevTipPos = temp;
		}

		Vector3 c = trs.TransformDirection(boneAxis);
		// Rotation that takes the bone's current axis direction onto the direction from the bone
		// to the simulated tip.
		Quaternion c2t = Quaternion.FromToRotation(c, currTipPos - trs.position);

        // During the first 30 updates after start or Reset, the tip is simulated but the bone is
        // not rotated.
        if(waitCount <= 0)
        {
			//トランスフォームの姿勢に足しこんでいく
			trs.rotation = c2t * trs.rotation;
		}
        else
        {
            waitCount--;
        }
	}
}
