/*
 * Global switch, true by default; being public, static and not readonly, any code can change it at
 * runtime.
 */
namespace Planet
{
    public static class PlatformDependentConstants
    {
        public static bool StoreEnabled = true;
    }
}
