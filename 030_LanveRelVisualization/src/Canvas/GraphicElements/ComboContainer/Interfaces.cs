/*
 * Declares the contracts between an SIComboContainer and what it hosts. IComboContainedElement is
 * the contained element, with its parent combo, maximal sizes and change events.
 * IComboContainedView is a drawable, sizable, relocatable view attached to a parent combo.
 * IMultiLineCreator builds one GraphicElementBase per SIComboContainerItem for a
 * ComboContainerMultiLineView, using a settable row height.
 */
using System;
using System.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;

namespace LanveRel.Visualization.Canvas.GraphicElements.ComboContainer
{
	public interface IComboContainedElement
	{
		SIComboContainer ParentCombo { get; set; }
		Point Location { get; set; }
		void ResetBorderAndFill();
		void SetCanvas(Canvas owner);
		bool HasItems { get; }
		bool EnforceMaximalWidth { get; }
		int CurrentMaximalHeight { get; }
		int CurrentMaximalWidth { get; }
		void Dispose();
		event SIComboSelectionChangedHandler ComboSelectionChanged;
		event EventHandler MaximalWidthChanged;
		event EventHandler MaximalHeightChanged;
	}

	public interface IComboContainedView
		: IDrawable, ISizable, IRelocatable, IDisposable, IMouseConsumer
	{
		int MinimalWidth { get; }
		void RefreshSelection();
		event SizeChangedHandler SizeChanged;
		void SetParentCombo(SIComboContainer parent);
	}

	public interface IMultiLineCreator
	{
		int RowHeight { get; set; }
		ComboContainerMultiLineView ParentMultiLineView { get; set; }
		GraphicElementBase CreateLine(SIComboContainerItem item);
	}
}
