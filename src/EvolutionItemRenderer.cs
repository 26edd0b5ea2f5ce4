using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Assigns render orders from minOrderValue upward, sorted by world Z, so objects with a lower Z
/// get a lower order.
/// </summary>
public class EvolutionItemRenderer : MonoBehaviour
{
	/// <summary>
	/// The minimum value of the order.
	/// </summary>
	[SerializeField]
	private int minOrderValue = 0;

	/// <summary>
	/// The list of the renderer.
	/// </summary>
	[SerializeField]
	private List<RendererManager> rendererList = new List<RendererManager>();

	/// <summary>
	/// The render count.
	/// </summary>
	private int renderCount;

	/// <summary>
	/// The count is cached once, so renderers added to the list later are never given an order.
	/// </summary>
	void Awake()
	{
		// get length.
		renderCount = rendererList.Count;
	}

	void Update()
	{
		// always calc.
		ZSort();
	}

	// z axis sort.(in world the world position)
	void ZSort()
	{
		// calc ascending order of Z position.
		rendererList = rendererList.OrderBy(x => x.transform.position.z).ToList();

		// The list is sorted again every frame because Z positions can change during the
		// animation. Equal Z values keep their list order, because OrderBy is a stable sort.
		for (int i = 0; i < renderCount; i++)
		{
			// order set.
			rendererList[i].order = i + minOrderValue;
		}
	}

	// all destroy.
	void Destroy()
	{
		// After this the list is null, and a later Update would throw.
		if (rendererList.Count > 0)
			rendererList.Clear();

		rendererList = null;
	}
}
