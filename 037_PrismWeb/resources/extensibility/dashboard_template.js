// Script of this dashboard: runs when the dashboard loads.
