/*
 * Which knee point standards apply: none (0), IEC, IEEE, or both.
 */
using SuperSverker.logic;
using BulkParser;

namespace SuperSverker.logic.Report
{
    public enum KneePointStatus
    {
        None = 0,       
        IEC,
        IEEE,
        BOTH
    }
}
