// Script of this widget: runs when the widget loads.
