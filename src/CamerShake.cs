/*
 * Coroutine that, for duration seconds, sets the object's local x and y each frame to random
 * values in ±magnitude while keeping z, then restores the starting local position;
 * PlayerScript.Die runs it with 0.15 and 0.4.
 */
using System.Collections;
using UnityEngine;

public class CamerShake : MonoBehaviour
{
    public IEnumerator Shake (float duration, float magnitude)
    {
        Vector3 originalPos = transform.localPosition;

        float elapsed = 0.0f;

        while (elapsed < duration)
        {
            float x = Random.Range(-1f, 1f) * magnitude;
            float y = Random.Range(-1f, 1f) * magnitude;

            transform.localPosition = new Vector3(x, y, originalPos.z);

            elapsed += Time.deltaTime;

            yield return null;
        }

        transform.localPosition = originalPos;
    }
}
