/*
 * Turns a face model's irises, and its eyes when present, toward a gaze point, either by following
 * the main camera or by applying explicit angles. Init must run first. It finds the parts by name
 * among the face model's children, records their rest rotations and seeds the per-part angle
 * cache. SetTarget picks the mode and smoothing speed. FollowTarget then eases the gaze point
 * toward the camera, while SetDirection blends from the cached angles, so either path continues
 * from the last pose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 視線を制御するクラス
/// </summary>
public class EyeController : MonoBehaviour
{

    private Transform headTarget;
    private Transform rightIris;
    private Transform leftIris;
    private Transform rightEye;
    private Transform leftEye;
    private Transform target;

    private Vector2 eyeRangeX;
    private Vector2 eyeRangeY;
    private float irisMoveRate;

    private readonly string rightIrisName = "RightIris_BB";
    private readonly string leftIrisName = "LeftIris_BB";
    private readonly string rightEyeName = "RightEye_BB";
    private readonly string leftEyeName = "LeftEye_BB";

    [SerializeField]
    private float defaultLerpSpeed = 0.25f;
    [SerializeField]
    private float[] changeLerpSpeeds = { 0.25f, 0.0625f, 0.015f };

    [SerializeField]
    private float eyeMoveRate = 0.5f;

    private float lerpSpeed;
    private bool isChanging;
    private Vector3 targetPosition;

    private Quaternion rightIrisDefaultRot;
    private Quaternion leftIrisDefaultRot;
    private Quaternion rightEyeDefaultRot;
    private Quaternion leftEyeDefaultRot;

    private bool isTarget;
    public bool IsTarget
    {
        get { return isTarget; }
    }

    /// <summary>
    /// Holds the last applied pitch/yaw offset for each part. CalcDirection lerps from these
    /// values, so both rotation paths must keep them current.
    /// </summary>
    private Dictionary<Transform, Vector2> prevAngles = new Dictionary<Transform, Vector2>();

    public void Init(FaceModel faceModel)
    {
        rightIris = faceModel.Childs.FirstOrDefault(c => c.name == rightIrisName);
        leftIris = faceModel.Childs.FirstOrDefault(c => c.name == leftIrisName);
        rightEye = faceModel.Childs.FirstOrDefault(c => c.name == rightEyeName);
        leftEye = faceModel.Childs.FirstOrDefault(c => c.name == leftEyeName);

        // The right iris's parent serves as the head frame for every offset, so both irises must
        // be found. Missing eyes are tolerated and are skipped by null checks later.
        headTarget = rightIris.parent;
        target = Camera.main.transform;

        // Dictionary.Add throws on an existing key, so Init can only run once per instance.
        prevAngles.Add(rightIris, Vector2.zero);
        prevAngles.Add(leftIris, Vector2.zero);

        rightIrisDefaultRot = rightIris.localRotation;
        leftIrisDefaultRot = leftIris.localRotation;

        if(rightEye != null)
        {
            rightEyeDefaultRot = rightEye.localRotation;
            prevAngles.Add(rightEye, Vector2.zero);
        }

        if(leftEye != null)
        {
            leftEyeDefaultRot = leftEye.localRotation;
            prevAngles.Add(leftEye, Vector2.zero);
        }

        eyeRangeX = faceModel.EyeRangeX;
        eyeRangeY = faceModel.EyeRangeY;
        irisMoveRate = faceModel.EyeMoveRate;
    }

    public enum ChangeType
    {
        Quickly,
        Normal,
        Slowly,
        Immediately,
        Sync,
    }

    public void SetTarget(bool isTarget, ChangeType changeType = ChangeType.Normal)
    {
        this.isTarget = isTarget;

        if(this.isTarget)
        {
            if (changeType != ChangeType.Immediately && changeType != ChangeType.Sync)
            {
                lerpSpeed = changeLerpSpeeds[(int)changeType];
                // Starts the eased gaze from the rest point 5 units along the head's -forward
                // axis, which is the direction CalcRotation treats as zero offset. By enum index,
                // Quickly uses 0.25, Normal 0.0625 and Slowly 0.015.
                targetPosition = headTarget.transform.position + headTarget.transform.forward * -5f;
                isChanging = true;
            }
            else
            {
                targetPosition = target.position;
            }
        }
        else
        {
            // Immediately has no entry in changeLerpSpeeds, so it moves straight to the new angle.
            lerpSpeed = changeType == ChangeType.Immediately ? 1f : changeLerpSpeeds[(int)changeType];
        }
    }

    public void FollowTarget()
    {
        // 視線のターゲットに到達したら通常の速度に変更
        if (isChanging && (targetPosition - target.position).sqrMagnitude < 0.1f)
        {
            lerpSpeed = defaultLerpSpeed;
            isChanging = false;
        }

        // Closes lerpSpeed of the remaining gap on each call; for example, 0.25 covers a quarter
        // of it per frame. The squared-distance test above (0.1, about 0.32 units) ends a slow
        // transition and restores the default speed.
        targetPosition = Vector3.Lerp(targetPosition, target.position, lerpSpeed);

        CalcRotation(rightIris, targetPosition, rightIrisDefaultRot);
        CalcRotation(leftIris, targetPosition, leftIrisDefaultRot);
        CalcRotation(rightEye, targetPosition, rightEyeDefaultRot, eyeMoveRate);
        CalcRotation(leftEye, targetPosition, leftEyeDefaultRot, eyeMoveRate);
    }

    private void CalcRotation(Transform obj, Vector3 targetPos, Quaternion defaultLocalRot, float rate = 1f)
    {
        if (obj == null) return;

        obj.LookAt(targetPos);
        // Measures the offset from the head's -forward axis to the direction that LookAt just gave
        // the part.
        Quaternion deltaRot = Quaternion.FromToRotation(-headTarget.forward, obj.forward);
        Vector3 rotOfs = deltaRot.eulerAngles;

        //if Euler is 180 or above, Euler - 360.
        rotOfs.x = (rotOfs.x < 180) ? rotOfs.x : rotOfs.x - 360;
        // Maps both Euler results from 0..360 into -180..180 so that clamping works, e.g. an x of
        // 350 becomes -10.
        rotOfs.y = (rotOfs.y < 180) ? rotOfs.y : rotOfs.y - 360;

        // Scales by the model's rate, then clamps pitch (x) to eyeRangeY and yaw (y) to eyeRangeX,
        // then applies rate (eyeMoveRate for eyes, 1 for irises). For example, -10 × 0.5 = -5,
        // which is kept if inside the range and becomes -2.5 for an eye.
        rotOfs *= irisMoveRate;
        //if angle is over Range, angle = Range.
        rotOfs.x = Mathf.Clamp(rotOfs.x, eyeRangeY.x, eyeRangeY.y) * rate;
        rotOfs.y = Mathf.Clamp(rotOfs.y, eyeRangeX.x, eyeRangeX.y) * rate;
        rotOfs.z = 0f;

        prevAngles[obj] = rotOfs;

        Quaternion targetRot = Quaternion.Euler(rotOfs);
        // Replaces LookAt's result with the offset applied in world space on top of the head
        // rotation and the part's recorded rest rotation.
        obj.rotation = targetRot * headTarget.rotation * defaultLocalRot;

    }

    public void SetDirection(Vector2 angle)
    {
        CalcDirection(rightIris, angle, rightIrisDefaultRot);
        CalcDirection(leftIris, angle, leftIrisDefaultRot);
        CalcDirection(rightEye, angle, rightEyeDefaultRot, eyeMoveRate);
        CalcDirection(leftEye, angle, leftEyeDefaultRot, eyeMoveRate);
    }

    private void CalcDirection(Transform obj, Vector2 angle, Quaternion defaultRot, float rate = 1f)
    {
        if (obj == null) return;

        // Blends from the stored angle toward the requested one by lerpSpeed, then scales by rate.
        // The scaled value is what gets stored.
        angle = Vector2.Lerp(prevAngles[obj], angle, lerpSpeed) * rate;
        Quaternion targetRot = Quaternion.Euler(angle);
        obj.rotation = targetRot * headTarget.rotation * defaultRot;
        prevAngles[obj] = angle;
    }
}
