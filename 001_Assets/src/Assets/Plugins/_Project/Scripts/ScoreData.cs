using System;

/// <summary>
/// One dated score of a profile (a game's score, a daily test result), as WS_ProfileHandler hands it out.
/// </summary>
public struct ScoreData
{
	public int score;
	public DateTime datum;
}
