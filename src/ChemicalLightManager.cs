/*
 * Fills each rectangle in area with ChemicalLight instances on a 0.5-unit grid at height 0, all
 * parented under one generated container, and turns them every frame. Update writes the main
 * camera position into ChemicalLight's static before calling UpdateRotation on the enabled lights.
 * Active shows or hides the whole field through the container.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChemicalLightManager : MonoBehaviour
{
	const float INTERVAL = 0.5f;

	public ChemicalLight chemicalLightPrefab;
	public Rect[] area;
	public int count;

	private List<ChemicalLight> chemicalLights = new List<ChemicalLight>();
	private GameObject lights;


	public bool Active
	{
		get
		{
			return isActive;
		}
		set
		{
			lights.SetActive( value );
			isActive = value;
		}
	}


	void Start()
	{
		lights = new GameObject();
		lights.name = "ChemicalLights";
		lights.transform.parent = gameObject.transform;
		lights.transform.localRotation = Quaternion.identity;

		Rect[] areaArray = area;
		for( int a = 0; a < areaArray.Length; a++ )
		{
			Rect rect = areaArray[ a ];

			// Rect.y and height map to Z, and the loops stop short of the far edge. A 1×1 rect at
			// the origin therefore yields x and z values of 0 and 0.5, giving four lights.
			for( float z2 = rect.y; z2 < rect.y + rect.height; z2 += INTERVAL )
			{
				for( float x2 = rect.x; x2 < rect.x + rect.width; x2 += INTERVAL )
				{
					ChemicalLight instance = Instantiate( chemicalLightPrefab ) as ChemicalLight;
					instance.gameObject.transform.parent = lights.transform;
					instance.Position = new Vector3( x2, 0, z2 );
					chemicalLights.Add( instance );
					count++;
				}
			}
		}

		Active = true;
	}

	const int interval = 4;
	int currIndex;

	private bool isActive;

	void Update()
	{
		if( !Active ) { return; }

		ChemicalLight.CameraWorldPosition = LiveCameraManager.MainCamera.transform.position;

		int index = 0;

		foreach( ChemicalLight chemicalLight in chemicalLights )
		{
			if( chemicalLight.enabled )
			{
				chemicalLight.UpdateRotation();
			}

			index++;
		}

		currIndex++;
		if( interval < currIndex ) { currIndex = 0; }
	}
}
