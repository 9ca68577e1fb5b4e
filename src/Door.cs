using UnityEngine;

/// <summary>
/// Opening a door consumes the key, so each key opens exactly one door.
/// </summary>
public class Door : MonoBehaviour
{
    public AudioSource lockedSound; // Played if the player does NOT have the key yet
    public AudioSource openSound;   // Played if the player has the key

    // Checks if the player makes collision with the door trigger
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.name.Equals("Player"))
        {
            // If the player has the key, open the door
            if (Player.instance.hasKey())
            {
                // The key is cleared before the door is removed, so a second door entered during
                // the one-second delay stays locked.
                Player.instance.useKey();
                openSound.Play();
                Destroy(this.gameObject, 1); // Destroys the door, making it disappear
            }

            else // If the player does NOT have the key, play locked sound
            {
                lockedSound.Play();
            }
        }
    }
}
