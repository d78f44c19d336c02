namespace Prism.Dravovex.Controls
{
    /// <summary>
    /// Is executed when given LocalizedMouseNaigatedTextBlock structure is changed.
    /// </summary>
    public delegate void LmntsHandler(object sender, LMNTS elements);
}
