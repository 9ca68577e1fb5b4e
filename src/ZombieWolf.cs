using UnityEngine;

/// <summary>
/// Loops its waypoints in one direction only and detects the player with a distance and angle test
/// instead of a vision trigger.
/// </summary>
public class ZombieWolf : MonoBehaviour
{
    public GameObject[] waypoints;
    public float fieldOfView = 15;  // Hardcoded because the zombie wolf does not have a vision --> trigger
    public float viewDistance = 10; // 'cause it runs really fast and it just attacks once it sees you  
    public float moveSpeed = 3;

    private bool playerSpotted;
    private int target;
    private Vector3 previousPosition;
    private Quaternion previousRotation;

    // Start is called before the first frame update
    void Start()
    {
        playerSpotted = false;
        previousPosition = this.gameObject.transform.position;
    }

    // Update is called once per frame - As long as the zombie wolf hasn't yet spotted you, it keeps moving and looking
    void Update()
    {
        if (!playerSpotted)
        {
            move();
            look();
        }
    }

    // Checks if the player makes collision with the zombie wolf's trigger and then attacks
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.name.Equals("Player"))
        {
            attack();
        }
    }

    private void checkWaypoint()
    {
        if (this.gameObject.transform.position == waypoints[target].transform.position)
        {
            target++;

            if (target == waypoints.Length)
            {
                target = 0;
            }
        }
    }

    // If the player is within view distance and field of view, the zombie wolf attacks
    private void look()
    {
       
        // The test ignores walls, because no raycast is made.
        if(Vector3.Distance(Player.instance.transform.position, gameObject.transform.position) < viewDistance)
        {
            Vector3 direction = Player.instance.transform.position - gameObject.transform.position;
            // transform.right is the facing direction, because rotate aligns local x with the
            // direction of travel.
            float angle = Vector3.Angle(direction, gameObject.transform.right);
            // Half-angle of the cone. Example: 15 gives a 30 degree wide view.
            if(angle < fieldOfView)
            {
                attack();
            }
        }
    }

    // The zombie stumbles everywhere; this allows it to rotate and move
    private void move()
    {
       
        // As with the guard, waypoints must be non-empty, and arrival relies on MoveTowards
        // reaching the exact point.
        previousPosition = this.gameObject.transform.position;
       
        this.gameObject.transform.position = Vector3.MoveTowards(this.gameObject.transform.position, waypoints[target].transform.position, moveSpeed * Time.deltaTime);
        rotate();
        checkWaypoint();
    }

    
    private void rotate()
    {
        Vector3 orientation = this.gameObject.transform.position - previousPosition;

        if (orientation != Vector3.zero)
        {
            float angle = Mathf.Atan2(orientation.y, orientation.x) * Mathf.Rad2Deg;
            this.gameObject.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
    }

    // The zombie wolf turns towards the player and attacks
    public void attack()
    {
        Vector3 orientation = this.gameObject.transform.position - Player.instance.transform.position;

        if (orientation != Vector3.zero)
        {
            float angle = Mathf.Atan2(orientation.y, orientation.x) * Mathf.Rad2Deg;
            angle = angle - 180;
            this.gameObject.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }

        // Stops move and look, so attack is not repeated every frame while the player is in view.
        playerSpotted = true;
        Player.instance.setFroze(true);
        Player.instance.Invoke("loseLife", 1);
        // After the reset the wolf can attack again right away if the player is still in view at
        // the respawn point.
        Invoke("reset", 1);
    }

    // Resets the zombie wolf eg removes the player
    public void reset()
    {
        playerSpotted = false;
        previousPosition = this.gameObject.transform.position;
    }
}
