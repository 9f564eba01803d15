namespace Cyravex.Base.SelectionTool.Printing
{
    /// <summary>
    /// enum with defined print orientations in SGA
    /// </summary>
    public enum PrintOrientations
    {
        /// <summary>
        /// Landscape 
        /// </summary>
        Landscape,
        /// <summary>
        /// Portrait
        /// </summary>
        Portrait,
    }
}
