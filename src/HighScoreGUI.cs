using UnityEngine;

public class HighScoreGUI : ScoreList {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

	public void Show(bool show){
		if (show) {
			RefreshScores();
		} else {
			Hide();
		}
	}

	// refresh the high scores based on what is in the high score list
	public void RefreshScores() {
		int[] scores = new int[3];
		if (HighScoreList.Scores != null) {
			scores[0] = HighScoreList.Scores[HighScoreList.Scores.Count-1];
			scores[1] = HighScoreList.Scores[HighScoreList.Scores.Count-2];
			scores[2] = HighScoreList.Scores[HighScoreList.Scores.Count-3];
			SetScores(scores, 3);
		}
	}
}
