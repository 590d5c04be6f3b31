/*
 * A static class of the shared namespace that holds no members or fields.
 */
namespace EldaTro.Shared
{
    public static class ISTCmd
    {
    }
}
