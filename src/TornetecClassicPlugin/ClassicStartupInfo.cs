namespace torneTec.SessionManager.TornetecClassicPlugin
{
    using torneTec.SessionManagerInterfaces;

    /// <summary>
    /// Class encapsulating basic startup information for the RCP & HIL installation plugin.
    /// </summary>
    internal class ClassicStartupInfo : IProductStartupInfo
    {
        /// <summary>
        /// A member variable holding the information if this product can start.
        /// </summary>
        private readonly bool canStart;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClassicStartupInfo"/> class.
        /// </summary>
        /// <param name="canStart">A value indicating if this product can start.</param>
        internal ClassicStartupInfo(bool canStart)
        {
            this.canStart = canStart;
        }

        #region IProductStartupInfo Members

        /// <summary>
        /// Gets a value indicating whether the product can start (true) or not (false).
        /// </summary>
        public bool CanStart
        {
            get { return this.canStart; }
        }

        /// <summary>
        /// Gets a string containing the reason why this product cannot start
        /// </summary>
        public string StartupRejectionReason
        {
            get
            {
                // Empty whenever the product can start, so the reason is meaningful only when
                // CanStart is false.
                string rejectionReason = string.Empty;

                if (!this.canStart)
                {
                    rejectionReason = "The product cannot start because it does not belong to the active RCP & HIL installation.\nUse torneTec Installation Manager to change the active RCP & HIL installation.";
                }

                return rejectionReason;
            }
        }
        #endregion
    }
}
