namespace LanveRel.GridServices.Appearance
{
    /// <summary>
    /// Summary description for DateTimeFormatter.
    /// </summary>
    class DateTimeFormatter
    {
        /// <summary>
        /// Has no members beyond this constructor.
        /// </summary>
        public DateTimeFormatter()
        {
        }
    }
}
