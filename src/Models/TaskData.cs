/*
 * Row model for one Gantt task as filled by GetTaskSource: ids, dates held as strings, resource
 * and team ids with their display names, and a bool flag.
 */
using System;

namespace Sample.Models
{
    public class TaskData
    {
        public int ProjectId { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public int TaskId { get; set; }
        public int? ParentId { get; set; }
        public string TaskName { get; set; }
        public int Duration { get; set; }
        public int Progress { get; set; }
        /// <summary>
        /// GetTaskSource fills Progress and never sets PercentDone, so PercentDone stays 0 in the
        /// tasks it loads.
        /// </summary>
        public int PercentDone { get; set; }
        public string Predecessor { get; set; }
        public string WBS { get; set; }
        public string ResourceName { get; set; }
        public int ResourceId { get; set; }
        public int TeamId { get; set; }
        public string TeamName { get; set; }
        public bool Investigate { get; set; }

    }
}
