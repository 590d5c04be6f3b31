namespace EldaTro.Shared
{
    /// <summary>
    /// Command group for the ACM area.
    /// </summary>
    public static class ACMCmd
    {
    }
}
