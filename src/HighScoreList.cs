/*
 * Keeps a static table of the top 15 integer scores stored in PlayerPrefs. It loads on first use,
 * inserts each new score in sorted order and saves after every submit.
 */
using UnityEngine;
using System.Collections.Generic;
using AwesomeEngine.Gui.Menu;
using AwesomeEngine.Gui.Components;
using AwesomeEngine.Gui.Hud;
using AwesomeEngine.Core;
using AwesomeEngine.World;

public class HighScoreList
{
    [SerializeField]
    public static List<int> Scores;

    static private int MaxScores = 15;

    static public void SubmitScore(int score)
    {
		if (Scores == null)
			LoadScores ();
        if (Scores != null)
        {
            Scores.Add(score);
            Scores.Sort();
            // After LoadScores the list holds 15 entries, so one add makes 16. After the ascending
            // sort, removing index 0 drops the lowest; for example, a 0 leaves when 40 joins
            // fifteen zeros.
            if (Scores.Count > MaxScores)
                Scores.RemoveAt(0);
            SaveScores();
        }
    }

    static public void LoadScores()
    {
        Scores = new List<int>();
        for (int i = 0; i < MaxScores; i++)
        {
            Scores.Add(PlayerPrefs.GetInt("LG_AR_CB_HS_" + i, 0));
        }
    }

    static private void SaveScores()
    {
        if (Scores != null)
        {
            for(int i = 0; i < MaxScores; i++)
            {
                PlayerPrefs.SetInt("LG_AR_CB_HS_" + i, Scores[i]);
            }
        }
    }

    static public void OutputList()
    {
		if (Scores == null)
        	LoadScores();

        for (int i = 0; i < MaxScores; i++)
        {
            Debug.Log("HS " + i + ":" + Scores[i]);
        }
    }
}
