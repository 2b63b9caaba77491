/*
 * Hooks RainWorld.OnModsInit so the game's own init runs first, then the given callback runs at
 * most once, and any exception from it is discarded.
 */
using System;

internal static class Extras
{
    static bool _initialized;

    public static On.RainWorld.hook_OnModsInit WrapInit(Action<RainWorld> loadResources)
    {
        return delegate (On.RainWorld.orig_OnModsInit orig, RainWorld self)
        {
            orig(self);
            try
            {
                if (!_initialized)
                {
                    // The flag is set before the callback, so a callback that throws is never
                    // retried.
                    _initialized = true;
                    loadResources(self);
                }
            }
            catch (Exception)
            {
            }
        };
    }
}
