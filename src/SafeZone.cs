using UnityEngine;

public class SafeZone : MonoBehaviour
{
    // Checks if the player makes collision with the safe zone trigger
    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Entering without the document does nothing, and the check is not repeated while the
        // player stays inside, so the player must leave and re-enter.
        if (collider.name.Equals("Player") && Player.instance.hasDocument())
        {
            GameManager.instance.gameWon(true);
        }
    }
}
