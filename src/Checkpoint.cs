using UnityEngine;

/// <summary>
/// Trigger zone that records itself as the player's respawn point; re-entering the current
/// checkpoint does nothing, so the sound plays only on a change.
/// </summary>
public class Checkpoint : MonoBehaviour
{
    private AudioSource clip;

    // Start is called before the first frame update
    void Start()
    {
        clip = gameObject.GetComponent<AudioSource>();
    }

    // Checks if the player makes collision with the checkpoint triggers
    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Sets this checkpoint as the current one if the player collides with a checkpoint that is
        // not already the current one
        if (collider.name.Equals("Player") && Player.instance.getCheckpoint() != this.gameObject)
        {
            // Needs an AudioSource on this object, fetched in Start.
            clip.Play();
            Player.instance.setCheckpoint(this.gameObject);
        }
    }
}
