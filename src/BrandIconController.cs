/*
 * Unity component holding a serialized reference to a brand icon image.
 */
using UnityEngine;
using UnityEngine.UI;

public class BrandIconController : MonoBehaviour {
	[SerializeField]
	private Image brandIcon;
	
	void OnEnable ()
	{
	    
	}
}
