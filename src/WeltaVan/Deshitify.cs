/*
 * Provides an empty Init method, called from the plugin's OnEnable.
 */
namespace WeltaVan
{
    class Deshitify
    {
        public static void Init()
        {
        }
    }
}
