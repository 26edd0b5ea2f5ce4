using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class SingletonMonoBehaviourTests
	{
		public SingletonMonoBehaviourTests()
		{
			EngineLoop.Reset();
		}

		[Fact]
		public void SceneObjectRegistersOnAwakeAndClearsOnDestroy()
		{
			SceneManager.SceneBuilder = name => new GameObject("Back", typeof(AndroidBack));
			SceneManager.LoadScene("Top");
			EngineLoop.Step();
			AndroidBack first = AndroidBack.Instance;
			Assert.NotNull(first);

			// A second component must not replace the registered instance.
			new GameObject("Second").AddComponent<AndroidBack>();
			Assert.Same(first, AndroidBack.Instance);

			Object.Destroy(first.gameObject);
			// Destroy applies at the end of the frame, so the instance stays until the step.
			Assert.NotNull(AndroidBack.Instance);
			EngineLoop.Step();
			Assert.Null(AndroidBack.Instance);
		}

		[Fact]
		public void MakeInstanceClonesThePrefabOnceAndKeepsItAcrossSceneLoads()
		{
			GameObject prefab = new GameObject("Prefab");
			// The prefab is inactive, so it never wakes and never registers itself.
			prefab.SetActive(false);
			AndroidBack prefabBack = prefab.AddComponent<AndroidBack>();
			EngineLoop.MakePrefab(prefab);
			Assert.Null(AndroidBack.Instance);

			SingletonMonoBehaviour<AndroidBack>.MakeInstance(prefabBack);
			AndroidBack instance = AndroidBack.Instance;
			Assert.NotSame(prefabBack, instance);
			// The clone takes the type's name, not the prefab's.
			Assert.Equal("AndroidBack", instance.name);

			SingletonMonoBehaviour<AndroidBack>.MakeInstance(prefabBack);
			// A second call must not clone again.
			Assert.Single(Object.FindObjectsOfType<AndroidBack>());

			GameObject sceneObject = new GameObject("InScene");
			SceneManager.LoadScene("Menu");
			EngineLoop.Step();
			// A destroyed object's reference is not null, so Unity's == is needed here.
			Assert.True(sceneObject == null);
			Assert.Same(instance, AndroidBack.Instance);
			Assert.True(instance.gameObject.activeInHierarchy);
		}
	}
}
