using UnityEngine;

/// <summary>
/// Pickup that gives the player one key. Picking up a second key before using the first gives no
/// extra key.
/// </summary>
public class Key : MonoBehaviour
{
    public AudioSource clip;

    // Start is called before the first frame update
    void Start()
    {
        // Overwrites any inspector-assigned clip with this object's own AudioSource.
        clip = gameObject.GetComponent<AudioSource>();
    }

    // Checks if the player makes collision with the key trigger
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.name.Equals("Player"))
        {
            clip.Play();
            Player.instance.takeKey();
            Destroy(this.gameObject, 1); // Destroys the key, making it disappear
        }
    }
}
