/*
 * Event data for a change of results display mode. It carries the previous and the new
 * ResultsDisplayMode and three flags set by the raiser: perform a search, check license issues,
 * and whether these are the first results.
 */
using System;

namespace RalleBex.SearchControl
{
    public class ResultsDisplayModeChangedEventsArgs : EventArgs
    {
        public ResultsDisplayModeChangedEventsArgs(ResultsDisplayMode lastMode, ResultsDisplayMode mode, bool search, bool checkLicensesIssues, bool isFirstResults)
            : base()
        {
            LastMode = lastMode;
            DisplayMode = mode;
            PerformSearch = search;
            CheckLicensesIssues = checkLicensesIssues;
            IsFirstResults = isFirstResults;
        }
        public ResultsDisplayMode LastMode { get; set; }
        public ResultsDisplayMode DisplayMode { get; set; }
        public bool PerformSearch { get; set; }
        public bool CheckLicensesIssues { get; set; }
        public bool IsFirstResults { get; set; }
    }
}
