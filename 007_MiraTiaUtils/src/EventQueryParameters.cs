/*
 * Holds the filter and paging settings for an event query: an optional site, sensor, rule list and
 * time window, plus page size, sort flag, page range and a ShowVQM flag. CopyFrom fills this
 * instance from another one, building new arrays and DateTime values rather than sharing them.
 * Equals and GetHashCode compare instances by value.
 */
using System;
using System.Linq;

namespace MiraTia.Utils
{
    public class EventQueryParameters
    {
        public uint? SiteId { get; set; }
        public uint? SensorId { get; set; }
        /// <summary>
        /// Null means no rule filter. The order of entries matters to neither Equals nor
        /// GetHashCode.
        /// </summary>
        public uint[] RulesGuids { get; set; }  

        public uint NumberEventsPerPage { get; set; }
        public bool Sort { get; set; }
        public uint StartPage { get; set; }
        public uint EndPage { get; set; }

        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }

        public bool ShowVQM { get; set; }

        /// <summary>
        /// Not copied by CopyFrom and not part of Equals or GetHashCode.
        /// </summary>
        public bool IsNumberEventsPerPageChanged { get; set; }
        /// <summary>
        /// Defaults are 100 events per page, sorting on, pages 1 to 2, ShowVQM on, and no site,
        /// sensor, rule or time filter.
        /// </summary>
        public EventQueryParameters()
        {
            SiteId = null;
            SensorId = null;
            RulesGuids = null;

            NumberEventsPerPage = 100;
            Sort = true;
            StartPage = 1;
            EndPage = 2;
            StartTime = null;
            EndTime = null;
            ShowVQM = true;
            IsNumberEventsPerPageChanged = false;
        }

        public void CopyFrom(EventQueryParameters other)
        {
            this.NumberEventsPerPage = other.NumberEventsPerPage;
            this.Sort = other.Sort;
            this.StartPage = other.StartPage;
            this.EndPage = other.EndPage;            
            this.ShowVQM = other.ShowVQM;

            this.SiteId = other.SiteId;
            this.SensorId = other.SensorId;

            // Rebuilt from Ticks, so the copy's Kind becomes Unspecified, while the instant still
            // compares equal in Equals.
            this.StartTime = other.StartTime.HasValue ? new DateTime(other.StartTime.Value.Ticks) : (DateTime?)null;
            this.EndTime = other.EndTime.HasValue ? new DateTime(other.EndTime.Value.Ticks) : (DateTime?)null;

            // Copies rules only when the source has at least one. For a null or empty source list,
            // the current RulesGuids is kept rather than cleared.
            if (other.RulesGuids != null && other.RulesGuids.Any())
            {
                this.RulesGuids = new uint[other.RulesGuids.Count()];
                for (int i = 0; i < other.RulesGuids.Count(); i++)
                {
                    this.RulesGuids[i] = other.RulesGuids[i];
                }
            }            
        }

        public override bool Equals(object obj)
        {
            EventQueryParameters other = obj as EventQueryParameters;

            if (other == null)
                return false;

            // Each nullable field matches when both sides are null or both hold the same value;
            // one null and one set counts as a mismatch.
            bool equals = (this.NumberEventsPerPage == other.NumberEventsPerPage) &&
                          (this.Sort == other.Sort) && (this.StartPage == other.StartPage) &&
                          (this.EndPage == other.EndPage) && (this.ShowVQM == other.ShowVQM) &&
                          ((SiteId.HasValue || other.SiteId.HasValue) ? ((SiteId.HasValue && other.SiteId.HasValue) && (SiteId.Value == other.SiteId.Value)) : true) &&
                          ((SensorId.HasValue || other.SensorId.HasValue) ?((SensorId.HasValue && other.SensorId.HasValue) && (SensorId.Value == other.SensorId.Value)): true) &&
                          ((StartTime.HasValue || other.StartTime.HasValue) ? ((StartTime.HasValue && other.StartTime.HasValue) && (StartTime.Value == other.StartTime.Value)) : true) &&
                          ((EndTime.HasValue || other.EndTime.HasValue) ? ((EndTime.HasValue && other.EndTime.HasValue) && (EndTime.Value == other.EndTime.Value)) : true);
            // Rule lists are compared only when both are non-null and the same length, checking
            // that each rule of this instance occurs in the other, so {1,2} equals {2,1}. If
            // either list is null or the lengths differ, the rule lists do not affect the result.
            if (equals && RulesGuids != null && other.RulesGuids != null && RulesGuids.Length == other.RulesGuids.Length)
            {

                for (int i = 0; i < RulesGuids.Length; i++)
                {
                    var searchResult = other.RulesGuids.Where(r => r == RulesGuids[i]);
                    if (searchResult == null || !searchResult.Any())
                        return false;
                }
            }
            
            return equals;
        }

        /// <summary>
        /// Combines field hashes with XOR, so rule order does not change the result, which matches
        /// the order-free comparison in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = this.NumberEventsPerPage.GetHashCode() ^ this.Sort.GetHashCode() ^ this.StartPage.GetHashCode() ^
                this.EndPage.GetHashCode() ^ this.ShowVQM.GetHashCode();

            if (SiteId != null)
                hash ^= SiteId.GetHashCode();

            if (SensorId != null)
                hash ^= SensorId.GetHashCode();

            if (StartTime != null)
                hash ^= StartTime.GetHashCode();

            if (EndTime != null)
                hash ^= EndTime.GetHashCode();

            if (RulesGuids != null)
            {
                for (var i = 0; i < RulesGuids.Length; i++)
                {
                    hash ^= RulesGuids[i].GetHashCode();
                }
            }
            return hash;
        }
    }
}
