using UnityEngine;

/// <summary>
/// A place on the stage where a character model stands; the model is put under it.
/// </summary>
public class UnitTrans : MonoBehaviour
{
	CharaModel charaModel;

	/// <summary>
	/// Takes the model standing here.
	/// </summary>
	public void SetCharaModel(CharaModel model)
	{
		charaModel = model;
	}
}
