/*
 * Keeps the first instance of this object alive across scene loads, with Instance pointing at it,
 * and destroys any later duplicate when its Awake runs.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour
{
    public static DontDestroy Instance;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;

            // シーンを切り替えても、このゲームオブジェクトを破棄しないようにする
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            // すでに別のインスタンスがあれば、重複した自分を消す
            Destroy(gameObject);
        }
    }
}
