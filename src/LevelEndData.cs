/*
 * Holds the data for one finished level: outcome, level and season, type, points, stars, task
 * numbers, and moves and time with the amounts used.
 */
using System;

public class LevelEndData
{
    public bool IsWin;
    public int LevelNumber;
    public int Season;
    public LevelType Type;

    public int Points;

    public int Moves;
    public int Time;
    public int Stars;

    public TermsData Terms;
    public int Task1Number;
    public int Task2Number;
    public int Task3Number;

    public int UsedMoves;
    public int UsedTime;
}
