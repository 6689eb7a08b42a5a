using UnityEngine;


public class RoundScore : MonoBehaviour
{
    [SerializeField]
    LGNumberSprite _round;
    [SerializeField]
    LGNumberSprite _points;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void SetScore(int round, int score)
    {
        _round.Value = round;
        _points.Value = score;
    }
}
