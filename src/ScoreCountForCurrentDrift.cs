/*
 * Turns the running drift score into a star rating on the attached Text every frame, and above 90
 * shows the txtDriftMaster object, which a coroutine hides again two seconds later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScoreCountForCurrentDrift : MonoBehaviour
{
    public GameObject txtDriftMaster;
    public int scoreCount;
    private Text scoreText;
    void Awake()
    {
        scoreText = GetComponent<Text>();
    }

    IEnumerator viewForSomeSeconds()
    {
        yield return new WaitForSeconds(2f);
        txtDriftMaster.SetActive(false);
    }

    void Update()
    {
        if (scoreCount == 0)
        {
            scoreText.text = string.Empty;
        }
        else if (scoreCount > 0 && scoreCount <= 20)
        {
            scoreText.text = "*";
        }
        else if (scoreCount > 20 && scoreCount <= 40)
        {
            scoreText.text = "* *";
        }
        else if (scoreCount > 40 && scoreCount <= 60)
        {
            scoreText.text = "* * *";
        }
        else if (scoreCount > 60 && scoreCount <= 80 && (scoreCount % 5) == 0)
        {
            // Reached only on multiples of 5, so a score of 73 leaves the earlier text in place,
            // while 75 shows four stars and +25 (75 minus 50).
            scoreText.text = "* * * *\n +" + (scoreCount - 50).ToString();
        }
        else if (scoreCount > 80 && (scoreCount % 5) == 0)
        {
            scoreText.text = "* * * * *\n +" + (scoreCount - 50).ToString();
        }

        if (scoreCount > 90)
        {
            txtDriftMaster.SetActive(true);
            StartCoroutine(viewForSomeSeconds());
        }
    }
}
