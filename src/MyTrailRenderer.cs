/*
 * Draws a camera-facing ribbon behind the object from a time-limited history of its positions.
 * Init stores the first sample, creates a separate root object with a MeshFilter and MeshRenderer,
 * and subscribes UpdateTrail to LateUpdate while the live is not paused. Each update drops expired
 * samples, appends the current position when it moved, flattens every sample onto one depth plane
 * seen from the rhythm camera, and rebuilds the strip mesh. The renderer object is destroyed
 * together with this component.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class MyTrailRenderer : MonoBehaviour
{
    /// <summary>
    /// A sampled position plus the Time.time at which it was taken; ElapsedTime is its age at the
    /// current frame.
    /// </summary>
    private struct PositionData
    {
        public Vector3 position;
        public float time;

        public PositionData(Vector3 pos, float time)
        {
            position = pos;
            this.time = time;
        }

        public float ElapsedTime { get { return Time.time - time; } }
    }

    private const string objName = "[MyTrailRenderer]RendererGameObject";

    /// <summary>
    /// Lives at the scene root, not under this object, so the mesh built from world positions is
    /// not moved again by this object's transform.
    /// </summary>
    private GameObject rendererGobj;
    private MeshFilter meshFilter;
    /// <summary>
    /// Ordered oldest first, since samples are only appended; index 0 is the tail end of the trail.
    /// </summary>
    private List<PositionData> positions = new List<PositionData>();

    private float lifeTime = 5f;
    private float startWidth = 1f;
    private float endWidth = 1f;

    public float LifeTime { get { return lifeTime; } }

    public bool ReverseUV { get; set; }
    Camera TargetCamera { get { return SingletonMonoBehaviour<RhythmManager>.Instance.RhythmCamera; } }

    void OnDestroy()
    {
        if (rendererGobj != null)
            Object.Destroy(rendererGobj.gameObject);
    }

    /// <summary>
    /// Must be called before any update, because it creates meshFilter and the first sample that
    /// UpdateTrail relies on.
    /// </summary>
    public void Init(float lifeTime, float width, Material material)
    {
        this.lifeTime = lifeTime;
        // Start and end width are set equal here, so the Lerp in UpdateTrail yields a constant
        // width.
        startWidth = endWidth = width;

        positions.Add(new PositionData(transform.position, Time.time));

        rendererGobj = new GameObject(objName);
        rendererGobj.transform.SetParent(null);
        rendererGobj.layer = gameObject.layer;

        meshFilter = rendererGobj.AddComponent<MeshFilter>();
        var meshRenderer = rendererGobj.AddComponent<MeshRenderer>();
        meshRenderer.sharedMaterial = material;

        // TakeWhile ends the subscription once this component is destroyed. Paused frames are
        // skipped, so the trail freezes, but samples still age by Time.time and may all expire
        // together after a long pause.
        this.LateUpdateAsObservable()
            .TakeWhile(_ => this != null)
            .Where(_ => !SingletonMonoBehaviour<LivePause>.Instance.IsPause)
            .Subscribe(_ => UpdateTrail());
    }

    void UpdateTrail()
    {
        positions.RemoveAll(p => p.ElapsedTime > lifeTime);
        // If every sample expired, the current position is reseeded so the index Count-1 below
        // always exists.
        if (positions.Count == 0)
            positions.Add(new PositionData(transform.position, Time.time));

        var pos = positions[positions.Count - 1];
        // Vector3 inequality is approximate, so tiny movements do not add samples.
        if (pos.position != transform.position)
            positions.Add(new PositionData(transform.position, Time.time));

        var cameraPos = TargetCamera.transform.position;
        // Depth of this object along the camera's forward axis; every sample is projected to this
        // depth.
        var perspInfo = Vector3.Dot(transform.position - cameraPos, TargetCamera.transform.forward);

        var cameraFront = TargetCamera.transform.forward;
        var cameraFrontMinSq = cameraFront.sqrMagnitude;

        // show flat
        Vector3[] lastPositions = new Vector3[positions.Count];
        float[] ratios = new float[positions.Count];
        for (int i = 0; i < positions.Count; i++)
        {
            var p = positions[i].position - cameraPos;
            // Scales each sample along its ray from the camera so its forward depth equals
            // perspInfo; forward is unit length, so the squared-length factor is 1. E.g. object
            // depth 10 and sample depth 20 give ratio 0.5, halving the sample's offset from the
            // camera.
            var ratio = perspInfo * cameraFrontMinSq / Vector3.Dot(p, cameraFront);
            var pp = ratio * p + cameraPos;
            lastPositions[i] = pp;
            ratios[i] = ratio;
        }

        // One vertex pair per sample except the newest, which only sets the direction of the last
        // pair; with a single sample every array is empty.
        var indexCount = positions.Count - 1;
        Vector3[] verticies = new Vector3[indexCount * 2];
        Vector2[] uvs = new Vector2[indexCount * 2];
        Color[] colors = new Color[indexCount * 2];
        for (int i = 0; i < indexCount; ++i)
        {
            // Half width, multiplied by the sample's projection ratio so the ribbon shrinks by the
            // same factor as the flattened position.
            var width = ratios[i] * 0.5f * Mathf.Lerp(startWidth, endWidth, (1f - (float)i / positions.Count));
            var toCamera = lastPositions[i + 1] - lastPositions[i];
            // Side direction perpendicular to both the segment and the view axis, so the ribbon
            // lies flat toward the camera; a zero-length segment normalizes to zero and collapses
            // that pair.
            var pow = Vector3.Cross(toCamera, cameraFront).normalized;

            var vw_l = lastPositions[i] - pow * width;
            var vw_r = lastPositions[i] + pow * width;

            verticies[i * 2 + 0] = vw_l;
            verticies[i * 2 + 1] = vw_r;

            // u runs from 0 at the oldest sample toward 1; ReverseUV swaps which edge gets v=1.
            var r = (float)i / (float)indexCount;
            uvs[i * 2 + 0] = new Vector2(r, 0f + (ReverseUV ? 0 : 1));
            uvs[i * 2 + 1] = new Vector2(r, 0f + (!ReverseUV ? 0 : 1));

            var c = Color.white;
            // Fades in near the old end: r below 0.0625 gives alpha 0, r of 0.125 gives 0.5, and r
            // of 0.1875 or more gives 1.
            c.a = Mathf.Clamp(r * 8 - 0.5f, 0, 1);
            colors[i * 2 + 0] = c;
            colors[i * 2 + 1] = c;
        }

        // One quad between consecutive vertex pairs: indexCount 3 gives 6 vertices, triangleNum 2
        // and 12 index slots; with no vertices it is -1 and the mesh gets no triangles.
        var triangleNum = (verticies.Length >> 1) - 1;
        int[] triangles;
        if (0 <= triangleNum)
        {
            triangles = new int[triangleNum * 3 * 2];
            int triangleOjbIndex = 0;
            int verticesIndex = 0;

            for (int i = 1; i < triangleNum; ++i)
            {
                triangleOjbIndex = i * 3 * 2;
                verticesIndex = i * 2;

                // Quad i uses vertices 2i to 2i+3 as triangles (2i, 2i+2, 2i+1) and (2i+3, 2i+1,
                // 2i+2).
                triangles[triangleOjbIndex + 0] = verticesIndex + 0;
                triangles[triangleOjbIndex + 1] = verticesIndex + 2;
                triangles[triangleOjbIndex + 2] = verticesIndex + 1;
                triangles[triangleOjbIndex + 3] = verticesIndex + 3;
                triangles[triangleOjbIndex + 4] = verticesIndex + 1;
                triangles[triangleOjbIndex + 5] = verticesIndex + 2;
            }
        }
        else
        {
            triangles = new int[0];
        }

        // Reading mesh gives this filter its own mesh instance, which is reused every frame.
        var mesh = meshFilter.mesh;
        // Triangles are cleared before vertices are replaced, so Unity does not reject old indices
        // that exceed a shorter new vertex array.
        mesh.triangles = null;
        mesh.vertices = verticies;
        mesh.triangles = triangles;
        mesh.uv = uvs;
        mesh.colors = colors;
    }

}
