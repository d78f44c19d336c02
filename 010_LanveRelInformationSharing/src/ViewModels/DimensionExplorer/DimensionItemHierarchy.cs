/*
 * View models for items shown in a dimension view, plus a factory hook and a bindable collection
 * type. The abstract base keeps the host DimensionViewModel and the raw item and tracks whether
 * the item is selected. SetsItemViewModel, SetItemViewModel and MemberItemViewModel expose that
 * item typed as SetCollection, Set or IMember. Setting IsSelected keeps the host's selected-items
 * list in step, but only while the host is attached to an explorer. DimensionItemFactory routes
 * CreateItem to an overridable core that returns null unless a subclass overrides it.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSharing.ViewModels.DimensionExplorer
{
	public abstract class DimensionItemViewModel : BindableObject
    {
        #region Constructors & initilization

        protected DimensionItemViewModel(DimensionViewModel host, object item)
            : base(host)
		{
            // base(host) has already received host by the time these checks reject nulls.
            PrismNullArgumentException.VerifyNotNull(host, "host");
            PrismNullArgumentException.VerifyNotNull(item, "item");

            this.Host = host;
            this.Item = item;
		}

        #endregion

        #region Interface

        public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				// This guard keeps an item from being added to the host's selection list twice.
				if (value == this._isSelected)
				{
					return;
				}

				this._isSelected = value;

                // When the host has no explorer (Host.Host is null), only the flag changes and the
                // host's SelectedItems is left as it was.
                if (this.Host != null && this.Host.Host != null)
				{
					if (value)
					{
						this.Host.AddToSelectionBody(this);
					}
					else
					{
						this.Host.RemoveFromSelectionBody(this);
					}
				}

				// Raised after the host list is updated, so the host's own Selection and
				// SelectedItems notifications come first.
				this.RaisePropertyChanged("IsSelected");
			}
		}
		private bool _isSelected;

		public object Item { get; private set; }

        public DimensionViewModel Host { get; private set; }

        #endregion
	}

	public class SetsItemViewModel : DimensionItemViewModel
	{
        #region Constructors & initilization

		public SetsItemViewModel(DimensionViewModel host, SetCollection set)
			: base(host, set)
		{
		}

        #endregion

        #region Interface

		public SetCollection Sets
		{
			get
			{
				// The constructor only accepts a SetCollection, so this cast gives that same
				// object; "as" would give null for any other type.
				return this.Item as SetCollection;
			}
		}

        #endregion
	}
	public class SetItemViewModel : DimensionItemViewModel
	{
        #region Constructors & initilization

        public SetItemViewModel(DimensionViewModel host, Set set)
			: base(host, set)
		{
		}

        #endregion

        #region Interface

		public IDimension Dimensionality
		{
			get
			{
				return this.Set.Dimensionality;
			}
		}
		public Set Set
		{
			get
			{
				return this.Item as Set;
			}
		}

        #endregion
	}
	public class MemberItemViewModel : DimensionItemViewModel
	{
        #region Constructors & initilization

        public MemberItemViewModel(DimensionViewModel host, IMember member)
			: base(host, member)
		{
		}

        #endregion

        #region Interface

		public ILevel Level
		{
			get
			{
				// The level and dimension are read from the wrapped member on each get; nothing is
				// cached.
				return this.Member.ParentLevel;
			}
		}

		public IDimension Dimensionality
		{
			get
			{
				return this.Member.ParentDimension;
			}
		}

		public IMember Member
		{
			get
			{
				return this.Item as IMember;
			}
		}

        #endregion
	}

    public class DimensionItemFactory
    {
        public DimensionItemFactory()
        {
        }

        /// <summary>
        /// Returns null unless a subclass overrides it, so the base factory creates no items.
        /// </summary>
        protected virtual DimensionItemViewModel CreateItemCore(DimensionExplorerViewModel host, object dimensionItem)
        {
            return null;
        }

        internal DimensionItemViewModel CreateItem(DimensionExplorerViewModel host, object dimensionItem)
        {
            return this.CreateItemCore(host, dimensionItem);
        }
    }

	public class DimensionItemViewModels : BindableCollection<DimensionItemViewModel>
	{
	}
}
