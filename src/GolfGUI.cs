/*
 * Gives the game mode one place to drive the golf HUD. It writes round, score and bonus numbers
 * into LGNumberSprite displays, toggles labels, the bonus panel and the hole-in-one banner, shows
 * or hides the high-score list, and passes picked-up power-ups to an ActiveBonusList. Each method
 * only sets values or visibility, so call order matters only for which state is shown last.
 */
using UnityEngine;

public class GolfGUI : MonoBehaviour 
{
    [SerializeField]
    private LGNumberSprite _roundText = null;
    [SerializeField]
    public LGNumberSprite _scoreText = null;
    [SerializeField]
    private HighScoreGUI _highscore = null;
    [SerializeField]
    private LGNumberSprite _bonusScore = null;

    [SerializeField]
    private GameObject _bonus = null;
    [SerializeField]
    private GameObject _bonusLabel = null;
    [SerializeField]
    private GameObject _roundLabel = null;

    [SerializeField]
    private ActiveBonusList _powerupList = null;

    [SerializeField]
    private GameObject _holeInOne = null;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

    public void SetRound(int round)
    {
        _roundText.Value = round;
    }

    public void SetScore(int score)
    {
        _scoreText.Value = score;
    }

    /// <summary>
    /// Only the high-score list is null-checked; every other method here expects its inspector
    /// reference to be assigned.
    /// </summary>
    public void ShowHighScoreList(bool show)
    {
        if (_highscore != null)
        {
            _highscore.Show(show);
        }
    }

    /// <summary>
    /// Sets the value before showing the panel, so it never shows with the previous number.
    /// </summary>
    public void ShowBonusScore(int bonusScore)
    {
        _bonusScore.Value = bonusScore;

        _bonus.SetActive(true);
    }

    public void HideBonusScore()
    {
        _bonus.SetActive(false);
    }

    /// <summary>
    /// During a bonus round the round number and its label are replaced by the bonus label; false
    /// restores the normal round display.
    /// </summary>
    public void ShowBonusRound(bool show)
    {
        if (show)
        {
            _roundText.gameObject.SetActive(false);
            _roundLabel.SetActive(false);
            _bonusLabel.SetActive(true);
        }
        else
        {
            _roundText.gameObject.SetActive(true);
            _roundLabel.SetActive(true);
            _bonusLabel.SetActive(false);
        }

    }

    /// <summary>
    /// The icon appears only on a later frame, when ActiveBonusList.Update drains its queue.
    /// </summary>
    public void AddActivePowerUp(int powerUpIndex)
    {
        _powerupList.Add(powerUpIndex);
    }

    public void ShowHoleInOne(bool show)
    {
        _holeInOne.SetActive(show);
    }
}
