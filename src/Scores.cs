/*
 * Shows the running score from GM each frame and, when PlayerDead is called, hides it, opens the
 * end panel and ranks the score against GM's records before writing the board text. RestartGame
 * resumes time and reloads the active scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Scores : MonoBehaviour
{
    public Text scoreText;
    public GameObject endGamePanel;
    public Text ScoreBoard;
    int playerScore;


    // Start is called before the first frame update
    void Start()
    {
        endGamePanel.SetActive(false);
        playerScore = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // The format 00000 pads to five digits, so 42 shows as 00042.
        scoreText.text = GM.controller.score.ToString("00000");
    }

    public void PlayerDead()
    {
        scoreText.enabled = false;
        endGamePanel.SetActive(true);
        playerScore = GM.controller.score;
        // With records 300, 200, 100 and score 250, the second branch leaves 300, 250, 200 as the
        // first three entries, which are the only ones shown.
        if (GM.controller.score > GM.controller.records[2] && GM.controller.score < GM.controller.records[1])
        {
            GM.controller.records.Insert(2, GM.controller.score);
        }
        else if (GM.controller.score > GM.controller.records[1] && GM.controller.score < GM.controller.records[0])
        {
            GM.controller.records.Insert(2, GM.controller.records[1]);
            GM.controller.records.Insert(1, GM.controller.score);
        }
        else if (GM.controller.score > GM.controller.records[0])
        {
            GM.controller.records[2] = GM.controller.records[1];
            GM.controller.records[1] = GM.controller.records[0];
            GM.controller.records[0] = GM.controller.score;
        }
        ScoreBoard.text = "YOUR SCORE\n" + playerScore + "\n\n\n1 - " + GM.controller.records[0] + "\n2 - " + GM.controller.records[1] + "\n3 - " + GM.controller.records[2];

    }
    
    public void RestartGame()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        GM.controller.score = 0;
    }
}
