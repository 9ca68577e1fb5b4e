using UnityEngine;

/// <summary>
/// Walks a looping waypoint path, stops to rotate while scanning, and freezes in place after
/// spotting the player.
/// </summary>
public class GuardPatrol : MonoBehaviour
{
    private const int ASCENDING = 1;
    private const int DESCENDING = -1;

    /// <summary>
    /// Must hold at least one waypoint; an empty array makes the index lookups throw.
    /// </summary>
    public GameObject[] waypoints;
    public float moveSpeed = 3;    // Defines how fast the guard moves between waypoints
    public float scanSpeed = 120;  // Defines how fast the guard scans (in degrees per second)
    public float scanDuration = 3; // Defines how long once scanning begins (in seconds)

    private bool playerSpotted;
    private bool scanning;
    private float scanTime; 
    private int direction;
    private int scanDirection;
    private int target;
    private Vector3 previousPosition;
    private Quaternion previousRotation;

    // Start is called before the first frame update
    void Start()
    {
        playerSpotted = false;
        scanning = false;
        previousPosition = this.gameObject.transform.position;

        // Assigns a random direction to the guard along their waypoint path
        switch (Random.Range(0, 2))
        {
            case 0: 
                direction = ASCENDING;

                // Sets the target destination to be the first element of waypoint array
                target = 0;
                break;

            case 1: 
                direction = DESCENDING;

                // Sets the target destination to be the last index of waypoints array
                target = waypoints.Length - 1;
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
       if (!playerSpotted) // Once player spotted, the guard stops until it is reset
        {
            if (scanning)
            {
                scan();
            }

            else
            {
                move();
            }
        }
    }

    // Checks if the guard has reached the waypoint target
    private void checkWaypoint()
    {
        // Exact equality works because MoveTowards lands precisely on the target once the
        // remaining distance is under one step.
        if (this.gameObject.transform.position == waypoints[target].transform.position)
        {
            // If reached the target, changes the target based on what direction the guard is currently travelling along the waypoint
            // path (descending or ascending)
            switch (direction)
            {
                case ASCENDING: { target++; 
                        // Both directions wrap around, so the path loops instead of reversing.
                        // Example with 4 waypoints: ascending gives 3 then 0, descending gives 0
                        // then 3.
                        if (target == waypoints.Length)
                        {
                            target = 0;
                        }
                        break;
                    }

                case DESCENDING: { target--; 
                        if (target == -1)
                        {
                            target = waypoints.Length - 1;
                        }
                        break;
                    }
            }
        }
    }

    // Moves the guard towards the target
    private void move()
    {
        // Recorded before moving so rotate can derive the heading from this frame's step.
        previousPosition = this.gameObject.transform.position;

        // Velocity of movement can be adjusted within the editor, sets the update of the guards movement to real world time
        this.gameObject.transform.position = Vector3.MoveTowards(this.gameObject.transform.position, waypoints[target].transform.position, moveSpeed * Time.deltaTime);
        rotate();
        checkWaypoint();
    }

    // Rotate the track if the guard changes direction
    private void rotate()
    {
        Vector3 orientation = this.gameObject.transform.position - previousPosition;

        if (orientation != Vector3.zero)
        {
            float angle = Mathf.Atan2(orientation.y, orientation.x) * Mathf.Rad2Deg;
            this.gameObject.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
    }

    // Begins scanning 
    private void scan()
    {
        // scanSpeed is degrees per second, so the turn keeps to real time and stops while paused.
        this.gameObject.transform.Rotate(0, 0, scanSpeed * scanDirection * Time.deltaTime);
        scanTime -= Time.deltaTime;

        if (scanTime <= 0)
        {
            scanning = false;
        }
    }

    // Guard attacks
    public void attack()
    {
        // Same turn-to-face-player calculation as Enemy.soundAlarm.
        Vector3 orientation = this.gameObject.transform.position - Player.instance.transform.position;

        if (orientation != Vector3.zero)
        {
            float angle = Mathf.Atan2(orientation.y, orientation.x) * Mathf.Rad2Deg;
            angle = angle - 180;
            this.gameObject.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }

        // Stops Update until reset runs one second later.
        playerSpotted = true;
        Player.instance.setFroze(true);
        Player.instance.Invoke("loseLife", 1);
        Invoke("reset", 1);
    }

    // Begins scanning if the player is detected in the hearing zone
    public void beginScanning()
    {
        if (!scanning)
        {
            // Picks a clockwise or counterclockwise scan at random.
            scanDirection = Random.Range(0, 2) == 0 ? 1 : -1;
            scanTime = scanDuration;
            scanning = true;
        }
    }

    // Resets the guards properties back to default (to remove the player)
    public void reset()
    {
        playerSpotted = false;
        scanning = false;
        // Stops rotate from reading a stale position after the pause.
        previousPosition = this.gameObject.transform.position;
    }
}
