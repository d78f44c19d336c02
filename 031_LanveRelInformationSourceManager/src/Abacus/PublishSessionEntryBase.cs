/*
 * Models a tree of publish-session log entries for a WPF log view. Each entry keeps start and end
 * times, a Duration and a live elapsed time (Ticked) that counts from the start while the entry
 * ticks. Setting EndTime or Parent calls UpdateDuration, which measures from the entry's start, or
 * from its first sibling's start when siblings are set, and can pass the same end time up through
 * the parents down to a rank floor. Tick starts and refreshes the live count, and LastTick freezes
 * it at the last child's latest valid time. Status and expansion changes walk PathFromRoot, and
 * PublishSessionLogEntries holds the children, looked up by EntriesID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Runtime.Base.ObjectModel;


namespace LanveRel.InformationSourceManager.Abacus
{
    /// <summary>
    /// Subclasses supply IsSiblingsSet and GetFirstInSibling, which UpdateDuration uses to decide
    /// where a duration starts.
    /// </summary>
    public abstract class PublishSessionEntryBase : PropertyBag
    {
        /// <summary>
        /// Width the log view gives each entry's row (set on the tree items from the tree's
        /// ActualWidth; the entry templates size to it).
        /// </summary>
        public static readonly System.Windows.DependencyProperty RelativeWidthProperty =
            System.Windows.DependencyProperty.RegisterAttached("RelativeWidth", typeof(double), typeof(PublishSessionEntryBase), new System.Windows.PropertyMetadata(0.0));

        public static double GetRelativeWidth(System.Windows.DependencyObject element)
        {
            return (double)element.GetValue(RelativeWidthProperty);
        }

        public static void SetRelativeWidth(System.Windows.DependencyObject element, double value)
        {
            element.SetValue(RelativeWidthProperty, value);
        }

        PublishSessionEntryBase _parent;
        PublishSessionLogEntries _children;
        /// <summary>
        /// Acts as the floor in UpdateDuration: an entry whose rank is below the caller's
        /// upmostRank is not updated and stops the bubbling.
        /// </summary>
        int _rank = 0;
        int _serverID;
        int _entriesID;

        DateTime _startTime;
        DateTime _endTime;
        TimeSpan _duration;

        bool _isCurrent = false;
        bool _isExpanded = true;
        bool _isSelected = true;
        bool _isTicking = false;
        bool _isLastTicked = false;
        bool _isFetchedWhileBuilt = false;
        /// <summary>
        /// Holds the tick start as DateTime ticks wrapped in a TimeSpan; zero means ticking has
        /// never started (see IsTicksProvided).
        /// </summary>
        TimeSpan _tickStart = TimeSpan.Zero;
        /// <summary>
        /// Added to the live elapsed time in Ticked.
        /// </summary>
        TimeSpan _timmerGap = TimeSpan.Zero;
        /// <summary>
        /// Last live elapsed value, so a frozen result that comes out slightly smaller can fall
        /// back to it.
        /// </summary>
        TimeSpan _lastTicked = TimeSpan.Zero;

        public bool IsLastTicked { get { return _isLastTicked; } private set { UpdateOnChangeAndRaise(ref _isLastTicked, value, "IsLastTicked"); } }
        public bool IsCurrent { get { return _isCurrent; } set { UpdateOnChangeAndRaise(ref _isCurrent, value, "IsCurrent"); } }
        public bool IsTicksProvided { get { return _tickStart != TimeSpan.Zero; } }
        /// <summary>
        /// Uses the Seconds component (0–59), not TotalSeconds, so 60.4 seconds elapsed gives
        /// Seconds 0 and this is false.
        /// </summary>
        public bool IsTickedPositiveTime { get { return Ticked.Seconds > 0; } }

        /// <summary>
        /// Gets or sets whether the related UI is ticking
        /// </summary>
        public bool IsTicking
        {
            get
            {
                return _isTicking;
            }
            private set
            {
                // The body runs only when the value actually changes, so repeated Tick calls do
                // not reset the start.
                if (UpdateOnChangeAndRaise(ref _isTicking, value, "IsTicking"))
                {
                    if (value) // Just started ticking
                    {
                        // if start is valid
                        if (IsValidStartTime)
                        {
                            // A valid StartTime becomes the tick origin, so Ticked counts from
                            // when the entry began rather than from the first tick.
                            _tickStart = TimeSpan.FromTicks(StartTime.Ticks);
                            if (Ticked.Seconds > 0) RaisePropertyChanged("IsTickedPositiveTime");
                        }
                        else // Start is invalid, use now as start
                        {
                            // StartTime equal to DateTime.MinValue would give a huge elapsed time,
                            // so the current clock is used instead.
                            _tickStart = TimeSpan.FromTicks(DateTime.Now.Ticks);
                        }
                    }

                    // Raised both when ticking starts and when it stops, so bindings reread the
                    // elapsed time in both cases.
                    RaisePropertiesChanged(new[] { "Ticked", "IsTicksProvided" });
                }
            }
        }

        public TimeSpan TimmerGap
        {
            get { return _timmerGap; }
            set { _timmerGap = value; }
        }

        /// <summary>
        /// Between strat time and latest known time
        /// </summary>
        public TimeSpan Ticked
        {
            get
            {
                if (!IsTicksProvided) return TimeSpan.Zero;

                if (IsLastTicked)
                {
                    // DO NOT directly use validation from end because some times the end may be less than start

                    if (Children == null || Children.Count() == 0)
                    {
                        return TimeSpan.Zero;
                    }
                    var lastChild = Children.Last();
                    if (!lastChild.IsValidValue(lastChild.LatestValidTime))
                    {
                        return TimeSpan.Zero;
                    }

                    // Clamped at zero; e.g. last child ends 10:00:05 and ticking started 10:00:00
                    // gives 5 seconds.
                    var ticked = TimeSpan.FromTicks(Math.Max(0, lastChild.LatestValidTime.Ticks - _tickStart.Ticks));
                    // This is fixing the last one with 1 tick less than second one issue!
                    if (IsFetchedWhileBuilt && ticked < _lastTicked) return _lastTicked;

                    return ticked;
                }

                // Live value is now minus the tick start plus the gap, cached each time it is
                // read.
                _lastTicked = TimeSpan.FromTicks(DateTime.Now.Ticks - _tickStart.Ticks + _timmerGap.Ticks);
                return _lastTicked;
            }
        }

        public List<PublishSessionEntryBase> PathToRoot
        {
            get
            {
                var path = new List<PublishSessionEntryBase>();
                // Walks Parent links, so the list starts with this entry and ends with the root.
                for (var item = this; item != null; item = item.Parent)
                {
                    path.Add(item);
                }
                return path;
            }
        }

        public List<PublishSessionEntryBase> PathFromRoot
        {
            get
            {
                var path = PathToRoot;
                // Reverses the fresh list built by PathToRoot in place, so the root comes first.
                path.Reverse();
                return path;
            }
        }

        public DateTime LatestValidTime { get { return IsValidEndTime ? EndTime : StartTime; } }
        public int Rank { get { return _rank; } set { UpdateOnChangeAndRaise(ref _rank, value, "Rank"); } }
        public PublishSessionEntryBase Parent
        {
            get { return _parent; }
            set
            {
                // Runs only when the parent actually changes to a non-null entry.
                if (UpdateOnChangeAndRaise(ref _parent, value, "Parent"))
                {
                    if (value != null)
                    {
                        UpdateDuration(LatestValidTime, false, false, Rank);

                        // If this is bubbling up to grouped children parents, update the first one -- group on publish but expand on for SessionsView
                        if (this is PublishSessionLogEntry && (this as PublishSessionLogEntry).GroupedPrevSiblings != null && (this as PublishSessionLogEntry).GroupedPrevSiblings.Count() > 0 && (this as PublishSessionLogEntry).GroupedPrevSiblings.First() != this)
                        {
                            (this as PublishSessionLogEntry).GroupedPrevSiblings.First().UpdateDuration(LatestValidTime, true, false, Rank);
                        }
                    }
                }
            }
        }

        public PublishSessionLogEntries Children { get { return _children; } set { UpdateOnChangeAndRaise(ref _children, value, "Children"); } }
        public int ServerID { get { return _serverID; } set { UpdateOnChangeAndRaise(ref _serverID, value, "ServerID"); } }

        public int EntriesID { get { return _entriesID; } set { UpdateOnChangeAndRaise(ref _entriesID, value, "EntriesID"); } }

        public DateTime StartTime
        {
            get { return _startTime; }
            set
            {
                if (UpdateOnChangeAndRaise(ref _startTime, value, "StartTime"))
                {
                    //-- this will override duration updated by sibling updates - which calculates start from first sibling 
                    if (!IsValidEndTime) UpdateDuration(value, false, false, Rank);
                }
            }
        }

        /// <summary>
        /// Setting the end recomputes the duration from LatestValidTime, which falls back to
        /// StartTime when the end is DateTime.MinValue, and the parents' durations up to the root.
        /// </summary>
        public DateTime EndTime { get { return _endTime; } set { if (UpdateOnChangeAndRaise(ref _endTime, value, "EndTime")) UpdateDuration(LatestValidTime, true, true, 0); } }

        public bool IsFetchedWhileBuilt { get { return _isFetchedWhileBuilt; } set { UpdateOnChangeAndRaise(ref _isFetchedWhileBuilt, value, "IsFetchedWhileBuilt"); } }

        public TimeSpan Duration { get { return _duration; } set { UpdateOnChangeAndRaise(ref _duration, value, "Duration"); } }

        public bool IsExpanded { get { return _isExpanded; } set { UpdateOnChangeAndRaise(ref _isExpanded, value, "IsExpanded"); } }
        public bool IsSelected { get { return _isSelected; } set { UpdateOnChangeAndRaise(ref _isSelected, value, "IsSelected"); } }
        public bool IsValidStartTime { get { return IsValidValue(StartTime); } }
        public bool IsValidEndTime { get { return IsValidValue(EndTime); } }
        public bool IsValidDuration { get { return IsValidValue(Duration); } }
        public bool IsValidTimeSettings { get { return IsValidStartTime && IsValidEndTime && IsValidDuration; } }
        public bool HasTimeSettings { get { return IsValidStartTime || IsValidEndTime || IsValidDuration; } }

        public abstract bool IsSiblingsSet { get; }

        /// <summary>
        /// Children is created here, so a new entry starts with an empty collection rather than
        /// null.
        /// </summary>
        public PublishSessionEntryBase(int entriesID) : base((BindableObject)null)
        {
            this.EntriesID = entriesID;
            this.Children = new PublishSessionLogEntries();
        }

        public PublishSessionEntryBase(int serverID, int entriesID) : this(entriesID) { this.ServerID = serverID; }

        public void ExpandPathFromRoot()
        {
            PathFromRoot.ForEach(e => e.IsExpanded = true);
        }

        public void ExpandPathFromRootAndSelect()
        {
            PathFromRoot.ForEach(e => e.IsExpanded = true);
            IsSelected = true;
        }

        public void UpdateWarningFromRoot() { UpdateStatusFromRoot(PublishSessionLogEntry.Result.Warning); }
        public void UpdateFailFromRoot() { UpdateStatusFromRoot(PublishSessionLogEntry.Result.Fail); }
        public void UpdateSuccessFromRoot() { UpdateStatusFromRoot(PublishSessionLogEntry.Result.Success); }

        public void UpdateStatusFromRoot(PublishSessionLogEntry.Result result)
        {
            // Don't update the first item (level 1) to be faield
            if (result == PublishSessionLogEntry.Result.Fail)
            {
                // For Fail, entries of rank 1 are skipped unless they are this entry; e.g. on a
                // path ranked 0, 1, 2 ending at this entry, ranks 0 and 2 become Fail while rank 1
                // keeps its state.
                PathFromRoot.OfType<PublishSessionLogEntry>().Where(e => e == this || !(e.Rank == 1)).ToList().ForEach(e => e.ResultState = result);
                return;
            }

            // Other results go to every PublishSessionLogEntry on the path; entries of other types
            // are filtered out by OfType.
            PathFromRoot.OfType<PublishSessionLogEntry>().ToList().ForEach(e => e.ResultState = result);
        }
        public void UpdateDuration(DateTime endTime, bool isUpdatingSelf, bool isBubblingToRoot, int upmostRank)
        {
            // Entries ranked below the floor neither update nor pass the call to their parent.
            if (Rank < upmostRank) return;

            // An end of DateTime.MinValue skips this entry's own update, but bubbling to the
            // parent still happens.
            if (isUpdatingSelf && IsValidValue(endTime))
            {
                var start = StartTime;
                // Grouped siblings are measured from the first sibling's start; e.g. first sibling
                // starts 10:00 and this entry ends 10:03 gives 3 minutes.
                if (IsSiblingsSet) start = GetFirstInSibling().StartTime;

                this.Duration = TimeSpan.FromTicks(endTime.Ticks).Subtract(TimeSpan.FromTicks(start.Ticks));
            }

            // Ancestors receive the same end time with isUpdatingSelf set, so each measures from
            // its own start to this end.
            if (isBubblingToRoot && Parent != null) Parent.UpdateDuration(endTime, true, true, upmostRank);
        }

        public void Tick()
        {
            // The first call fixes the tick start; later calls only refresh Ticked.
            IsTicking = true;

            RaisePropertyChanged("Ticked");
            // The positive-time notification is raised once per entry, at the first tick whose
            // Seconds component is at least 1.
            if (Ticked.Seconds >= 1 && !_isTickedPositiveRaised)
            {
                _isTickedPositiveRaised = true;
                RaisePropertyChanged("IsTickedPositiveTime");
            }
        }

        /// <summary>
        /// Set only by Tick and not cleared in the code shown.
        /// </summary>
        bool _isTickedPositiveRaised = false;

        public void LastTick()
        {
            // Does nothing unless ticking. IsLastTicked is set before IsTicking is cleared, so the
            // Ticked notifications raised here read the frozen value from the last child, not the
            // clock.
            if (IsTicking)
            {
                IsLastTicked = true;
                RaisePropertyChanged("Ticked");
                IsTicking = false;
            }
        }

        protected abstract PublishSessionEntryBase GetFirstInSibling();

        /// <summary>
        /// Sentinels: -1 or below, MinValue, null or empty string, and a missing nullable all count
        /// as not set.
        /// </summary>
        protected bool IsValidValue(int value) { return value > -1; }
        protected bool IsValidValue(TimeSpan value) { return value != TimeSpan.MinValue; }
        protected bool IsValidValue(string value) { return !String.IsNullOrEmpty(value); }
        protected bool IsValidValue(DateTime value) { return value != DateTime.MinValue; }
        protected bool IsValidValue(long? value) { return value.HasValue && value > -1; }
    }


    public class PublishSessionLogEntries : BindableCollection<PublishSessionEntryBase>
    {
        public PublishSessionLogEntries() : base() { }

        /// <summary>
        /// Trace levels listed from Minimal to Full.
        /// </summary>
        public static List<PublishSessionLogEntry.TraceLevels> AvailableTraceLevels = new List<PublishSessionLogEntry.TraceLevels> { PublishSessionLogEntry.TraceLevels.Minimal, PublishSessionLogEntry.TraceLevels.Normal, PublishSessionLogEntry.TraceLevels.Detailed, PublishSessionLogEntry.TraceLevels.Diagnostic, PublishSessionLogEntry.TraceLevels.Full };


        PublishSessionLogEntry.TraceLevels _traceLevel = PublishSessionLogEntry.TraceLevels.Normal;

        public PublishSessionEntryBase FirstChild { get { return this.FirstOrDefault(); } }
        /// <summary>
        /// Looks up by EntriesID, not by position, with a linear scan that returns the first match
        /// or null; this hides the positional int indexer.
        /// </summary>
        public PublishSessionEntryBase this[int entriesID]
        {
            get
            {
                foreach (var item in this)
                {
                    if (item.EntriesID == entriesID) return item;
                }
                return null;
            }
            set
            {
                // The setter only replaces an entry that already exists with that EntriesID; if
                // none matches, nothing is added.
                var item = this[entriesID];
                if (item == null) return;

                base[IndexOf(item)] = value;
            }
        }

        /// <summary>
        /// Gives positional access again; the bool argument only tells this indexer apart from the
        /// EntriesID one.
        /// </summary>
        public PublishSessionEntryBase this[int index, bool dummy] { get { return base[index]; } }

        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            // FirstChild is raised only on Add, so removals and resets do not notify it.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                RaisePropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("FirstChild"));
            }
        }

        public delegate void NodeAdded(PublishSessionEntryBase sender);
        public NodeAdded NodeAdded_Event { get; set; }
    }
}
