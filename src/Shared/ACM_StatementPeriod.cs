/*
 * Models a statement-period reply as an ACM_Response that adds an Options value and a period
 * count, and replaces the base error message with its own.
 */
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace EldaTro.Shared {
    #region  request_statement_period

    #region decoded models

    /// <summary>
    /// ErrorStr and PeriodCount are get-only, and this class has no constructor to set them, so
    /// they read null and 0.
    /// </summary>
    public class ACM_StatementPeriod : ACM_Response {

        public ACM_StatementPeriodOptions Options;

        /// <summary>
        /// Error message
        /// </summary>
        public override string ErrorStr { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Period count
        /// </summary>
        public int PeriodCount { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }

    #endregion

    #endregion

}
