/*
 * Shows a vertical list of per-round scores built from a prefab, one row per array entry. Only the
 * first rounds are shown, and a background is toggled along with the list.
 */
using UnityEngine;


public class ScoreList : MonoBehaviour
{
    public GameObject RoundScorePrefab;
    RoundScore[] _rounds;

    public float LineDistance = 1.0f;

    [SerializeField]
    GameObject _background;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void Hide()
    {
        if (_rounds != null)
        {
            for (int i = 0; i < _rounds.Length; i++)
            {
                _rounds[i].gameObject.SetActive(false);
            }
        }

        if (_background != null)
        {
            _background.SetActive(false);
        }
    }

    /// <summary>
    /// The rows are rebuilt only when the array length changes; otherwise the existing rows are
    /// reused and just updated.
    /// </summary>
    public void SetScores(int[] scores, int visibleRounds)
    {
        if (_rounds == null)
        {
            InitLabels(scores.Length);
        }
        else if (_rounds.Length != scores.Length)
        {
            for (int i = 0; i < _rounds.Length; i++)
            {
                Destroy(_rounds[i].gameObject);
            }
            InitLabels(scores.Length);
        }

        for (int i = 0; i < _rounds.Length; i++)
        {
            _rounds[i].SetScore(i + 1, scores[i]);
            // Every row gets its score, but only rows below visibleRounds are active; for example,
            // a value of 2 with 3 rows shows rounds 1 and 2.
            if (i < visibleRounds)
            {
                _rounds[i].gameObject.SetActive(true);
            }
            else
            {
                _rounds[i].gameObject.SetActive(false);
            }
        }

        if (_background != null)
        {
            _background.SetActive(true);
        }
    }

    void InitLabels(int rounds)
    {
        _rounds = new RoundScore[rounds];
        for (int i = 0; i < rounds; i++)
        {
            GameObject round = (GameObject)Instantiate(RoundScorePrefab, transform.position, transform.rotation);
            round.transform.parent = transform;
            // Each row sits LineDistance times its index below the list origin; for example, row 2
            // sits 2 units down when the distance is 1.
            round.transform.Translate(0, -LineDistance * i, 0);
            _rounds[i] = round.GetComponent<RoundScore>();
        }
    }
}
