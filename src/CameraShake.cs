using UnityEngine;

/// <summary>
/// Jitters the object around its position captured at Start, then snaps it back once the timer runs
/// out.
/// </summary>
public class CameraShake : MonoBehaviour
{
    Vector3 defaultPosition;

    private float defaultShakeDuration = 1f;
    private float shakeDuration;
    private float shakeAmount = 0.1f;

    private float drainRate = 1f;

    private bool shouldShake;
    private bool pauseShake;
    
    // Start is called before the first frame update
    void Start()
    {
        // Captured once at Start; any later move of the camera is undone by the next shake.
        defaultPosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // While paused the timer holds and the else branch rests the object at its position. The
        // flag stays set while time is left, so the resumed shake still snaps back when it ends.
        if (shakeDuration > 0 && !pauseShake)
        {
            transform.position = defaultPosition + Random.insideUnitSphere * shakeAmount;
            shakeDuration -= Time.deltaTime * drainRate;
        }
        else if(shouldShake)
        {
            transform.position = defaultPosition;
            shouldShake = shakeDuration > 0;
        }
    }
    
    public void SetShouldShake(bool shake)
    {
        shouldShake = shake;
        if (shake)
        {
            shakeDuration = defaultShakeDuration;   
        }
        else
        {
            shakeDuration = 0;
        }
    }
    
    public void SetPauseShake(bool pause)
    {
        pauseShake = pause;
    }
    
    /// <summary>
    /// Sets shouldShake too, so the camera snaps back to rest once the timer runs out.
    /// </summary>
    public void SetShakeDuration(float duration, float rate = 1f)
    {
        shouldShake = true;
        shakeDuration = duration;
        drainRate = rate;
    }
    
    public void SetShakeAmount(float amount)
    {
        shakeAmount = amount;
    }
}
