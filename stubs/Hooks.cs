// Stand-in for the game's generated On.* hook events and the detour library behind them: "+=" attaches
// a hook, and calling the hooked method runs its hooks around its own body through Hooks.Chain.
using System;
using System.Linq;
using System.Linq.Expressions;

namespace On
{
    static class Hooks
    {
        // Wraps each attached hook around the body, so the last attached is outermost and each is handed
        // the next one as orig.
        public static T Chain<T>(Delegate hooks, T body) where T : Delegate
        {
            // Rebuilds and compiles the wrapper on every call from the hooks attached at that
            // moment; the game's detours are applied to the method once, when a hook is attached.
            foreach (Delegate hook in hooks?.GetInvocationList() ?? new Delegate[0])
            {
                var args = typeof(T).GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
                body = Expression.Lambda<T>(Expression.Invoke(Expression.Constant(hook), args.Prepend<Expression>(Expression.Constant(body))), args).Compile();
            }
            return body;
        }
    }

    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public delegate void hook_OnModsInit(orig_OnModsInit orig, global::RainWorld self);
        /// <summary>
        /// A plain public field where the game declares an event, so it can also be assigned or
        /// cleared outright.
        /// </summary>
        public static hook_OnModsInit OnModsInit;
    }

    public static class Player
    {
        public delegate void orig_ctor(global::Player self, AbstractCreature abstractCreature, World world);
        public delegate void hook_ctor(orig_ctor orig, global::Player self, AbstractCreature abstractCreature, World world);
        public delegate void orig_Jump(global::Player self);
        public delegate void hook_Jump(orig_Jump orig, global::Player self);
        public delegate void orig_WallJump(global::Player self, int direction);
        public delegate void hook_WallJump(orig_WallJump orig, global::Player self, int direction);
        public delegate void orig_UpdateBodyMode(global::Player self);
        public delegate void hook_UpdateBodyMode(orig_UpdateBodyMode orig, global::Player self);
        public static hook_ctor ctor;
        public static hook_Jump Jump;
        public static hook_WallJump WallJump;
        public static hook_UpdateBodyMode UpdateBodyMode;
    }

    public static class PoleMimic
    {
        public delegate float orig_ChunkTastyness_BodyChunk(global::PoleMimic self, BodyChunk chunk);
        public delegate float hook_ChunkTastyness_BodyChunk(orig_ChunkTastyness_BodyChunk orig, global::PoleMimic self, BodyChunk chunk);
        public static hook_ChunkTastyness_BodyChunk ChunkTastyness_BodyChunk;
    }

    public static class SeedCob
    {
        public delegate void orig_HitByWeapon(global::SeedCob self, Weapon weapon);
        public delegate void hook_HitByWeapon(orig_HitByWeapon orig, global::SeedCob self, Weapon weapon);
        public static hook_HitByWeapon HitByWeapon;
    }

    public static class Leech
    {
        public delegate void orig_Attached(global::Leech self);
        public delegate void hook_Attached(orig_Attached orig, global::Leech self);
        public static hook_Attached Attached;
    }

    namespace HUD
    {
        public static class RainMeter
        {
            public delegate void orig_Update(global::HUD.RainMeter self);
            public delegate void hook_Update(orig_Update orig, global::HUD.RainMeter self);
            public delegate void orig_Draw(global::HUD.RainMeter self, float timeStacker);
            public delegate void hook_Draw(orig_Draw orig, global::HUD.RainMeter self, float timeStacker);
            public static hook_Update Update;
            public static hook_Draw Draw;
        }
    }
}
