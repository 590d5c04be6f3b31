/*
 * Exposes USD as a static, writable int field set to 0.
 */
namespace EldaTro.Shared
{
    public class Currency
    {
        public static int USD = 0;
    }
}
