/*
 * Each LateUpdate places the camera distance units behind the target and eases it up to height
 * units above, turning it gradually toward the target's horizontal facing before it looks at the
 * target. Shake adds a random offset for a time and removes it the next frame. PauseFrameCall
 * freezes Time.timeScale for real seconds and later restores the earlier scale through the
 * PauseFrame coroutine.
 */
using UnityEngine;
using System.Collections;

public class SmoothFollow : MonoBehaviour
{
    public Transform target;
    public float distance = 10.0f;
    public float height = 5.0f;
    public float heightDamping = 2.0f;
    public float rotationDamping = 3.0f;

    private float shakeAmount, shakeTimeLeft, pauseTimeLeft, timeScaleBeforePause;
    private Vector3 shakeOffset;

    void LateUpdate()
    {
        if (target == null)
            return;

        // Last frame's jolt comes off first so it never builds into the follow.
        transform.position -= shakeOffset;
        shakeOffset = Vector3.zero;

        // The wanted heading is the target's forward with its vertical part removed.
        Quaternion rotation = Quaternion.LookRotation(Vector3.ProjectOnPlane(target.forward, Vector3.up));
        Vector3 currentForward = Vector3.ProjectOnPlane(target.position - transform.position, Vector3.up);
        if (currentForward != Vector3.zero)
            rotation = Quaternion.Slerp(Quaternion.LookRotation(currentForward), rotation, rotationDamping * Time.deltaTime);

        Vector3 position = target.position - rotation * Vector3.forward * distance;
        // With heightDamping 2, the height closes 4% of the gap per 0.02 s frame, while the
        // horizontal position snaps into place at once.
        position.y = Mathf.Lerp(transform.position.y, target.position.y + height, heightDamping * Time.deltaTime);
        transform.position = position;
        transform.LookAt(target);

        if (shakeTimeLeft > 0)
        {
            // Unscaled time keeps the shake running and counting down during a pause, when
            // deltaTime is 0 and the follow itself stands still.
            shakeTimeLeft -= Time.unscaledDeltaTime;
            shakeOffset = new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount));
            transform.position += shakeOffset;
        }
    }

    public void Shake(float amount, float duration)
    {
        shakeAmount = amount;
        shakeTimeLeft = duration;
    }

    public void PauseFrameCall(float duration)
    {
        // A call during a running pause only extends it, so the scale from before the first call is restored.
        if (pauseTimeLeft <= 0)
        {
            timeScaleBeforePause = Time.timeScale;
            Time.timeScale = 0;
            pauseTimeLeft = duration;
            StartCoroutine(PauseFrame());
        }
        // Max means a shorter call never cuts a running pause short.
        pauseTimeLeft = Mathf.Max(pauseTimeLeft, duration);
    }

    IEnumerator PauseFrame()
    {
        while (pauseTimeLeft > 0)
        {
            yield return null;
            // deltaTime is 0 while timeScale is 0, so only unscaled time can end the pause.
            pauseTimeLeft -= Time.unscaledDeltaTime;
        }
        Time.timeScale = timeScaleBeforePause;
    }
}
