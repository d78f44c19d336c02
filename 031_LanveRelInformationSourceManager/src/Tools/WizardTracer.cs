namespace LanveRel.InformationSourceManager.Tools
{
    using System;
    using System.Security.Principal;
    using System.Windows.Forms;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Runtime.Common;

    /// <summary>
    /// Records the wizard steps as a linked chain and times them. The result stays ABORTED until it
    /// is set explicitly.
    /// </summary>
    public class WizardTracer
    {
        #region enumerators

        public enum MODE
        {
            /// <summary>
            /// New data source
            /// </summary>
            ADD,

            /// <summary>
            /// New infosource
            /// </summary>
            NEW,

            /// <summary>
            /// Edit infosource
            /// </summary>
            EDIT,

            /// <summary>
            /// Saved connection run without user input, or with it (wizard pages shown)
            /// </summary>
            AUTO,
            MANUAL,

            // Other names callers use.
            CREATE_DATASOURCE = NEW,
            ADD_DATASOURCE = ADD
        }

        public enum RESULT
        {
            /// <summary>
            /// Completed successfully
            /// </summary>
            COMPLETED,

            /// <summary>
            /// User aborted but did some actions before
            /// </summary>
            ABORTED,

            /// <summary>
            /// The wizard failed
            /// </summary>
            FAILURE,

            // Other names callers use.
            SUCCESS = COMPLETED,
            SUCCEEDED = COMPLETED,
            FINISHED = COMPLETED,
            FAIL = FAILURE
        }
        #endregion

        /// <summary>
        /// The _mode
        /// </summary>
        private MODE _mode;

        /// <summary>
        /// The _user name
        /// </summary>
        private string _userName;

        /// <summary>
        /// The data source ID
        /// </summary>
        private string _dsdID;

        /// <summary>
        /// The _res
        /// </summary>
        private RESULT _res;

        /// <summary>
        /// The _first step
        /// </summary>
        private Step _firstStep;

        /// <summary>
        /// The _current step
        /// </summary>
        private Step _currentStep;

        /// <summary>
        /// The _deepest step
        /// </summary>
        private Step _deepestStep;
        
        /// <summary>
        /// The _duration
        /// </summary>
        private TimeSpan _duration;

        /// <summary>
        /// The _dimension creted
        /// </summary>
        private int _dimensionCreted;

        /// <summary>
        /// The _measures created
        /// </summary>
        private int _measuresCreated;

        /// <summary>
        /// The _has ended
        /// </summary>
        private bool _hasEnded;

        /// <summary>
        /// Initializes a new instance of the <see cref="WizardTracer"/> class.
        /// </summary>
        /// <param name="step">The step.</param>
        public WizardTracer(Step step)
        {
            _userName = SystemInformation.UserName;

            _res = RESULT.ABORTED;

            _firstStep = _currentStep = step;

            _deepestStep = step;

            // The starting step's rank picks the mode: 0 is NEW, 3 is EDIT, and any other rank is
            // ADD.
            if (step.Rank == 0)
            {
                _mode = MODE.NEW;
            }
            else if (step.Rank == 3)
            {
                _mode = MODE.EDIT;
            }
            else
            {
                _mode = MODE.ADD;
            }
        }
        #region proeprties

        /// <summary>
        /// Gets or sets the tracer mode.
        /// </summary>
        /// <value>The mode.</value>
        public MODE Mode
        {
            get
            {
                return _mode;
            }
            set
            {
                _mode = value;
            }
        }

        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        public string UserName
        {
            get
            {
                return _userName;
            }
        }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        /// <value>The result.</value>
        public RESULT Result
        {
            get
            {
                return _res;
            }
            set
            {
                _res = value;
            }
        }

        /// <summary>
        /// Gets the first step.
        /// </summary>
        /// <value>The first step.</value>
        public Step FirstStep
        {
            get
            {
                return _firstStep;
            }
        }

        /// <summary>
        /// Gets the deepest step.
        /// </summary>
        /// <value>The deepest step.</value>
        public Step DeepestStep
        {
            get
            {
                return _deepestStep;
            }
        }

        /// <summary>
        /// Gets or sets the dimensions created.
        /// </summary>
        /// <value>The dimensions created.</value>
        public int DimensionsCreated
        {
            get
            {
                return _dimensionCreted;
            }
            set
            {
                _dimensionCreted = value;
            }
        }

        /// <summary>
        /// Gets or sets the measures created.
        /// </summary>
        /// <value>The measures created.</value>
        public int MeasuresCreated
        {
            get
            {
                return _measuresCreated;
            }
            set
            {
                _measuresCreated = value;
            }
        }

        /// <summary>
        /// Gets the duration.
        /// </summary>
        /// <value>The duration.</value>
        public TimeSpan Duration
        {
            get
            {
                return _duration;
            }
        }

        /// <summary>
        /// Gets the last provider.
        /// </summary>
        /// <value>The last provider.</value>
        public string LastProvider
        {
            get
            {
                if (_currentStep == null)
                {
                    return string.Empty;
                }

                return _currentStep.Provider;
            }
        }

        /// <summary>
        /// Gets the max step.
        /// </summary>
        /// <value>The max step.</value>
        public Step MaxStep
        {
            get
            {
                if (_firstStep == null)
                {
                    return null;
                }

                Step _first = _firstStep;
                Step _max = _firstStep;
                // Walks the chain from the first step and returns the longest step. Ties keep the
                // earlier one, and unfinished steps count as zero.
                while (_first.NextStep != null)
                {
                    _first = _first.NextStep;

                    if (_first.Duration > _max.Duration)
                    {
                        _max = _first;
                    }
                }

                return _max;
            }
        }

        /// <summary>
        /// Gets the min step.
        /// </summary>
        /// <value>The min step.</value>
        public Step MinStep
        {
            get
            {
                if (_firstStep == null)
                {
                    return null;
                }

                Step _first = _firstStep;
                Step _min = _firstStep;
                while (_first.NextStep != null)
                {
                    _first = _first.NextStep;

                    // Unfinished steps report zero duration, so they tend to be picked as the
                    // minimum.
                    if (_first.Duration < _min.Duration)
                    {
                        _min = _first;
                    }
                }

                return _min;
            }
        }

        /// <summary>
        /// Gets the path.
        /// </summary>
        /// <value>The path.</value>
        public string Path
        {
            get
            {
                if (_firstStep == null)
                {
                    return string.Empty;
                }

                Step _first = _firstStep;
                string _path = _firstStep.DialogID;

                while (_first.NextStep != null)
                {
                    _first = _first.NextStep;

                    // Dialog IDs are joined with ">", e.g. "A>B>C".
                    _path = _path + ">" + _first.DialogID;
                }

                return _path;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [has ended].
        /// </summary>
        /// <value><c>true</c> if [has ended]; otherwise, <c>false</c>.</value>
        public bool HasEnded
        {
            get
            {
                return _hasEnded;
            }
            set
            {
                _hasEnded = value;
            }
        }

        /// <summary>
        /// Gets or sets the data source ID.
        /// </summary>
        /// <value>The data source ID.</value>
        public string DataSourceID
        {
            get
            {
                return _dsdID;
            }
            set
            {
                _dsdID = value;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Adds a new step to the queue.
        /// </summary>
        /// <param name="step">The step.</param>
        public void AddStep(Step step)
        {
            // Appends after the current step, replacing any step already linked there, then ends
            // the previous step's timing.
            _currentStep.NextStep = step;

            step.PrevStep = _currentStep;

            _currentStep = _currentStep.NextStep;

            if (step.PrevStep != null)
            {
                step.PrevStep.EndStep();
            }

            // Uses >=, so among steps of equal rank the latest becomes the deepest.
            if (step.Rank >= _deepestStep.Rank)
            {
                _deepestStep = step;
            }
        }

        /// <summary>
        /// Ends monitoring process.
        /// </summary>
        public void End()
        {
            _hasEnded = true;

            // A null first step only resets the duration; the walk below would still dereference
            // it.
            if (_firstStep == null)
            {
                _duration = TimeSpan.Zero;
            }

            Step _last_step = _firstStep;
            while (_last_step.NextStep != null)
            {
                _last_step = _last_step.NextStep;
            }

            // Closing the last step gives the total time from the first step's start to the last
            // step's end.
            _last_step.EndStep();

            _duration = _last_step.EndTime - _firstStep.StartTime;

        }

        /// <summary>
        /// Gets the type of the mode display text.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <returns></returns>
        private string GetModeDisplayText(MODE mode)
        {
            switch (mode)
            {
                case MODE.ADD:
                    return "New DataSource";

                case MODE.NEW:
                    return "New InfoSource";

                case MODE.EDIT:
                    return "Edit DataSource";

                default:
                    return "No Tracer Mode Identified";
            }
        }
        /// <summary>
        /// Sends the report.
        /// </summary>
        public void SendReport()
        {

        }

        #endregion
    }
}
