/*
 * Scores a landing position by its distance from this object: a full MaxScore inside a dead-zone
 * radius, and linearly less beyond it, never below zero.
 */
using UnityEngine;

public class Hole : MonoBehaviour 
{
    public int MaxScore = 100;
    public float DeadZoneRadius = 1.0f;
    public float PointsPerDistanceUnit = 10.0f;

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    /// <summary>
    /// Subtracts the distance times PointsPerDistanceUnit, cut to an int, once the distance exceeds
    /// DeadZoneRadius. With the defaults 100, 1 and 10: distance 0.8 scores 100, 3.5 scores 65, and
    /// 12 drops to -20, which is clamped to 0.
    /// </summary>
    public int GetScore(Vector3 pos)
    {
        float distance;
        int score = MaxScore;
        distance = Vector3.Distance(pos, transform.position);
        if (distance > DeadZoneRadius)
        {
            score -= (int)(distance * PointsPerDistanceUnit);
        }
        if(score < 0)
        {
            score = 0;
        }
        return score;
    }
}
