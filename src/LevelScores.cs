/*
 * Keeps integer scores in a grid indexed by level, then round. The grid is created full of zeros
 * on first use and summed into per-level totals and an overall score. Every public reader and
 * SetScore call LoadScores first. ResetScores discards the grid so the next load rebuilds it at
 * the current TotalLevels by TotalRounds size. Totals are recomputed on each read, and TotalScore
 * adds BonusScore on top. OutputScores reads the grid without loading, so an earlier call must
 * have created it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LevelScores
{
    [SerializeField]
	private List<int[]> _scores;
    private int[] _totals;
    private int _totalScore;

    public int BonusScore;
    public int TotalLevels = 3;
    public int TotalRounds = 1;

    public LevelScores()
    {
           
    }

    private void LoadScores()
    {
        if (_scores == null)
        {
            _scores = new List<int[]>();

            _totals = new int[TotalLevels];

            while (_scores.Count < TotalLevels)
            {
                int[] levelScore = new int[TotalRounds];

                for (int i = 0; i < TotalRounds; i++)
                {
                    levelScore[i] = 0;
                }

                _scores.Add(levelScore);
            }
        }
    }

    private void SaveScores()
    {
    }

    private void SetTotals()
    {
        _totalScore = 0;
        for (int i = 0; i < _scores.Count; i++)
        {
            _totals[i] = 0;
            for (int j = 0; j < _scores[i].Length; j++)
            {
                _totals[i] += _scores[i][j];
            }
            _totalScore += _totals[i];
        }
    }

    public List<int[]> GetScores()
    {
        LoadScores();
        return _scores;
    }

    public void SetScore(int level, int round, int score)
    {
        Debug.Log("Setting score:" + score + " - level:" + level + " - round:" + round);
        LoadScores();

        if (_scores != null)
        {
            // Indexes are zero-based; with the defaults of 3 levels and 1 round, valid calls use
            // level 0 to 2 and round 0 only.
            _scores[level][round] = score;
        }
        SaveScores();
    }

    public void ResetScores(){
        _scores = null;
        LoadScores();
    }

    public int[] GetLevelTotals()
    {
        LoadScores();
        SetTotals();
        return _totals;
    }

    public int TotalScore()
    {
        LoadScores();
        SetTotals();
        return _totalScore + BonusScore;
    }

    public void OutputScores()
    {
        for (int i = 0; i < _scores.Count; i++)
        {
            for (int j = 0; j < _scores[i].Length; j++)
            {
                Debug.Log("Level: " + i + " - Round: " + j + " - Score: " + _scores[i][j]);
            }
        }
    }
}
