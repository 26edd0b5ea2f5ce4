/*
 * Passes its controller reference to the singleton's MakeInstance on Awake, then destroys its own
 * object, which serves only as that bootstrap.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////////////
// ゲームを生成するクラス
/////////////////////////////////////////////////////////////////////
public class GameGenerator : MonoBehaviour
{
    /// <summary>
    /// ゲームのコントローラー.
    /// </summary>
    public GameController controller;

    void Awake()
    {
        SingletonMonoBehaviour<GameController>.MakeInstance(controller);
        Destroy(gameObject);
    }
}
