/*
 * A static class of the shared namespace with no members declared in it.
 */
namespace EldaTro.Shared
{
    public static class ESPUICmd
    {
    }
}
