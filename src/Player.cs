using UnityEngine;

/// <summary>
/// Singleton player handling key-based movement, inventory, checkpoints and lives.
/// </summary>
public class Player : MonoBehaviour
{
    public static Player instance;

    public GameObject successMessage;
    public int lives = 3;
    public float moveSpeed = 5;

    private GameObject currentCheckpoint;
    private Vector3 previousPosition;

    private bool documentInInventory;
    private bool keyInInventory;
    private bool froze;

    /// <summary>
    /// Direction flags are set on key down and cleared on key up, so they hold state between
    /// frames.
    /// </summary>
    private bool moveUp;
    private bool moveDown;
    private bool moveLeft;
    private bool moveRight;

    // Ensures there is only one instance of the singleton
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        else
        {
            Debug.Log("ERROR: An instance of " + gameObject.name + " already exists.");
            Destroy(this.gameObject);
        }
    }

    void Start()
    {
        currentCheckpoint = null;
        previousPosition = this.gameObject.transform.position;

        documentInInventory = false;
        keyInInventory = false;

        froze = false;

        moveUp = false;
        moveDown = false;
        moveRight = false;
        moveLeft = false;
        // Overrides the inspector value, so every run starts with 3 lives.
        lives = 3;
    }

    // Called once per frame
    void Update()
    {
        // Up and w move up
        if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
        {
            moveUp = true;
        }

        // Down and s move down
        if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))
        {
            moveDown = true;
        }

        // Right and d move right
        if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
        {
            moveRight = true;
        }

        // Left and a move left
        if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
        {
            moveLeft = true;
        }

        // Up and w stop moving up when not pressed
        if (Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.W))
        {
            moveUp = false;
        }

        // Down and s stop moving down when not pressed
        if (Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.S))
        {
            moveDown = false;
        }

        // Right and d stop moving right when not pressed
        if (Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.D))
        {
            moveRight = false;
        }

        // Left and a stop moving left when not pressed
        if (Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.A))
        {
            moveLeft = false;
        }

        move();
    }

    // Allows the player to make movment
    private void move()
    {
        if (!froze)
        {
            // Time.deltaTime is 0 while paused, so the player cannot move before the game starts.
            float deltaMove = Time.deltaTime * moveSpeed;

            if (moveUp || moveDown || moveLeft || moveRight)
            {
                float deltaX = 0;
                float deltaY = 0;
                float deltaZ = 0;

                previousPosition = this.gameObject.transform.position;
                
                if (moveUp)
                {
                    deltaY = deltaMove;
                }

                // When opposite keys are both held, down wins over up and left wins over right,
                // because the later check overwrites the earlier value.
                if (moveDown)
                {
                    deltaY = -deltaMove;
                }

                if (moveRight)
                {
                    deltaX = deltaMove;
                }
                
                if (moveLeft)
                {
                    deltaX = -deltaMove;
                }

                // Diagonal steps are not normalised. Example: at moveSpeed 5 the diagonal speed is
                // about 7.07.
                this.gameObject.transform.position += new Vector3(deltaX, deltaY, deltaZ);
                GameManager.instance.maintainCamera();
                rotate();
            }
        }
    }

    // Rotate the player if the direction of travel has changed
    private void rotate()
    {
        Vector3 orientation = this.gameObject.transform.position - previousPosition;

        if (orientation != Vector3.zero)
        {
            float angle = Mathf.Atan2(orientation.y, orientation.x) * Mathf.Rad2Deg;
            this.gameObject.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
    }
    
    // Returns the current gameObject being used as a checkpint
    public GameObject getCheckpoint()
    {
        return this.currentCheckpoint;
    }

    public void grabDocument()
    {
        this.documentInInventory = true;
        successMessage.SetActive(true);
        // The message is destroyed, so a second grabDocument would call SetActive on a destroyed
        // object.
        Destroy(successMessage, 5); // Destroys the success message after 5 seconds
    }

    public bool hasDocument()
    {
        return this.documentInInventory;
    }

    public bool hasKey()
    {
        return this.keyInInventory;
    }

    // Returns true if any of the movement directions returns true
    public bool isMoving()
    {
        if (this.moveUp || this.moveDown || this.moveLeft || this.moveRight)
        {
            return true;
        }
        return false;
    }

    // Player loses a life, if there are no lives remaining, a loss has occurred and the player is
    // sent back to the latest/first checkpoint
    public void loseLife()
    {
        // Several attackers can queue loseLife for the same capture, so one capture may cost more
        // than one life.
        this.lives -= 1;
        GameManager.instance.updateGui();

        // If no lives remaining, game has been lost
        if (this.lives == 0)
        {
            GameManager.instance.gameWon(false);
        }
        
        // If has a life remaining, player returns to checkpoint
        else
        {
            // Sets player back to the last checkpoint visited
            if (this.currentCheckpoint != null)
            {
                this.gameObject.transform.position = this.currentCheckpoint.transform.position;
                GameManager.instance.maintainCamera();
            }

            // If no checkpoint, set player back to the start of the level (position 0, 0)
            else
            {
                // The level start is assumed to be at the world origin.
                this.gameObject.transform.position = Vector3.zero;
                GameManager.instance.maintainCamera();
            }

            // Unfreezing happens only when the player respawns; after a loss the player stays
            // frozen.
            this.froze = false;
        }
    }

    // Sets the latest checkpoint visited
    public void setCheckpoint(GameObject checkpoint)
    {
        this.currentCheckpoint = checkpoint;
    }

    // Freezes movement, cannot be undone without setting froze to false directly
    public void setFroze(bool condition)
    {
        this.froze = condition;
    }

    public void takeKey()
    {
        this.keyInInventory = true;
    }

    public void useKey()
    {
        this.keyInInventory = false;
    }
}
