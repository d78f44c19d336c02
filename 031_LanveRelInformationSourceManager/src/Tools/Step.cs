namespace LanveRel.InformationSourceManager.Tools
{
    using System;
    using Prism.Runtime.Common;

    /// <summary>
    /// One wizard dialog visit, linked to its neighbours. It starts timing when it is constructed.
    /// </summary>
    public class Step
    {        
        /// <summary>
        /// Ranks of wizard steps named by what the user does there (the "New Datasource" step,
        /// where the data source is selected, has rank 3).
        /// </summary>
        public static class ActionOperation
        {
            public const int Select = 3;
        }

        /// <summary>
        /// The _rank
        /// </summary>
        private int _rank;       

        /// <summary>
        /// The _dialog ID
        /// </summary>
        private string _dialogID; 

        /// <summary>
        /// The _provider
        /// </summary>
        private string _provider = string.Empty;

        /// <summary>
        /// The _start time
        /// </summary>
        private DateTime _startTime;  

        /// <summary>
        /// The _end time
        /// </summary>
        private DateTime _endTime;

        /// <summary>
        /// The _dimensions created
        /// </summary>
        private int _dimensionsCreated;
        
        /// <summary>
        /// The _measures created
        /// </summary>
        private int _measuresCreated;

        /// <summary>
        /// The _next step
        /// </summary>
        private Step _nextStep;

        /// <summary>
        /// The _prev step
        /// </summary>
        private Step _prevStep;

        /// <summary>
        /// Initializes a new instance of the <see cref="Step"/> class.
        /// </summary>
        /// <param name="dialogID">The dialog ID.</param>
        /// <param name="rank">The rank.</param>
        /// <param name="provider">The provider.</param>
        public Step(string dialogID, int rank, string provider)
        {
            if (provider != null && provider != string.Empty)
            {
              // A non-empty provider is stored as its friendly name; null or empty is stored as
              // given.
              provider = ProvidersService.GetProviderFriendlyNameDetailed(provider);
            }

            _dialogID = dialogID;
            _rank = rank;
            _provider = provider;
            _startTime = DateTime.Now;
        }
        #region proeprties
        
        /// <summary>
        /// Gets or sets the rank.
        /// </summary>
        /// <value>The rank.</value>
        public int Rank
        {
            get
            {
                return _rank;
            }
            set
            {
                _rank = value;
            }
        }

        /// <summary>
        /// Gets or sets the dialog ID.
        /// </summary>
        /// <value>The dialog ID.</value>
        public string DialogID
        {
            get
            {
                return _dialogID;
            }
            set
            {
                _dialogID = value;
            }
        }

        /// <summary>
        /// Gets the provider.
        /// </summary>
        /// <value>The provider.</value>
        public string Provider
        {
            get
            {
                return _provider;
            }
            set
            {
                _provider = value;
            }
        }
        
        /// <summary>
        /// Gets the start time.
        /// </summary>
        /// <value>The start time.</value>
        public DateTime StartTime
        {
            get
            {
                return _startTime;
            }
        }

        /// <summary>
        /// Gets the end time.
        /// </summary>
        /// <value>The end time.</value>
        public DateTime EndTime
        {
            get
            {
                return _endTime;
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
                return _dimensionsCreated;
            }
            set
            {
                _dimensionsCreated = value;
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
                // An end time earlier than the start (the step has not ended yet) reads as zero
                // rather than a negative span.
                if (_endTime < _startTime)
                {
                    return TimeSpan.Zero;
                }

                return _endTime - _startTime;
            }
        }

        /// <summary>
        /// Gets or sets the next step.
        /// </summary>
        /// <value>The next step.</value>
        public Step NextStep
        {
            get
            {
                return _nextStep;
            }
            set
            {
                _nextStep = value;
            }
        }

        /// <summary>
        /// Gets or sets the prev step.
        /// </summary>
        /// <value>The prev step.</value>
        public Step PrevStep
        {
            get
            {
                return _prevStep;
            }
            set
            {
                _prevStep = value;
            }
        }
        #endregion

        /// <summary>
        /// Ends this step.
        /// </summary>
        public void EndStep()
        {
            // Can be called again, which moves the end time forward.
            _endTime = DateTime.Now;
        }
    }
}
