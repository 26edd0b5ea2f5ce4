using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// 視線を向ける対象を格納するコンポーネント
/// </summary>
public class EyeTarget : MonoBehaviour
{

}
