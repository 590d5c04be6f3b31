/*
 * A static class of the shared namespace whose body has no members in it.
 */
namespace EldaTro.Shared
{
    public static class JAGCmd
    {
    }
}
