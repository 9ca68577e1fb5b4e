using UnityEngine;

/// <summary>
/// Teleports the player to the target object's position, such as another floor.
/// </summary>
public class Stairs : MonoBehaviour
{
    public GameObject target;

    // Checks if the player makes collision with a stair trigger
    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Moves the player to the the target gameObject assigned in the inspector
        if (collider.name.Equals("Player"))
        {
            Player.instance.transform.position = target.transform.position;
            // Needed so the camera follows the jump instead of waiting for the next movement.
            GameManager.instance.maintainCamera();
        }
    }
}
