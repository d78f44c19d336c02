/*
 * Tracks a 1-based selected index within a count, with -1 meaning no selection. Changing
 * IndicesCount resets or keeps the selection according to IndexSelectionMode, and each change of
 * SelectedIndex raises the bubbling SelectedIndexChanged routed event. Four lazily created
 * commands step the selection to first, last, next or previous. The static IndicesProvider
 * converter turns the selected index and count into a run of consecutive indices around the
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Dravovex.Controls
{
  public class IndexPicker : Control
  {
    public static readonly DependencyProperty IndicesCountProperty =
      DependencyProperty.Register(
      "IndicesCount",
      typeof(Int32),
      typeof(IndexPicker),
      new PropertyMetadata(-1, IndicesCount_ValueChanged)
      );

    private static IndexPicker This(DependencyObject d)
    {
      return d as IndexPicker;
    }

    private static void IndicesCount_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      IndexPicker picker = This(d);

      Int32 newCount = (Int32)e.NewValue;

      // A count of zero or less clears the selection whatever the mode.
      if (newCount <= 0)
      {
        picker.SelectedIndex = -1;
        return;
      }

      // newGrows is true when the current selection still fits in the new count, and -1 always
      // does. Example: the count drops from 10 to 4 with index 7 selected, so newGrows is false.
      // ClearOnlyIfNotAvailable then gives -1, FirstOnlyIfNotAvailable gives 1 and
      // LastOnlyIfNotAvailable gives 4, while Clear, First and Last act on every positive count
      // change.
      Boolean newGrows = newCount >= picker.SelectedIndex;

      switch (picker.IndexSelectionMode)
      {
        case IndexSelectionMode.Clear:
          Unselect(picker);
          break;

        case IndexSelectionMode.First:
          SelectFirst(picker);
          break;

        case IndexSelectionMode.Last:
          SelectLast(picker);
          break;

        case IndexSelectionMode.ClearOnlyIfNotAvailable:
          if (newGrows) return;
          Unselect(picker);
          break;

        case IndexSelectionMode.FirstOnlyIfNotAvailable:
          if (newGrows) return;
          SelectFirst(picker);
          break;

        case IndexSelectionMode.LastOnlyIfNotAvailable:
          if (newGrows) return;
          SelectLast(picker);
          break;
      }
    }

    public Int32 IndicesCount
    {
      get { return (Int32)GetValue(IndicesCountProperty); }
      set { SetValue(IndicesCountProperty, value); }
    }



    public static readonly DependencyProperty SelectedIndexProperty =
      DependencyProperty.Register(
      "SelectedIndex",
      typeof(Int32),
      typeof(IndexPicker),
      new PropertyMetadata(-1, SelectedIndex_ValueChanged)
      );

    /// <summary>
    /// Dependency property callbacks run only when the value actually changes, so assigning the
    /// same index again raises no event.
    /// </summary>
    private static void SelectedIndex_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      IndexPicker picker = This(d);

      Int32 newIndex = (Int32)e.NewValue;

      picker.OnSelectedIndexChanged(newIndex);
    }

    public Int32 SelectedIndex
    {
      get { return (Int32)GetValue(SelectedIndexProperty); }
      set { SetValue(SelectedIndexProperty, value); }
    }



    public static readonly DependencyProperty IndexSelectionModeProperty =
      DependencyProperty.Register(
      "IndexSelectionMode",
      typeof(IndexSelectionMode),
      typeof(IndexPicker),
      new PropertyMetadata(IndexSelectionMode.Clear)
      );

    public IndexSelectionMode IndexSelectionMode
    {
      get { return (IndexSelectionMode)GetValue(IndexSelectionModeProperty); }
      set { SetValue(IndexSelectionModeProperty, value); }
    }



    public static readonly GenericMultiValueConverter IndicesProvider = new GenericMultiValueConverter(IndicesProviderCoreConversion);

    /// <summary>
    /// The binding supplies the selected index at args[0], the count at args[1] and, at args[3], a
    /// string that Int32.Parse turns into the number of indices wanted.
    /// </summary>
    private static object IndicesProviderCoreConversion(object[] args)
    {
      Int32 count = (Int32)args[1];
      Int32 selectedIndex = (Int32)args[0];

      Int32 parsedIndicesCount = Int32.Parse((String)args[3]);

      List<Int32> indicesList = new List<Int32>(parsedIndicesCount);

      if (parsedIndicesCount < 1) return indicesList;
      if (count < 1) return indicesList;

      // With no selection inside 1..count, the list starts at 1 and stops before
      // parsedIndicesCount: a count of 10 with 5 parsed gives 1, 2, 3, 4.
      if (selectedIndex < 1 || selectedIndex > count)
      {
        for (Int32 i = 1; i <= count && i < parsedIndicesCount; i++) indicesList.Add(i);
        return indicesList;
      }

      // The window grows from the selected index one step per pass, alternating right and left and
      // using the other side at an edge, for parsedIndicesCount - 1 passes. Example: count 10,
      // selected 9, 5 parsed: end goes to 10, then start goes to 8, then 7 because end is at the
      // edge, then 6, giving 6 to 10.
      Int32 start = selectedIndex;
      Int32 end = selectedIndex;
      Boolean widenRight = true;

      Int32 taken = parsedIndicesCount;

      while (--taken > 0)
      {
        if (widenRight)
        {
          if (end < count) end++;
          else if (start > 1) start--;
        }
        else if (start > 1) start--;
        else if (end < count) end++;

        widenRight = !widenRight;
      }

      while (start <= end) indicesList.Add(start++);

      return indicesList;
    }



    public static RoutedEvent SelectedIndexChangedEvent;

    static IndexPicker()
    {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(IndexPicker), new FrameworkPropertyMetadata(typeof(IndexPicker)));
      SelectedIndexChangedEvent = EventManager.RegisterRoutedEvent("SelectedIndexChanged", RoutingStrategy.Bubble, typeof(RoutedGenericHandler<Int32>), typeof(IndexPicker));
    }

    public event RoutedGenericHandler<Int32> SelectedIndexChanged
    {
      add { AddHandler(SelectedIndexChangedEvent, value); }
      remove { RemoveHandler(SelectedIndexChangedEvent, value); }
    }

    protected virtual void OnSelectedIndexChanged(Int32 newSelectedIndex)
    {
      RaiseEvent(new RoutedGenericArgs<Int32>(newSelectedIndex, SelectedIndexChangedEvent, this));
    }

    /// <summary>
    /// Indices run from 1 up to the count, so the last index equals IndicesCount.
    /// </summary>
    internal Int32 LastIndex
    {
      get { return IndicesCount; }
    }

    private void SelectFirst() { SelectedIndex = 1; }
    /// <summary>
    /// The static wrappers let the static IndicesCount callback reach the instance setters.
    /// </summary>
    private static void SelectFirst(IndexPicker visual) { visual.SelectFirst(); }

    private void SelectLast() { SelectedIndex = IndicesCount; }
    private static void SelectLast(IndexPicker visual) { visual.SelectLast(); }

    private void Unselect() { SelectedIndex = -1; }
    private static void Unselect(IndexPicker visual) { visual.Unselect(); }

    private GenericCommand _moveToFirstCommand;

    public GenericCommand MoveToFirstCommand
    {
      get
      {
        // Each command is built on first access and then reused, so every binding to this property
        // on one picker shares a single instance.
        if (_moveToFirstCommand == null)
        {
          _moveToFirstCommand = new GenericCommand(o => { SelectedIndex = 1; return SelectedIndex; },
            o => SelectedIndex > 1);
        }

        return _moveToFirstCommand;
      }
    }



    private GenericCommand _moveToLastCommand;

    public GenericCommand MoveToLastCommand
    {
      get
      {
        if (_moveToLastCommand == null)
        {
          _moveToLastCommand = new GenericCommand(o => { SelectedIndex = LastIndex; return SelectedIndex; },
            o => SelectedIndex < LastIndex);
        }

        return _moveToLastCommand;
      }
    }



    private GenericCommand _moveNextCommand;

    public GenericCommand MoveNextCommand
    {
      get
      {
        if (_moveNextCommand == null)
        {
          // From no selection (-1) this jumps to 1 rather than 0. The command can run while
          // SelectedIndex is below LastIndex, which includes -1 when the count is positive.
          _moveNextCommand = new GenericCommand(o => SelectedIndex = (SelectedIndex < 1 ? 1 : SelectedIndex + 1),
            o => SelectedIndex < LastIndex);
        }

        return _moveNextCommand;
      }
    }



    private GenericCommand _movePreviousCommand;

    public GenericCommand MovePreviousCommand
    {
      get
      {
        if (_movePreviousCommand == null)
        {
          // Its CanExecute is false at index 1 and below.
          _movePreviousCommand = new GenericCommand(o => SelectedIndex = SelectedIndex - 1,
            o => SelectedIndex > 1);
        }

        return _movePreviousCommand;
      }
    }
  }
}
