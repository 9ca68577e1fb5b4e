using UnityEngine;

/// <summary>
/// Pickup that marks the document as held; SafeZone only ends the game once this has happened.
/// </summary>
public class Documents : MonoBehaviour
{
    // Checks if the player makes collision with the document trigger
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.name.Equals("Player"))
        {
            Player.instance.grabDocument();
            // The one-second delay leaves the object in place, so entering again within that
            // second calls grabDocument again.
            Destroy(gameObject, 1); // Destroys the document, making it disappear
        }
    }
}
