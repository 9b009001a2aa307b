/*
 * Grows its object from zero to full scale on spawn, and shrinks it back to zero on despawn. The
 * object is destroyed once the shrink finishes.
 */
using UnityEngine;
using System.Collections;

public class PopupButtonAnimator : MonoBehaviour
{
    public float animationDuration = 0.2f; // 出現/消失にかける時間

    /// <summary>
    /// Starting at zero scale keeps the object invisible until PlaySpawnAnimation runs.
    /// </summary>
    private void Awake()
    {
        // ゲームが始まったら、ボタンの大きさを一度「ゼロ」にする
        transform.localScale = Vector3.zero;
    }

    // --- ここから下は、ボタンの出現/消失アニメーションの仕組み ---

    public void PlaySpawnAnimation()
    {
        StartCoroutine(AnimateScale(Vector3.zero, Vector3.one));
    }

    public void PlayDespawnAnimation()
    {
        StartCoroutine(AnimateScale(Vector3.one, Vector3.zero));
    }

    private IEnumerator AnimateScale(Vector3 startScale, Vector3 endScale)
    {
        float timer = 0f;
        while (timer < animationDuration)
        {
            // timer / animationDuration climbs from 0 toward 1. At 0.2 seconds and 60 fps that is
            // about 12 steps, and the assignment after the loop snaps to the exact end scale.
            transform.localScale = Vector3.Lerp(startScale, endScale, timer / animationDuration);
            timer += Time.deltaTime;
            yield return null;
        }
        transform.localScale = endScale;

        // Any animation that ends at zero scale destroys the object.
        if (endScale == Vector3.zero)
        {
            Destroy(gameObject);
        }
    }
}
