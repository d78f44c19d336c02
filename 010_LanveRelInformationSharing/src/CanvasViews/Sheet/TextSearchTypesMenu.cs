/*
 * Builds a "Search Type" context submenu with one item for each of eight TextSearchType values,
 * four positive matches and four negated ones. Executing an item only passes its value to the
 * callback supplied by the caller; the item's own check mark is not touched. Check marks change
 * only through UpdateItems, which checks the item matching the given type and clears the other
 * seven. Each item's label comes from GetDisplayString on its enum value.
 */
using System;
using System.Linq;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Menus;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
	public class TextSearchTypesMenu: PrismContextMenuItem
	{
		/// <summary>
		/// Each item is kept in its own field so UpdateItems can set its Checked state directly.
		/// </summary>
		private PrismContextMenuItem _containsItem = null;
		private PrismContextMenuItem _startsWithItem = null;
		private PrismContextMenuItem _endsWithItem = null;
		private PrismContextMenuItem _equalsItem = null;
		private PrismContextMenuItem _ncontainsItem = null;
		private PrismContextMenuItem _nstartsWithItem = null;
		private PrismContextMenuItem _nendsWithItem = null;
		private PrismContextMenuItem _nequalsItem = null;


		/// <summary>
		/// Receives the chosen search type on every item execution; the constructor rejects null.
		/// </summary>
		private Action<TextSearchType> _valueChangedHandler = null;

		/// <summary>
		/// The identifier is a fresh GUID string, so each menu instance gets a distinct id.
		/// </summary>
		public TextSearchTypesMenu(Action<TextSearchType> valueChangedHandler): base("Search Type", Guid.NewGuid().ToString())
		{
			// Throws before any item is built, so a menu never exists without a callback.
			PrismNullArgumentException.VerifyNotNull(valueChangedHandler, "valueChangedHandler");
			this._valueChangedHandler = valueChangedHandler;

			this._containsItem = new PrismContextMenuItem(TextSearchType.Contains.GetDisplayString());
			this._containsItem.Tooltip = "All result items will <b>Contain</b> the search term";
			// Marked as a state control so its Checked flag, set by UpdateItems, carries the
			// selection.
			this._containsItem.IsStateControl = true;
			// The lambda ignores its sender and event arguments and reads _valueChangedHandler
			// when it runs, passing the fixed enum value for this item.
			this._containsItem.ExecutionCallback = (o, e) => {
				this._valueChangedHandler(TextSearchType.Contains);
			};

			this._ncontainsItem = new PrismContextMenuItem(TextSearchType.NotContains.GetDisplayString());
			this._ncontainsItem.Tooltip = "All result items will <b>Not Contain</b> the search term";
			this._ncontainsItem.IsStateControl = true;
			this._ncontainsItem.ExecutionCallback = (o, e) => {
				this._valueChangedHandler(TextSearchType.NotContains);
			};
			
			
			this._nendsWithItem = new PrismContextMenuItem(TextSearchType.NotEndsWith.GetDisplayString());
			this._nendsWithItem.Tooltip = "All result items will <b>Not End With</b> the search term";
			this._nendsWithItem.IsStateControl = true;
			this._nendsWithItem.ExecutionCallback = (o, e) => {
				this._valueChangedHandler(TextSearchType.NotEndsWith);
			};


			this._nstartsWithItem = new PrismContextMenuItem(TextSearchType.NotStartsWith.GetDisplayString());
			this._nstartsWithItem.Tooltip = "All result items will <b>Not Start With</b> the search term";
			this._nstartsWithItem.IsStateControl = true;
			this._nstartsWithItem.ExecutionCallback = (o, e) => {
				this._valueChangedHandler(TextSearchType.NotStartsWith);
			};



			this._endsWithItem = new PrismContextMenuItem(TextSearchType.EndsWith.GetDisplayString());
			this._endsWithItem.Tooltip = "All result items will <b>End With</b> the search term";
			this._endsWithItem.IsStateControl = true;
			this._endsWithItem.ExecutionCallback = (o, e) => {
				this._valueChangedHandler(TextSearchType.EndsWith);
			};

			this._equalsItem = new PrismContextMenuItem(TextSearchType.Equals.GetDisplayString());
			this._equalsItem.Tooltip = "All result items will be <b>Equal To</b> the search term";
			this._equalsItem.IsStateControl = true;
			this._equalsItem.ExecutionCallback = (o, e) => {
				this._valueChangedHandler(TextSearchType.Equals);
			};

			this._nequalsItem = new PrismContextMenuItem(TextSearchType.NotEquals.GetDisplayString());
			this._nequalsItem.Tooltip = "All result items will <b>Not Equal To</b> the search term";
			this._nequalsItem.IsStateControl = true;
			this._nequalsItem.ExecutionCallback = (o, e) => {
				this._valueChangedHandler(TextSearchType.NotEquals);
			};


			this._startsWithItem = new PrismContextMenuItem(TextSearchType.StartsWith.GetDisplayString());
			this._startsWithItem.Tooltip = "All result items will <b>Start With</b> the search term";
			this._startsWithItem.IsStateControl = true;
			this._startsWithItem.ExecutionCallback = (o, e) => {
				this._valueChangedHandler(TextSearchType.StartsWith);
			};

			
			// Items are added in this order: Contains, Not Contains, Not Ends With, Not Starts
			// With, Ends With, Equals, Not Equals, Starts With. This differs from the order in
			// which they are created, and reordering these calls changes the list.
			this.Items.Add(this._containsItem);
			this.Items.Add(this._ncontainsItem);
			this.Items.Add(this._nendsWithItem);
			this.Items.Add(this._nstartsWithItem);
			this.Items.Add(this._endsWithItem);
			this.Items.Add(this._equalsItem);
			this.Items.Add(this._nequalsItem);
			this.Items.Add(this._startsWithItem);
		}

		/// <summary>
		/// Each item is compared against the argument. For example, NotEquals checks only
		/// _nequalsItem. A value matching none of the eight leaves every item unchecked.
		/// </summary>
		public void UpdateItems(TextSearchType searchType)
		{
			this._containsItem.Checked = (searchType == TextSearchType.Contains);
			this._endsWithItem.Checked = (searchType == TextSearchType.EndsWith);
			this._equalsItem.Checked = (searchType == TextSearchType.Equals);
			this._startsWithItem.Checked = (searchType == TextSearchType.StartsWith);

			this._ncontainsItem.Checked = (searchType == TextSearchType.NotContains);
			this._nendsWithItem.Checked = (searchType == TextSearchType.NotEndsWith);
			this._nequalsItem.Checked = (searchType == TextSearchType.NotEquals);
			this._nstartsWithItem.Checked = (searchType == TextSearchType.NotStartsWith);
		}
	}
}
