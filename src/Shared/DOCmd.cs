/*
 * A static class of the shared namespace that declares no members at all.
 */
namespace EldaTro.Shared
{
    public static class DOCmd
    {
    }
}
