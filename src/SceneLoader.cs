/*
 * Loads the named scene through SceneManager, replacing the scenes currently loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
    // シーンの名前を指定して、そのシーンを読み込むメソッド
    public void LoadSceneByName(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
