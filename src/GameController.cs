/*
 * Polls a static game-over flag that the player's crash sets. When it is set, the score texts are
 * hidden, the title canvas is pinned to the camera, the Result scene is loaded on top and the
 * banner is shown.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour {
    public Text scoreText;
    public Text tapToTackleText;
    public Canvas titleCanvas;
    private static bool isGameOverMoment = false;

    public static void SetIsGameOver(bool value){
        isGameOverMoment = value;
    }

    void Awake () {
        Application.targetFrameRate = 60;
        // Statics survive scene loads, so the flag is cleared for each new Main scene.
        isGameOverMoment = false;
    }

    void Start () {
        Common.SetBanner(false);
    }
    void Update ()
    {
        if(GameController.isGameOverMoment){
            GameOverProcedure();
        }
    }
    void GameOverProcedure()
    {
        scoreText.enabled = false;
        tapToTackleText.enabled = false;
        var cameraTransform = Camera.main.transform;
        titleCanvas.transform.position = new Vector3(cameraTransform.position.x, cameraTransform.position.y, titleCanvas.transform.position.z);
        titleCanvas.transform.SetParent(cameraTransform);
        SceneManager.LoadScene("Result", LoadSceneMode.Additive);
        // Clearing the flag stops Result from loading again next frame.
        GameController.isGameOverMoment = false;
        Common.SetBanner(true);
    }
}
