/*
 * A static class of the shared namespace; its body declares no members.
 */
namespace EldaTro.Shared
{
    public static class GTYWCmd
    {
    }
}
