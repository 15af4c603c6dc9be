/*
 * Reports a game start as its difficulty label and a game end as its final score, each as a plain
 * event string.
 */
using UnityEngine;

public class SnakeAnalytics : AnalyticsBase
{
    public static void ReportGameStart(string difficulty)
    {
        AnalyticsBase.ReportEvent(difficulty);
    }

    public static void ReportGameEnd(int finalScore)
    {
        AnalyticsBase.ReportEvent(finalScore.ToString());
    }
}
