/*
 * Shows the float score on the attached Text every frame, rounded to a whole number by
 * Convert.ToInt32.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class ScoreCounter : MonoBehaviour
{
    public float scoreCount;
    private Text scoreText;

    void Awake()
    {
        scoreText = GetComponent<Text>();
    }

    void Update()
    {
        scoreText.text = Convert.ToInt32(scoreCount).ToString();
    }
}
