namespace Callanor
{
    /// <summary>
    /// Build Info.
    /// </summary>
    public class BuildInfo
    {
        /// <summary>
        /// Gets or sets the game version.
        /// </summary>
        /// <value>The game version.</value>
        public string GameVersion { get; set; }

        /// <summary>
        /// Gets or sets the internal game version.
        /// </summary>
        /// <value>The internal game version.</value>
        public int InternalGameVersion { get; set; }

        /// <summary>
        /// Gets or sets the check version url.
        /// </summary>
        /// <value>The check version url.</value>
        public string CheckVersionUrl { get; set; }
    }
}
