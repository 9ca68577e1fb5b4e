using UnityEngine;

/// <summary>
/// Static alarm trigger: it turns to face the player, freezes them and costs a life after one
/// second.
/// </summary>
public class Enemy : MonoBehaviour
{
    private AudioSource clip;
    private Quaternion startRotation;

    // Start is called before the first frame update
    void Start()
    {
        clip = gameObject.GetComponent<AudioSource>();
        startRotation = gameObject.transform.rotation;
    }

    // Checks if the player makes collision with the sound trigger
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.name.Equals("Player"))
        {
            soundAlarm();
        }
    }

    // Plays the sound effect, pulls the player back to the last checkpoint and freezes movement for 1 second
    private void soundAlarm()
    {
        // Points from the player to this object; the 180 degree subtraction below flips it to face
        // the player.
        Vector3 orientation = this.gameObject.transform.position - Player.instance.transform.position;

        // Atan2 on a zero vector gives no usable direction, so the rotation is left unchanged when
        // both positions coincide.
        if (orientation != Vector3.zero)
        {
            float angle = Mathf.Atan2(orientation.y, orientation.x) * Mathf.Rad2Deg;
            angle = angle - 180;
            this.gameObject.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }

        Player.instance.setFroze(true);
        // Invoke uses scaled time, so while the game is paused the life loss and reset wait until
        // time resumes.
        Player.instance.Invoke("loseLife", 1);
        Invoke("reset", 1);
        clip.Play();
    }

    // Resets the desired field back to default values after a certain amount of time
    public void reset()
    {
        gameObject.transform.rotation = startRotation;
    }
}
