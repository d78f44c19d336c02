// Script of this button: runs when the button is clicked.
