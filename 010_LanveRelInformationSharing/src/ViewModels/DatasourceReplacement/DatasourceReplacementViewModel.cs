/*
 * Holds view models for replacing a document's data source with another one. Each
 * DocumentDatasourceViewModel owns a ComparisonViewModel, which observes the document's
 * TargetDatasource property. Setting a target through SetTargetCommand raises that change. The
 * handler builds a Comparison for the new source/target pair and runs Compare on a worker
 * delegate. Compare scores the pair by the percentage of live source dimensions matched by name
 * and type, and sorts the result into a compatibility category. TargetDatasourceViewModel and
 * ReplacementVerificationViewModel only hold references to their host view model and document.
 */
using System.Collections.Generic;
using System.Linq;
using System;

using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Properties;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.Repository;

namespace LanveRel.InformationSharing.ViewModels.DatasourceReplacement
{
    public class TargetDatasourceViewModel
    {
        public TargetDatasourceViewModel(DatasourceReplacementViewModel parent, DataSourceDocument dsd)
        {
            PrismNullArgumentException.VerifyNotNull(parent, "parent");
            PrismNullArgumentException.VerifyNotNull(dsd, "dsd");

            Parent = parent;
            Datasource = dsd;
        }

        public DatasourceReplacementViewModel Parent { get; private set; }
        public DataSourceDocument Datasource { get; private set; }
    }

    public class ComparisonViewModel : BindableObject
    {
        bool _isValidating;
        object _compatibilityCheckLock = new object();
        Comparison _comparison;
        /// <summary>
        /// Calls HandleTargetChanged whenever the parent raises a TargetDatasource change.
        /// </summary>
        PropertyObserver<DocumentDatasourceViewModel> _targetDatasourceListener;

        public ComparisonViewModel(DocumentDatasourceViewModel parent)
        {
            PrismNullArgumentException.VerifyNotNull(parent, "parent");

            Parent = parent;
            // Parent is assigned before the observer is created, because the handler reads Parent.
            _targetDatasourceListener = new PropertyObserver<DocumentDatasourceViewModel>(parent, "TargetDatasource", HandleTargetChanged);
        }

        #region Behaviors
        void HandleTargetChanged(DocumentDatasourceViewModel parent)
        {
            // Started off the UI thread as it need to lock the compatibility check code.
            // Since the check only takes about 300 ms when the dsds are in the cache,
            // we can assume it won't be too penalizing in the UI thread.
            // To get better results, the check should start as soon as the comparison vm
            // is built (ie: the dialog is opened), so this would have to be called
            // explicitly from the ComparisonDatagrid's OnLoad or another location.
            // Note: If this is done, it should go inside a queue, so that it doesn't hamble
            // the UI loading
            var x_comparison = new Comparison(Parent.Datasource, Parent.TargetDatasource);
            // Work and completion are passed as two delegates. The lock makes comparisons run one
            // at a time, and IsValidating is true while one is running.
            ThreadTools.Run("datasourceCompatibility.TargetChanged",
                delegate
                {
                    lock (_compatibilityCheckLock)
                    {
                        IsValidating = true;
                        x_comparison.Compare();
                        IsValidating = false;
                    }
                },
                delegate
                {
                    // The result is published only if the target it was computed for is still the
                    // current one. A comparison finished for an earlier selection is dropped.
                    if (x_comparison.Target == Parent.TargetDatasource)
                        Comparison = x_comparison;
                });
        }
        #endregion

        #region Properties
        public bool IsValidating
        {
            get { return _isValidating; }
            private set
            {
                // An unchanged value raises no notification; the notification uses the Safe
                // variant, as this setter is called from inside the work delegate.
                if (_isValidating == value)
                    return;

                _isValidating = value;
                RaisePropertyChangedSafe("IsValidating");
            }
        }

        public Comparison Comparison
        {
            get { return _comparison; }
            private set
            {
                if (_comparison == value)
                    return;

                _comparison = value;
                RaisePropertyChanged("Comparison");
            }
        }

        public DocumentDatasourceViewModel Parent { get; private set; }
        #endregion
    }

    public class ReplacementVerificationViewModel
    {
        public ReplacementVerificationViewModel(DatasourceReplacementViewModel host)
        {
            PrismNullArgumentException.VerifyNotNull(host, "host");

            Host = host;
        }

        public DatasourceReplacementViewModel Host { get; private set; }
    }

    public class Comparison
    {
        public Comparison(DataSourceDocument source, DataSourceDocument target)
        {
            PrismNullArgumentException.VerifyNotNull(source, "source");

            Source = source;
            Target = target;
        }

        /// <summary>
        /// Every run first resets all results, so a repeated Compare never keeps lists or scores
        /// from an earlier run.
        /// </summary>
        public void Compare()
        {
            var missingDimensions = new List<IDimension>();
            var typesDimensions = new List<IDimension>();

            // reinitialize
            Rank = 0;
            Type = CompatibilityType.NoTarget;
            MissingDimensions = missingDimensions;
            DifferentTypeDimensions = typesDimensions;

            // With no target the results stay at rank 0 and NoTarget.
            if (Target == null)
                return;

            // Dead dimensions are excluded on both sides.
            var sources = Source.DataSource.Dimensions.Where(d => !d.IsDeadDimension);
            var targets = Target.DataSource.Dimensions.Where(d => !d.IsDeadDimension);

            // Target dimensions are looked up by UniqueName; ToDictionary throws if two live
            // target dimensions share one.
            var targetDict = targets.ToDictionary(d => d.UniqueName, d => d);
            IDimension target;

            var dimensionCount = 0;
            var matchCount = 0;
            foreach (var source in sources)
            {
                // Every live source dimension counts toward the total, but only visible ones are
                // listed. A hidden mismatch therefore lowers the rank without appearing in either
                // list.
                dimensionCount++;

                if (!targetDict.TryGetValue(source.UniqueName, out target))
                {
                    if (source.Visible)
                        missingDimensions.Add(source);
                    continue;
                }

                // A dimension found by name but with another DimensionType counts as a mismatch.
                if (source.DimensionType != target.DimensionType)
                {
                    if (source.Visible)
                        typesDimensions.Add(source);
                    continue;
                }

                matchCount++;
            }

            // Compute rank: Percent of dimensions that match
            if (dimensionCount > 0)
                Rank = (int)Math.Round(100.0 * matchCount / dimensionCount);

            // Set Type
            if (Rank == 100)
                Type = CompatibilityType.Match;
            else if (Rank == 0)
                Type = CompatibilityType.NoMatch;
            else if (Rank > 67)
                Type = CompatibilityType.AlmostMatch;
            else
                Type = CompatibilityType.SomeMatch;
        }
        #region Properties
        public DataSourceDocument Source { get; private set; }
        public DataSourceDocument Target { get; private set; }

        public CompatibilityType Type { get; private set; }
        public int Rank { get; private set; }
        public IEnumerable<IDimension> MissingDimensions { get; private set; }
        public IEnumerable<IDimension> DifferentTypeDimensions { get; private set; }
        public IEnumerable<IDimension> VisibleMatchingDimensions { get; private set; }
        #endregion
    }

    public class DocumentDatasourceViewModel : BindableObject
    {
        DataSourceDocument _target;

        #region Constructor
        public DocumentDatasourceViewModel(DatasourceReplacementViewModel parent, DataSourceDocument dsd)
            : base(parent)
        {
            PrismNullArgumentException.VerifyNotNull(parent, "parent");
            PrismNullArgumentException.VerifyNotNull(dsd, "dsd");

            Parent = parent;
            Datasource = dsd;

            // Created last, because the comparison view model reads Parent.Datasource and observes
            // this object.
            Compatibility = new ComparisonViewModel(this);
        }
        #endregion

        #region Properties
        public DataSourceDocument Datasource { get; private set; }
        public DatasourceReplacementViewModel Parent { get; private set; }
        public ComparisonViewModel Compatibility { get; private set; }

        public DataSourceDocument TargetDatasource
        {
            get { return _target; }
            protected set
            {
                if (_target == value)
                    return;

                _target = value;
                // HasTarget is derived from _target, so it is raised together with
                // TargetDatasource.
                RaisePropertyChanged("HasTarget");
                RaisePropertyChanged("TargetDatasource");
            }
        }

        public bool HasTarget
        {
            get { return _target != null; }
        }
        #endregion

        #region Command Methods and Properties
        GenericCommand _setTargetCommand;
        public GenericCommand SetTargetCommand
        {
            get
            {
                // Built lazily. The command can execute only for a DataSourceDocument argument, so
                // a null argument cannot clear the target through it. Executing sets the target
                // and returns it.
                if (_setTargetCommand == null)
                    _setTargetCommand = new GenericCommand(
                        delegate(object o)
                        {
                            TargetDatasource = (DataSourceDocument)o;
                            return TargetDatasource;
                        },
                        o => o is DataSourceDocument);
                return _setTargetCommand;
            }
        }
        #endregion
    }
}
