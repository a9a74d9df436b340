/*
 * Shows the last run's score and saves a new high score, reports it and may ask for a review; a
 * tap reloads Main.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class ResultSceneController : MonoBehaviour
{
    public Text scoreText;

    void Awake () {
        UpdateData ();
    }

    void Update ()
    {
        if(MyInput.Main()){
            // Single mode replaces the scenes that were loaded additively.
            SceneManager.LoadScene("Main");
        }
    }
    void UpdateData ()          //データ更新
    {
        PlayerPrefs.SetFloat("reviewTime", Common.GetReviewTime());
        int resultScore = UIController.GetResultScore();
        scoreText.text = resultScore.ToString("D");
        if(resultScore > PlayerPrefs.GetInt("score", 0)) {
            PlayerPrefs.SetInt("score", resultScore);
            ReportScore(resultScore);
            RateThisGame();
        }
        PlayerPrefs.Save();
    }
    void ReportScore(int resultScore)
    {
        Social.ReportScore(resultScore, "score", success => {});
    }
    void RateThisGame()
    {
        int reviewNum = PlayerPrefs.GetInt("reviewNum", 0);
        // The threshold grows 300, 450, 600 as reviewNum rises. The dialog shows only for the
        // first two, but the timer resets and the count rises each time.
        if(PlayerPrefs.GetFloat("reviewTime") > 300.0f * (reviewNum*0.5f + 1)){
            if(reviewNum <= 1){
                Common.ShowReviewDialog();
            }
            Common.ResetReviewTime();
            PlayerPrefs.SetInt("reviewNum", reviewNum + 1);
        }
    }
}
