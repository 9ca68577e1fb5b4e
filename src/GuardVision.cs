using UnityEngine;

/// <summary>
/// Vision cone trigger; entering it makes the guard attack.
/// </summary>
public class GuardVision : MonoBehaviour
{
    public GameObject guard;
    private AudioSource clip;

    // Start is called before the first frame update
    void Start()
    {
        clip = gameObject.GetComponent<AudioSource>();
    }

    // Checks if the player makes collision with the vision trigger, then when the guard attacks
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.name.Equals("Player"))
        {
            // Relies on the guard having a public attack method that matches by name.
            guard.SendMessage("attack");
            clip.Play();
        }
    }
}
