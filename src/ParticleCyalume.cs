/*
 * Fills rectangular areas with stationary particles in random member colours, and drives a
 * per-instance shader tempo. Awake caches the particle system, clones the material, loads the
 * colours and hides the object. PlayWithSetData or SetAreaDensity then stores the area data and
 * emits particles. Resume re-emits from the stored data after Hide.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleCyalume : MonoBehaviour
{
	public bool IsEmitting { get; set; }

	/// <summary>
	/// キャッシュ
	/// </summary>
	private ParticleSystem ptcl;
	private Material material;

	//カラーリスト
	private List<Color32> colorList = new List<Color32>();

	//データ
	private CyalumeData cyalumeData;

	[System.Serializable]
	public class CyalumeData
	{
		public Rect[] areas;
		public float density;
	}

	private void Awake()
	{
		ptcl = GetComponent<ParticleSystem>();
		// The material is cloned so that setting _Tempo affects only this renderer and not the
		// shared asset.
		material = Instantiate(GetComponent<Renderer>().sharedMaterial);
		GetComponent<Renderer>().sharedMaterial = material;

		//色情報読み込み
		Color[] list = GameMaster.GetData<UnitColorSet>().MemberColorList;
		foreach(Color c in list){
			Color32 c32 = c;
			colorList.Add(c32);
		}

		IsEmitting = false;
		gameObject.SetActive(false);
	}

	public void PlayWithSetData(ParticleCyalume.CyalumeData cyalumeData, float tempo)
	{
		this.cyalumeData = cyalumeData;

		gameObject.SetActive(true);
		PlayCyalume(tempo);

		IsEmitting = true;
	}

	public void SetAreaDensity(ParticleCyalume.CyalumeData cyalumeData)
	{
		this.cyalumeData = cyalumeData;

		SetAreaDensity();

		IsEmitting = true;
	}

	private void SetAreaDensity()
	{
		ptcl.Clear();

		// Unlike PlayCyalume, this takes its tempo from LiveData.MusicTempo instead of an
		// argument.
		material.SetFloat("_Tempo", LiveData.MusicTempo);

		ParticleSystem.EmitParams eParams = new ParticleSystem.EmitParams();
		eParams.velocity = Vector3.zero;
		eParams.startSize = 2.0f;
		// A huge lifetime with zero velocity keeps each particle in place until the next Clear.
		eParams.startLifetime = 10000;

		foreach(Rect rect in cyalumeData.areas){
			// Emits one particle per grid step, jittered by up to 0.4 in x and 0.2 in z. A 2 by 1
			// rect with density 0.5 gives 4 columns by 2 rows, so 8 particles. density must be
			// above zero and the colour list must not be empty.
			for(float z = rect.y;z < rect.y + rect.height;z += cyalumeData.density){
				for(float x = rect.x;x < rect.x + rect.width;x += cyalumeData.density){
					int colorIndex = Random.Range(0, colorList.Count);

					eParams.position = new Vector3(x + Random.Range(-.4f,.4f), 0, z + Random.Range(-.2f,.2f));
					eParams.startColor = colorList[colorIndex];

					ptcl.Emit(eParams, 1);
				}
			}
		}
	}

	private void PlayCyalume(float tempo)
	{
		ptcl.Clear();

		material.SetFloat("_Tempo", tempo);

		ParticleSystem.EmitParams eParams = new ParticleSystem.EmitParams();
		eParams.velocity = Vector3.zero;
		eParams.startSize = 2.0f;
		eParams.startLifetime = 10000;

		foreach(Rect rect in cyalumeData.areas){
			for(float z = rect.y;z < rect.y + rect.height;z += cyalumeData.density){
				for(float x = rect.x;x < rect.x + rect.width;x += cyalumeData.density){
					int colorIndex = Random.Range(0, colorList.Count);

					eParams.position = new Vector3(x + Random.Range(-.4f,.4f), 0, z + Random.Range(-.2f,.2f));
					eParams.startColor = colorList[colorIndex];

					ptcl.Emit(eParams, 1);
				}
			}
		}
	}

	public void Resume()
	{
		// Re-emits only when data has already been stored and nothing is currently showing.
		if(null != cyalumeData && !IsEmitting){
			gameObject.SetActive(true);
			SetAreaDensity();

			IsEmitting = true;
		}
	}

	public void Hide()
	{
		IsEmitting = false;
		gameObject.SetActive(false);
	}
}
