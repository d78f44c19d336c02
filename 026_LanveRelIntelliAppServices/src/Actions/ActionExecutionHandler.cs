namespace LanveRel.IntelliAppServices.Actions
{
    /// <summary>
    /// Represents the method that will be invoked after an action has been generated.
    /// </summary>
    /// <param name="action">The action source after be been executed from the <see cref="IActionHost"/> object.</param>
    /// <param name="args">Arguments associated to the event.</param>
    public delegate ActionResult ActionExecutionHandler(ActionBase action, ActionArgs args);
}
