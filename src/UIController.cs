/*
 * Holds the live score and a static result score carried to the Result scene, and shows the saved
 * high score.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour {
    public Text scoreText;
    public Text highScoreText;

    static int resultScore;
    int score;

    public static int GetResultScore () {
        return resultScore;
    }
    public static void SetResultScore (int resultScore) {
        UIController.resultScore = resultScore;
    }
    public int GetScore () {
        return this.score;
    }
    public void SetScore (int newScore) {
        int startTextScore = score;
        score = newScore;
        // The score changes at once; only the text tweens, over 0.5 seconds, skips zero and ends
        // on the exact value.
        DOTween.To(()=>startTextScore, (int num) => {startTextScore=num;}, newScore, 0.5f).OnUpdate(()=>{if(startTextScore!=0)scoreText.text=startTextScore.ToString("D");}).OnComplete(()=>scoreText.text=newScore.ToString("D"));
    }

    void Awake () {
        // Reset for each scene, since statics persist.
        resultScore = 0;
        int highScore = PlayerPrefs.GetInt("score", 0);     //scoreが保存されていなかったら0
        if(highScore > 0){
            highScoreText.text = "high score\n"+ highScore.ToString("D");
        }
    }	
}
