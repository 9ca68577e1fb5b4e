using UnityEngine;

/// <summary>
/// Hearing zone: a moving player inside it makes the guard start a scan.
/// </summary>
public class GuardHearing : MonoBehaviour
{
    public GameObject guard;
    private AudioSource clip;

    // Start is called before the first frame update
    void Start()
    {
        clip = gameObject.GetComponent<AudioSource>();
    }

    // Checks if the player makes collision with the hearing trigger, then when a guard's scanning 
    // is triggered to activate (when they hear the player)
    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Standing still inside the zone is never heard; isMoving only reflects held movement
        // keys.
        if (collider.name.Equals("Player") && Player.instance.isMoving())
        {
            // SendMessage calls beginScanning on any component of the guard by name; renaming that
            // method breaks this without an error.
            guard.SendMessage("beginScanning");
            clip.Play();
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.name.Equals("Player") && Player.instance.isMoving())
        {
            guard.SendMessage("beginScanning");
        }
    }

    private void OnTriggerStay2D(Collider2D collider)
    {
        // Sent every physics step while the player moves inside, but beginScanning ignores it
        // during an ongoing scan, so each scan runs its full duration.
        if (collider.name.Equals("Player") && Player.instance.isMoving())
        {
            guard.SendMessage("beginScanning");
        }
    }
}
