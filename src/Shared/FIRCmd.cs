namespace EldaTro.Shared
{
    /// <summary>
    /// Command group for the FIR area.
    /// </summary>
    public static class FIRCmd
    {
    }
}
