/*
 * Keeps a single sound object alive across scene loads and applies one volume value to both the
 * global AudioListener volume and the BGM AudioSource on the same object.
 */
using UnityEngine;
using UnityEngine.UI; // Sliderの機能を使うために必要

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Stays null until the first SoundManager runs Awake; later copies compare themselves against
    /// it.
    /// </summary>
    public static SoundManager Instance;
    private bool isMuted = false;

    // BGMを流すためのAudioSourceをコードから取得するために必要
    private AudioSource bgmAudioSource;

    void Awake()
    {
        // シーンが変わっても破棄されず、1つだけ存在するシングルトンパターンの実装
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            // このオブジェクトからAudioSourceコンポーネントを取得
            bgmAudioSource = GetComponent<AudioSource>();
        }
        else if (Instance != this)
        {
            // A second copy destroys itself, for example one in a scene that is loaded again, so
            // Instance keeps pointing at the first object and its AudioSource.
            Destroy(gameObject);
        }
    }

    void Start()
    {
    }

    // SoundSettingsUIから呼び出される、唯一の音量制御メソッド
    public void SetMasterVolume(float volume)
    {
        // 1. AudioListenerの音量を変更する。これがゲーム全体の音量マスターとなります。
        AudioListener.volume = volume;

        // BGMを直接操作します
        if (bgmAudioSource != null)
        {
            // 2. BGMのボリュームをスライダーの値と完全に一致させる
            bgmAudioSource.volume = volume;

            // 3. 音量が0より大きい場合で、BGMが再生されていなければ「強制的に」再生を始める
            if (volume > 0 && !bgmAudioSource.isPlaying)
            {
                // Playback starts only when the volume is above 0, so BGM that was never started
                // begins as soon as the slider moves up; at 0 it is left running but silent.
                bgmAudioSource.Play();
            }
        }
    }
}
