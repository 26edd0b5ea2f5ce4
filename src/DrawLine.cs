/*
 * Gives the renderer its own material, swaps its main texture from a normal or thin set, and fades
 * the line out before destroying its object.
 */
using UnityEngine;
using System.Collections;

public class DrawLine : MonoBehaviour
{
    public Renderer targetRenderer;

    public Texture[] texs;
    public Texture[] thinTexs;

    void Awake()
    {
        // The copy keeps texture and colour changes from reaching other renderers that share the
        // original material.
        var mat = Instantiate(targetRenderer.sharedMaterial);
        targetRenderer.sharedMaterial = mat;
    }

    public void SetTexture(int index, bool isThin = false)
    {
        if (!isThin)
        {
            targetRenderer.sharedMaterial.SetTexture("_MainTex", texs[index]);
        }
        else
        {
            targetRenderer.sharedMaterial.SetTexture("_MainTex", thinTexs[index]);
        }
    }

    public IEnumerator Remove(float actionTime)
    {
        float time = 0;
        var col = Color.white;
        while(time < actionTime && gameObject != null)
        {
            // Alpha falls linearly; with actionTime 0.5, alpha is 0.5 once time reaches 0.25.
            col.a = 1 - time / actionTime;
            targetRenderer.sharedMaterial.SetColor("_MainCol", col);

            yield return null;
            time += Time.deltaTime;
        }

        Destroy(gameObject);
    }
}
