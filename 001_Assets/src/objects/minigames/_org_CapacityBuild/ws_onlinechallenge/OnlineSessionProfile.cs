/*
 * Holds one online session participant's profile fields and per-game scores, and orders
 * participants by total score.
 */
using System;

public class OnlineSessionProfile : IComparable
{
    public string m_Name;
    public int m_TotalScore = 0;
    /// <summary>
    /// Four game slots; SetScore keeps m_TotalScore equal to their sum.
    /// </summary>
    public int[] m_ScoreGames = new int[4];
    public string m_Age;
    public string m_Birthdate;
    public string m_City;
    public string m_Color;
    public string m_Country;
    public string m_Food;
    public string m_Gender;
    public string m_Hobby;
    public string m_BrainCapacity;
    public string m_PlayerRankName;
    public string m_TrophyCount;
    public int m_PlayerIconIndex;
    public int m_PlayerRankIconIndex;
    public int m_IndexInPlayerList;
    public int m_IndexOfRankObject;
    public int m_LastPosition;

    public int m_Privacy = 2;

    public OnlineSessionProfile(string m_Name)
    {
        this.m_Name = m_Name;
    }

    /// <summary>
    /// Sorts ascending by total score; a null object counts as smaller. On equal totals, name order
    /// is reversed: when String.Compare reports -1 for "Anna" against "Ben", this returns 1, so
    /// Anna sorts after Ben.
    /// </summary>
    int IComparable.CompareTo(object obj)
    {
        if (obj == null)
        {
            return 1;
        }
        OnlineSessionProfile otherOSP = (OnlineSessionProfile)obj;
        if (this.m_TotalScore < otherOSP.m_TotalScore)
        {
            return -1;
        }
        else if (this.m_TotalScore > otherOSP.m_TotalScore)
        {
            return 1;
        }
        else if (String.Compare(this.m_Name, otherOSP.m_Name) == -1)
        {
            return 1;
        }
        else if (String.Compare(this.m_Name, otherOSP.m_Name) == 1)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// Adds to the game's score rather than replacing it and recomputes the total; returns 1, or -1
    /// with nothing changed when gameNumber is outside 0-3.
    /// </summary>
    public int SetScore(int score, int gameNumber)
    {
        if (gameNumber >= 0 && gameNumber < 4)
        {
            this.m_ScoreGames[gameNumber] += score;
            this.m_TotalScore = this.m_ScoreGames[0] + this.m_ScoreGames[1] + this.m_ScoreGames[2] + this.m_ScoreGames[3];
            return 1;
        }
        return -1;
    }
}
