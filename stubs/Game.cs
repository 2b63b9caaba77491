// Stand-in for the game's own classes: only the members the plugin, the example and the tests use, doing
// plain work on their own state. Each hooked method runs its On.* hooks (Hooks.cs) around a plain body
// whose effect can be read back, so a caller sees whether the game's own code ran.
using System.Collections.Generic;
using UnityEngine;

public class RainWorld
{
    public int modsInits;
    public void OnModsInit() => On.Hooks.Chain(On.RainWorld.OnModsInit, (On.RainWorld.orig_OnModsInit)(self => self.modsInits++))(this);
}

public class AbstractPhysicalObject { public class AbstractObjectType { } }
public class AbstractCreature : AbstractPhysicalObject { public PlayerState state; }
public class World { }
public class PlayerState { public SlugcatStats.Name slugcatCharacter; public int foodInStomach; }

public class SlugcatStats
{
    public class Name { public string value; public Name(string value) { this.value = value; } }

    public Name name;
    public int throwingSkill;
}

// The paid expansion (MSC) is off unless a test's own call turns it on.
public static class ModManager { public static bool MSC; }

public enum SoundID { Bro_Digestion_Init, Slugcat_Normal_Jump, Slugcat_Wall_Jump }

public struct IntVector2 { public int x, y; }
public class RoomRain { public class DangerType { } }
public class RoomSettings { public RoomRain.DangerType DangerType; }
public class GameSession { public SlugcatStats characterStats; }
public class RainWorldGame { public GameSession session; }

public class Room
{
    public RoomSettings roomSettings;
    public RainWorldGame game;
    public HashSet<(int, int)> solidTiles = new HashSet<(int, int)>();
    public List<SoundID> playedSounds = new List<SoundID>();
    /// <summary>
    /// Both overloads only record the sound ID, ignore the chunk, loop, volume and pitch, and
    /// return nothing, whereas the game's PlaySound plays the sound and returns an emitter.
    /// </summary>
    public void PlaySound(SoundID soundId, BodyChunk chunk) => playedSounds.Add(soundId);
    public void PlaySound(SoundID soundId, BodyChunk chunk, bool loop, float vol, float pitch) => playedSounds.Add(soundId);
}

public class BodyChunk
{
    public PhysicalObject owner;
    public Vector2 pos, vel;
    public float submersion;
    public IntVector2 ContactPoint;
}

public class PhysicalObject
{
    public BodyChunk[] bodyChunks;
    public Room room;
    public bool destroyed;
    public PhysicalObject() { bodyChunks = new[] { new BodyChunk { owner = this } }; }
    public BodyChunk firstChunk => bodyChunks[0];
    public void Destroy() => destroyed = true;
}

public class Creature : PhysicalObject
{
    public class Grasp { public PhysicalObject grabbed; public int chunkGrabbed; }

    public bool dead, Controlled;
    public Grasp[] grasps = new Grasp[1];
    public BodyChunk mainBodyChunk => firstChunk;
    public void Die() => dead = true;
}

public class Weapon : PhysicalObject { public Creature thrownBy; }

public class PoleMimic : Creature
{
    public int angeredAndAggressive, wakeUpCounter;
    public float ChunkTastyness(BodyChunk chunk) => On.Hooks.Chain(On.PoleMimic.ChunkTastyness_BodyChunk, (On.PoleMimic.orig_ChunkTastyness_BodyChunk)((self, c) => 1f))(this, chunk);
}

public class SeedCob : PhysicalObject
{
    public float freezingCounter;
    public int hits, spawnedFoods;
    public void spawnUtilityFoods() => spawnedFoods++;
    public void HitByWeapon(Weapon weapon) => On.Hooks.Chain(On.SeedCob.HitByWeapon, (On.SeedCob.orig_HitByWeapon)((self, w) => self.hits++))(this, weapon);
}

public class Leech : Creature
{
    public class LeechSchool
    {
        public List<Leech> leeches = new List<Leech>();
        public List<Creature> prey = new List<Creature>();
        public void RemovePrey(Creature creature) => prey.Remove(creature);
    }

    public LeechSchool school;
    public Vector2? heardSnailClickAt;
    public void HeardSnailClick(Vector2 pos) => heardSnailClickAt = pos;
    // The game's own attach makes what the leech holds its school's prey.
    public void Attached() => On.Hooks.Chain(On.Leech.Attached, (On.Leech.orig_Attached)(self => self.school.prey.Add(self.grasps[0].grabbed as Creature)))(this);
}

public class Player : Creature, HUD.IOwnHUD
{
    public enum BodyModeIndex { Default, Crawl, Stand, CorridorClimb, ClimbIntoShortCut, WallClimb }

    public struct InputPackage { public int x, y; }

    public SlugcatStats.Name SlugCatClass;
    public SlugcatStats slugcatStats;
    public PlayerState playerState;
    public InputPackage[] input = new InputPackage[10];
    public BodyModeIndex bodyMode;
    public IntVector2? dropGrabTile;
    public bool exhausted, standing, standStillOnMapButton;
    public float aerobicLevel, jumpBoost, diveForce, waterRetardationImmunity, customPlayerGravity = 0.9f, EffectiveRoomGravity = 0.9f;
    public int jumpStun, canJump, canWallJump, eatExternalFoodSourceCounter, dontEatExternalFoodSourceCounter;
    public int upperBodyFramesOnGround, upperBodyFramesOffGround, lowerBodyFramesOnGround, lowerBodyFramesOffGround;

    // The game's constructor takes the character from the creature's state and builds a head and a tail.
    public Player(AbstractCreature abstractCreature, World world) => On.Hooks.Chain(On.Player.ctor, (On.Player.orig_ctor)((self, creature, w) =>
    {
        self.playerState = creature.state;
        self.SlugCatClass = creature.state.slugcatCharacter;
        self.slugcatStats = new SlugcatStats { name = self.SlugCatClass };
        self.bodyChunks = new[] { self.firstChunk, new BodyChunk { owner = self } };
        self.standStillOnMapButton = true;
    }))(this, abstractCreature, world);

    public int FoodInStomach => playerState.foodInStomach;
    /// <summary>
    /// Nine for every character here; the game reads the maximum from the player's slugcat stats,
    /// so it differs between characters.
    /// </summary>
    public int MaxFoodInStomach => 9;
    public float Submersion => Mathf.Max(bodyChunks[0].submersion, bodyChunks[1].submersion);
    /// <summary>
    /// Adds with no upper limit, whereas the game's AddFood stops at MaxFoodInStomach.
    /// </summary>
    public void AddFood(int add) => playerState.foodInStomach += add;
    // Tiles are 20 units wide; a tile is solid when its room has it in solidTiles.
    public bool IsTileSolid(int bChunk, int relativeX, int relativeY) => room.solidTiles.Contains(((int)(bodyChunks[bChunk].pos.x / 20f) + relativeX, (int)(bodyChunks[bChunk].pos.y / 20f) + relativeY));
    public HUD.HUD.OwnerType GetOwnerType() => HUD.HUD.OwnerType.Player;
    public void Jump() => On.Hooks.Chain(On.Player.Jump, (On.Player.orig_Jump)(self => self.bodyChunks[0].vel.y = 8f + self.jumpBoost))(this);
    public void WallJump(int direction) => On.Hooks.Chain(On.Player.WallJump, (On.Player.orig_WallJump)((self, d) => self.bodyChunks[0].vel.x = 6f * d))(this, direction);
    public void UpdateBodyMode() => On.Hooks.Chain(On.Player.UpdateBodyMode, (On.Player.orig_UpdateBodyMode)(self => self.bodyChunks[0].vel.y -= self.EffectiveRoomGravity))(this);
}

namespace HUD
{
    public interface IOwnHUD { HUD.OwnerType GetOwnerType(); }
    public class HUD { public enum OwnerType { Player } public IOwnHUD owner; }

    public class RainMeter
    {
        public HUD hud;
        public bool halfTimeShown;
        public float tickPulse;
        public int updates, draws;
        public void Update() => On.Hooks.Chain(On.HUD.RainMeter.Update, (On.HUD.RainMeter.orig_Update)(self => self.updates++))(this);
        public void Draw(float timeStacker) => On.Hooks.Chain(On.HUD.RainMeter.Draw, (On.HUD.RainMeter.orig_Draw)((self, t) => self.draws++))(this, timeStacker);
    }
}

namespace MoreSlugcats
{
    public static class MoreSlugcatsEnums
    {
        public static class SlugcatStatsName { public static SlugcatStats.Name Spear = new SlugcatStats.Name("Spear"), Saint = new SlugcatStats.Name("Saint"); }
        public static class RoomRainDangerType { public static RoomRain.DangerType Blizzard = new RoomRain.DangerType(); }
    }
}
