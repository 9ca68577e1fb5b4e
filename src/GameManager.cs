using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Singleton that owns pausing, the end panels, the camera follow and the lives text.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    public Camera mainCamera;
    public GameObject failurePanel;
    public GameObject objectivePanel;
    public GameObject successPanel;
    public GameObject quitDialog;
    public Text textLives;

    /// <summary>
    /// gameStarted and gameEnded select between three states: objective screen, playing, and ended.
    /// </summary>
    private bool gameEnded;
    private bool gameStarted;
    private float cameraZ;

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
            // Destroying the whole object also removes any other components on the duplicate.
            Destroy(this.gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        gameStarted = false;
        gameEnded = false;
       
        // Time.timeScale 0 stops Time.deltaTime based movement and delayed Invokes until space is
        // pressed.
        setPaused(true); // Essentially starts the game with a pause
        failurePanel.SetActive(false); // Starts the game with failurePanel deactivated
        successPanel.SetActive(false); // Starts the game with successPanel deactivated
        objectivePanel.SetActive(true); // Shows the objective at the start of the game
        quitDialog.SetActive(false); // Starts the game with quitDialog deactivated

        // Records the z position of the camera and stores it here, which is used to ensure
        // the camera does not move along the z axis in maintainCamera below
        cameraZ = mainCamera.transform.position.z;

        // Updates the GUI to display the player's lives at the start of the game
        updateGui();
    }

    // Update is called once per frame
    void Update()
    {
        // Escape is only handled while playing; after pausing here gameStarted stays true, so
        // nothing in Update resumes the game.
        if (gameStarted)
        {
            // If escape is pushed once the game starts, it will pause the game and activate the quit
            // dialog
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                setPaused(true);
                quitDialog.SetActive(true);
            }
        }

        else // Ensures the only input enabled is to press the space bar to start
        {
            // If a win of lose has occurred, restarts the level
            if (gameEnded)
            {
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    // Reloading the scene rebuilds every object, including the singletons, and
                    // Start pauses again.
                    reset();
                }
            }

            // If the objective panel is displaying and space is pushed, starts the game
            else if (Input.GetKeyDown(KeyCode.Space))
            {
                gameStarted = true;
                setPaused(false);
                objectivePanel.SetActive(false); // The objective is disabled after space is pushed
            }
        }
    }

    // Resets the current game scene
    private void reset()
    {
       SceneManager.LoadScene("Game");
    }


    // A win/lose has occurred, the game has ended
    public void gameWon(bool won)
    {
        // Deactivating the player stops its Update, so no movement or input reaches it after the
        // game ends.
        Player.instance.gameObject.SetActive(false);
        gameStarted = false;
        gameEnded = true;

        if (won == true)
        {
            successPanel.SetActive(true);
        }

        else
        {
            failurePanel.SetActive(true);
        }
    }

    public void maintainCamera()
    {
        // Keeps the camera centred on the player in x and y while holding its original depth.
        mainCamera.transform.position = new Vector3(Player.instance.transform.position.x, Player.instance.transform.position.y, cameraZ);
    }

    public void setPaused(bool pause)
    {
        if (pause == true)
        {
            Time.timeScale = 0;
        }

        else
        {
            Time.timeScale = 1;
        }
    }

    public void quitGame()
    {
        Application.Quit();
    }

    public void updateGui()
    {
        // Reads Player.instance, so Player must have run Awake before this is called from Start.
        this.textLives.text = "Lives:  " + Player.instance.lives;
    }
}
