/*
 * A list of briefs that also acts as an API response type.
 */
using System.Collections.Generic;

namespace EldaTro.Shared;
public class FIR_Briefs : List<FIR_Brief>, IAPI_Response
{
    public string ErrorStr { get; }
}
