/*
 * Holds the settings a user picks for processing one cloud (process type, trace level, row cap,
 * dummy mode and table filters) and turns them into a ProcessInfo. An instance is built either
 * from an AvailableCloud, which must carry an Environment, or with the parameterless constructor
 * that Clone uses. ProcessType and NumberOfRows raise change notifications only when the value
 * differs, and TraceLevel is clamped before it is stored. GetAbacusProcessInfo copies the settings
 * into a new ProcessInfo, taking the cloud identity from Cloud.Cloud or from a cloud passed in.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using RenneTia.Shared.Types;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common;

#endregion

namespace LanveRel.Abacus.UI.Browser.Data
{
    #region Class CloudProcessInfo

    /// <summary>
    /// Represents a view model for the <see cref="ProcessInfo"/> class
    /// </summary>
    public class CloudProcessInfo : BindableObject
    {
        #region Variables
        /// <summary>
        /// Row cap copied into ProcessInfo.NumberOfRows; it stays 0 until set.
        /// </summary>
        private long _numberOfRows;
        private AvailableCloud _cloud;
        private ProcessType _processType;
        private bool _isDummyMode;
        /// <summary>
        /// Starts at 2, inside the 1 to 5 range that the TraceLevel setter enforces.
        /// </summary>
        int _traceLevel = 2;
        #endregion

        #region C'tor

        /// <summary>
        /// Only this constructor sets IsAsync to true; the cloud-based constructor chains to the
        /// base directly and leaves IsAsync at the bool default of false.
        /// </summary>
        public CloudProcessInfo() : base(ThreadContextType.Current)
        {
            IsAsync = true;
            ShowPreProcessWindow = true;
        }

        /// <summary>
        /// Construct a view model for the process info with the given cloud and its environment
        /// </summary>
        /// <param name="cloud">cloud to use</param>
        /// <param name="processType">type of process</param>
        /// <param name="showPreProcessWindow">preprocess window visibility flag</param>
        public CloudProcessInfo(AvailableCloud cloud, ProcessType processType, bool showPreProcessWindow) : base(cloud)
        {
            // Both checks run before any field is assigned, so the Environment read below comes
            // from a cloud that has already passed the checks.
            PrismNullArgumentException.VerifyNotNull(cloud, "cloud");
            PrismNullArgumentException.VerifyNotNull(cloud.Environment, "cloud.Environment");
            Cloud = cloud;
            Environment = cloud.Environment;
            ProcessType = processType;
            ShowPreProcessWindow = showPreProcessWindow;
        }

        #endregion

        #region Public Properties

        public bool IsAsync
        {
            get;
            set;
        }


        /// <summary>
        /// Gets and Sets the process cloud
        /// </summary>
        public AvailableCloud Cloud
        {
            get { return _cloud; }
            set { _cloud = value; }
        }

        /// <summary>
        /// Gets the Current Environment
        /// </summary>
        public AbacusEnvironment Environment
        {
            get;
            set;
        }

        public int TraceLevel
        {
            get { return _traceLevel; }
            set
            {
                // Clamps into 1..5 before storing: 9 becomes Min(5, Max(1, 9)) = 5, 0 becomes
                // Min(5, Max(1, 0)) = 1, and 3 stays 3.
                value = Math.Min(5, Math.Max(1, value));
                UpdateOnChangeAndRaise(ref _traceLevel, value, "TraceLevel");
            }
        }

        /// <summary>
        /// Gets/Sets the number of rows cap for the process
        /// </summary>
        public long NumberOfRows
        {
            get { return _numberOfRows; }
            set
            {
                // Equal values return early, so no NumberOfRows notification is raised for them.
                if (value == _numberOfRows)
                {
                    return;
                }

                _numberOfRows = value;
                RaisePropertyChanged("NumberOfRows");
            }
        }

        /// <summary>
        /// Gets/Sets the Show Pre Process Window flag
        /// </summary>
        public bool ShowPreProcessWindow
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the Process Type
        /// </summary>
        public ProcessType ProcessType
        {
            get { return _processType; }
            set
            {
                if (_processType == value)
                {
                    return;
                }

                _processType = value;
                RaisePropertyChanged("ProcessType");
            }
        }

        public ICollection<Table> TablesDeltaProcessFilter
        {
            get;
            set;
        }

        public ICollection<Table> TablesFullProcessFilter
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the value of the dummy mode check box.
        /// </summary>
        public bool IsDummyMode
        {
            get
            {
                return _isDummyMode;
            }
            set
            {
                // Unlike ProcessType and NumberOfRows, this setter stores the value without
                // raising a change notification.
                _isDummyMode = value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Clone the process
        /// </summary>
        /// <returns></returns>
        public CloudProcessInfo Clone()
        {
            // The parameterless constructor leaves Cloud and Environment unset on the copy, so
            // from a clone only GetAbacusProcessInfo(AvailableCloud) has a cloud to read.
            CloudProcessInfo cloned = new CloudProcessInfo();
            cloned.IsAsync = IsAsync;
            cloned.IsDummyMode = IsDummyMode;
            cloned.ProcessType = ProcessType;
            cloned.NumberOfRows = NumberOfRows;
            cloned.ShowPreProcessWindow = ShowPreProcessWindow;
            // Goes through the clamping setter again; the source value is already in 1..5, so it
            // arrives unchanged.
            cloned.TraceLevel = TraceLevel;
            if (TablesFullProcessFilter != null)
            {
                // Each filter is copied into a new List, so adding or removing tables on the clone
                // leaves the original collection as it was; a null filter stays null on the clone.
                cloned.TablesFullProcessFilter = new List<Table>(TablesFullProcessFilter);
            }
            if (TablesDeltaProcessFilter != null)
            {
                cloned.TablesDeltaProcessFilter = new List<Table>(TablesDeltaProcessFilter);
            }

            return cloned;
        }

        /// <summary>
        /// Get an instance of the <see cref="ProcessInfo"/> class
        /// </summary>
        /// <returns>the <see cref="ProcessInfo"/> instance</returns>
        public ProcessInfo GetAbacusProcessInfo()
        {
            ProcessInfo results = new ProcessInfo(ProcessType);
            results.TraceLevel = TraceLevel;
            results.NumberOfRows = NumberOfRows;
            results.DummyMode = IsDummyMode;
            // Reads the ID and name from the Cloud member of this instance's AvailableCloud, so
            // Cloud must be set, which a clone does not have.
            results.CloudID = Cloud.Cloud.ID;
            results.CloudName = Cloud.Cloud.Name;
            // For CustomProcess the check comes after the fields are filled, and the method throws
            // NotImplementedException instead of returning them.
            if (ProcessType == ProcessType.CustomProcess)
            {
                throw new NotImplementedException("Custom process is currently not supported");
            }

            return results;
        }

        /// <summary>
        /// Get an instance of the <see cref="ProcessInfo"/> class
        /// </summary>
        /// <returns>the <see cref="ProcessInfo"/> instance</returns>
        public ProcessInfo GetAbacusProcessInfo(AvailableCloud vm)
        {
            ProcessInfo results = new ProcessInfo(ProcessType);
            results.TraceLevel = TraceLevel;
            results.NumberOfRows = NumberOfRows;
            results.DummyMode = IsDummyMode;
            // This overload takes the identity straight from the passed cloud's CloudID and Name,
            // not from this instance's Cloud.
            results.CloudID = vm.CloudID;
            results.CloudName = vm.Name;
            if (ProcessType == ProcessType.CustomProcess)
            {
                throw new NotImplementedException("Custom process is currently not supported");
            }

            return results;
        }

        #endregion

        #region Private Methods

        private IEnumerable<CustomProcessInstruction> GetTablesInstruction(IEnumerable<Table> tables, CustomProcessInstructionType instructionType)
        {
            List<CustomProcessInstruction> results = new List<CustomProcessInstruction>();
            // The Select result is copied into a list at once, giving one instruction per table in
            // input order; an empty sequence yields an empty list.
            results.AddRange(tables.Select(table => GetTableInstruction(table, instructionType)));
            return results;
        }

        private CustomProcessInstruction GetTableInstruction(Table table, CustomProcessInstructionType instructionType)
        {
            CustomProcessInstruction custom = new CustomProcessInstruction();
            custom.InstructionType = instructionType;
            custom.ElementType = CustomProcessElementType.Table;
            // Each instruction names its table through a one-entry dictionary keyed by
            // CustomProcessElementNameParameters.Table.
            custom.ElementNameParameters = new Dictionary<CustomProcessElementNameParameters, string>();
            custom.ElementNameParameters.Add(CustomProcessElementNameParameters.Table, table.Name);
            return custom;
        }

        #endregion
    }

    #endregion
}
