namespace EldaTro.Shared
{
    /// <summary>
    /// Command group for the FIR area.
    /// </summary>
    public static class FIRCmd
    {
        /// <summary>
        /// The briefs of the agency's brief feed; a failed request throws its error.
        /// </summary>
        public static async System.Threading.Tasks.Task<FIR_Briefs> GetBriefs(System.Threading.CancellationToken cancellationToken)
        {
            FIR_Briefs briefs = await DO.Default.GetBriefs(cancellationToken).ConfigureAwait(false);
            if (((IAPI_Response)briefs)?.Error is System.Exception error)
                throw error;
            return briefs;
        }
    }
}
