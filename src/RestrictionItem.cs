namespace torneTec.SessionManager
{
    /// <summary>
    /// Holds restriction and solution messages.
    /// </summary>
    public class RestrictionItem
    {
        /// <summary>
        /// Both texts are set only here. The private setters keep an item unchanged after creation.
        /// </summary>
        internal RestrictionItem(string restriction, string solution)
        {
            Restriction = restriction;
            Solution = solution;
        }

        /// <summary>
        /// Gets a descriptive message for a restriction.
        /// </summary>
        public string Restriction { get; private set; }

        /// <summary>
        /// Gets a descriptive message for a restriction solution.
        /// </summary>
        public string Solution { get; private set; }
    }
}
