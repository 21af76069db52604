/*
 * Plays the ricochet clip whenever a player or plasma bullet enters this object's trigger,
 * stopping any sound already playing first.
 */
using UnityEngine;

public class EnemyShield : MonoBehaviour
{
    [SerializeField]
    private AudioClip ricochetClip;

    private AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        // Needs an AudioSource on the same GameObject, or the first bullet hit fails.
        audioSource = GetComponent<AudioSource>();
    }

    private void PlayRicochetClip()
    {
        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }
        audioSource.PlayOneShot(ricochetClip);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        switch (collision.tag)
        {
            case "PlayerBullet":
            case "PlasmaBullet":
                PlayRicochetClip();
                break;
        }
    }
}
