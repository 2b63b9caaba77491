using System;
using System.Collections.Generic;
using System.Reflection;
using MoreSlugcats;
using Xunit;

// The hooks, ModManager.MSC and Extras' flag are static, so every test stays in this one class (one
// collection, never run in parallel), and the plugin is enabled once, as the host does.
public class PluginTests
{
    static readonly SlugcatStats.Name White = new SlugcatStats.Name("White");
    /// <summary>
    /// Reaches the private static flag through reflection; if the field is renamed, GetField gives
    /// null and every test that uses it fails with a null reference.
    /// </summary>
    static readonly FieldInfo InitFlag = typeof(Extras).GetField("_initialized", BindingFlags.NonPublic | BindingFlags.Static);
    static readonly FieldInfo MSC = typeof(ModManager).GetField("MSC");

    static PluginTests()
    {
        new WeltaVan.WeltaVan().OnEnable();
    }

    /// <summary>
    /// Restores the value read before the change even when test throws, so a failing assertion
    /// cannot leave MSC on or the flag cleared for later tests.
    /// </summary>
    static void WithStatic(FieldInfo field, object value, Action test)
    {
        var before = field.GetValue(null);
        field.SetValue(null, value);
        try
        {
            test();
        }
        finally
        {
            field.SetValue(null, before);
        }
    }

    // A player made by the game's constructor, this character unless named, in its own room, climbing a
    // wall with its head (tile 2, 2) above its tail (tile 2, 1).
    static Player NewPlayer(SlugcatStats.Name name = null, int food = 0)
    {
        name = name ?? new SlugcatStats.Name("WeltaVan");
        var room = new Room { roomSettings = new RoomSettings(), game = new RainWorldGame { session = new GameSession { characterStats = new SlugcatStats { name = name } } } };
        var player = new Player(new AbstractCreature { state = new PlayerState { slugcatCharacter = name, foodInStomach = food } }, new World()) { room = room };
        // 50 / 20 = 2.5 and 30 / 20 = 1.5 truncate to tiles (2, 2) and (2, 1) in IsTileSolid.
        player.bodyChunks[0].pos = new UnityEngine.Vector2 { x = 50f, y = 50f };
        player.bodyChunks[1].pos = new UnityEngine.Vector2 { x = 50f, y = 30f };
        player.bodyMode = Player.BodyModeIndex.WallClimb;
        return player;
    }

    static float[] VelY(Player player) => new[] { player.bodyChunks[0].vel.y, player.bodyChunks[1].vel.y };

    /// <summary>
    /// Only the first leech has a room and a school set and grabs the player; the second exists to
    /// check that the click reaches the whole school.
    /// </summary>
    static Leech AttachedLeech(Player player)
    {
        var school = new Leech.LeechSchool();
        school.leeches.AddRange(new[] { new Leech { room = player.room, school = school }, new Leech() });
        school.leeches[0].grasps[0] = new Creature.Grasp { grabbed = player };
        school.leeches[0].Attached();
        return school.leeches[0];
    }

    [Fact]
    public void ModsInitRunsTheGamesInitAndTheLoader()
    {
        WithStatic(InitFlag, false, () =>
        {
            var rainWorld = new RainWorld();
            rainWorld.OnModsInit();
            rainWorld.OnModsInit();
            Assert.Equal(2, rainWorld.modsInits);
            Assert.True((bool)InitFlag.GetValue(null));
        });
    }

    [Fact]
    public void WrapInitRunsInitFirstLoadsOnceAndSwallowsAThrowingLoader()
    {
        WithStatic(InitFlag, false, () =>
        {
            var seen = new List<int>();
            var hook = Extras.WrapInit(self => seen.Add(self.modsInits));
            var rainWorld = new RainWorld();
            hook(self => self.modsInits++, rainWorld);
            hook(self => self.modsInits++, rainWorld);
            // The loader records modsInits as 1, so the game's init ran before it; the second call
            // adds no entry, so loading happened once.
            Assert.Equal(new[] { 1 }, seen);
        });
        WithStatic(InitFlag, false, () =>
        {
            var calls = 0;
            var hook = Extras.WrapInit(self => { calls++; throw new InvalidOperationException(); });
            hook(self => { }, null);
            hook(self => { }, null);
            // The throwing loader is called once, no exception escapes either call, and the second
            // call does not retry it.
            Assert.Equal(1, calls);
        });
    }

    [Fact]
    public void JumpAddsBoostBeforeTheGamesJump()
    {
        var player = NewPlayer();
        player.Jump();
        Assert.Equal(new[] { 2f, 10f }, new[] { player.jumpBoost, player.bodyChunks[0].vel.y });
    }

    [Fact]
    public void PoleMimicIgnoresThisCharacterOnlyWhileCalm()
    {
        var chunk = NewPlayer().mainBodyChunk;
        var calm = new PoleMimic { wakeUpCounter = 40 };
        var angered = new PoleMimic { angeredAndAggressive = 1, wakeUpCounter = 40 };
        // Only the calm mimic's result and wake-up counter change; the angered one keeps the plain
        // body's 1 and its counter of 40.
        Assert.Equal(new[] { 0f, 1f }, new[] { calm.ChunkTastyness(chunk), angered.ChunkTastyness(chunk) });
        Assert.Equal(new[] { 0, 40 }, new[] { calm.wakeUpCounter, angered.wakeUpCounter });
    }

    [Fact]
    public void WallClimbingHoldsThisCharacterOnTheWallUnlessDownIsHeld()
    {
        var player = NewPlayer();
        player.diveForce = 0.2f;
        player.dropGrabTile = new IntVector2();
        player.input[0].x = player.bodyChunks[0].ContactPoint.x = 1;
        player.bodyChunks[1].ContactPoint.y = -1;
        player.UpdateBodyMode();
        Assert.Equal(0.15f, player.diveForce, 4);
        Assert.Equal(0.425f, player.waterRetardationImmunity, 4);
        Assert.Null(player.dropGrabTile);
        Assert.Equal(new[] { 0, 1, 1, 0, -15, 1 }, new[] { player.upperBodyFramesOnGround, player.upperBodyFramesOffGround, player.lowerBodyFramesOnGround, player.lowerBodyFramesOffGround, player.canWallJump, player.canJump });
        // With down not held, both chunks end at 0.9 upward, while the plain body alone takes only
        // the head to -0.9, as White's test shows.
        Assert.Equal(new[] { 0.9f, 0.9f }, VelY(player));

        var down = NewPlayer();
        down.input[0].y = -1;
        down.UpdateBodyMode();
        Assert.Equal(new[] { 0f, 0f }, VelY(down));
        Assert.Equal(1, down.canJump);
    }

    [Fact]
    public void NewPlayerMayThrowOnlyWhenFull()
    {
        var full = NewPlayer(food: 9);
        Assert.False(full.standStillOnMapButton);
        Assert.Equal(new[] { 1, 1 }, new[] { full.slugcatStats.throwingSkill, full.eatExternalFoodSourceCounter });
        Assert.Equal(0, NewPlayer(food: 8).slugcatStats.throwingSkill);
    }

    [Fact]
    public void WallJumpInMidAirIsAClimbingKick()
    {
        var player = NewPlayer();
        player.WallJump(-1);
        // The plain body would only set head vel.x to 6 * -1; instead both chunks get upward
        // speed, and the jump stun and the wall-jump sound are set.
        Assert.Equal(new[] { 12f, 11f }, VelY(player));
        Assert.Equal(-1f / 7f, player.bodyChunks[1].vel.x, 4);
        Assert.True(player.standing);
        Assert.Equal(-8, player.jumpStun);
        Assert.Equal(new[] { SoundID.Slugcat_Wall_Jump }, player.room.playedSounds);
    }

    [Fact]
    public void WallJumpHopsFromGroundAndLedgesAndTiresWhenExhausted()
    {
        var grounded = NewPlayer();
        // (2, 0) is the tile under the tail's tile (2, 1), so it is solid ground, and the tail's
        // contact y of -1 means the tail touches it.
        grounded.room.solidTiles.Add((2, 0));
        grounded.bodyChunks[1].ContactPoint.y = -1;
        grounded.WallJump(1);
        Assert.Equal(new[] { 8f, 7f }, VelY(grounded));
        // Both chunks moved up 10 units, and head vel.x stays 0 where the plain body alone gives
        // 6f * 1.
        Assert.Equal(new[] { 60f, 40f, 0f }, new[] { grounded.bodyChunks[0].pos.y, grounded.bodyChunks[1].pos.y, grounded.bodyChunks[0].vel.x });
        Assert.Equal(new[] { SoundID.Slugcat_Normal_Jump }, grounded.room.playedSounds);

        var ledge = NewPlayer();
        // (3, 2) is the tile right of the head, with the input and the head's contact both pushing
        // into it.
        ledge.room.solidTiles.Add((3, 2));
        ledge.input[0].x = ledge.bodyChunks[0].ContactPoint.x = 1;
        ledge.WallJump(-1);
        Assert.Equal(5.6f, ledge.bodyChunks[0].vel.y, 4);

        var exhausted = NewPlayer();
        exhausted.exhausted = true;
        exhausted.aerobicLevel = 1f;
        exhausted.WallJump(1);
        Assert.Equal(new[] { 6f, 5.5f }, VelY(exhausted));
    }

    [Fact]
    public void SeedCobHitSpawnsFoodsInsteadOfTheGamesHit()
    {
        WithStatic(MSC, true, () =>
        {
            var seedCob = new SeedCob { room = NewPlayer().room };
            // The thrower is White, but the room's session character is the default one, and foods
            // still spawn, so a White thrower does not prevent it.
            seedCob.HitByWeapon(new Weapon { thrownBy = NewPlayer(White) });
            Assert.Equal(new[] { 1, 0 }, new[] { seedCob.spawnedFoods, seedCob.hits });
        });
    }

    [Fact]
    public void SeedCobSparesSpearAndSaintAndNeedsFrostInABlizzard()
    {
        var seedCob = new SeedCob { room = NewPlayer().room };
        seedCob.HitByWeapon(new Weapon());
        Assert.Equal(1, seedCob.hits);
        WithStatic(MSC, true, () =>
        {
            seedCob.HitByWeapon(new Weapon { thrownBy = NewPlayer(MoreSlugcatsEnums.SlugcatStatsName.Spear) });
            seedCob.HitByWeapon(new Weapon { thrownBy = NewPlayer(MoreSlugcatsEnums.SlugcatStatsName.Saint) });
            seedCob.room.roomSettings.DangerType = MoreSlugcatsEnums.RoomRainDangerType.Blizzard;
            seedCob.freezingCounter = 0.4f;
            seedCob.HitByWeapon(new Weapon());
            Assert.Equal(0, seedCob.spawnedFoods);
            seedCob.freezingCounter = 0.9f;
            seedCob.HitByWeapon(new Weapon());
            // Hits end at 3, one from the MSC-off hit, so two of the four MSC-on hits ran the
            // game's own body, and only the 0.9 frost hit spawned food.
            Assert.Equal(new[] { 1, 3 }, new[] { seedCob.spawnedFoods, seedCob.hits });
        });
    }

    [Fact]
    public void LeechIsEatenByThisCharacterWhileUnderEightFood()
    {
        var player = NewPlayer(food: 7);
        var leech = AttachedLeech(player);
        // Seven food becomes eight, the player is taken back out of the prey list that the game's
        // attach filled, and every leech, the roomless one too, heard the click at the player's
        // main chunk.
        Assert.Equal(8, player.FoodInStomach);
        Assert.Equal(new[] { SoundID.Bro_Digestion_Init }, player.room.playedSounds);
        Assert.Empty(leech.school.prey);
        Assert.All(leech.school.leeches, l => Assert.Equal(player.mainBodyChunk.pos, l.heardSnailClickAt));
        Assert.True(leech.dead && leech.destroyed);
        var fed = NewPlayer(food: 8);
        AttachedLeech(fed);
        Assert.Equal(8, fed.FoodInStomach);
    }

    [Fact]
    public void RainMeterIsNotDrawnForThisCharacter()
    {
        var rainMeter = new HUD.RainMeter { hud = new HUD.HUD { owner = NewPlayer() } };
        rainMeter.Draw(1f);
        Assert.Equal(0, rainMeter.draws);
    }

    [Fact]
    public void RainTimerSkipsOnlyTheFirstUpdate()
    {
        var rainMeter = new HUD.RainMeter { hud = new HUD.HUD { owner = NewPlayer() }, tickPulse = 5f };
        rainMeter.Update();
        Assert.True(rainMeter.halfTimeShown);
        // The first update set halfTimeShown and cleared tickPulse from 5 without running the
        // game's update; the second one ran it.
        Assert.Equal(new[] { 0f, 0f }, new[] { rainMeter.tickPulse, rainMeter.updates });
        rainMeter.Update();
        Assert.Equal(1, rainMeter.updates);
    }

    [Fact]
    public void OtherCharactersFallThroughToTheGamesCode()
    {
        var player = NewPlayer(White);
        Assert.True(player.standStillOnMapButton);
        Assert.Equal(0, player.eatExternalFoodSourceCounter);
        player.UpdateBodyMode();
        Assert.Equal(new[] { -0.9f, 0f }, VelY(player));
        player.Jump();
        player.WallJump(1);
        // These are the plain bodies' values: UpdateBodyMode takes the head's vel.y to 0 - 0.9,
        // Jump then sets it to 8 + 0, and WallJump(1) sets vel.x to 6 * 1.
        Assert.Equal(new[] { 0f, 8f, 6f }, new[] { player.jumpBoost, player.bodyChunks[0].vel.y, player.bodyChunks[0].vel.x });
        Assert.Empty(player.room.playedSounds);
        Assert.Equal(1f, new PoleMimic().ChunkTastyness(player.mainBodyChunk));
        WithStatic(MSC, true, () =>
        {
            var seedCob = new SeedCob { room = player.room };
            seedCob.HitByWeapon(new Weapon());
            Assert.Equal(1, seedCob.hits);
        });
        var leech = AttachedLeech(player);
        Assert.False(leech.dead);
        Assert.Contains(player, leech.school.prey);
        var rainMeter = new HUD.RainMeter { hud = new HUD.HUD { owner = player } };
        rainMeter.Update();
        rainMeter.Draw(1f);
        Assert.Equal(new[] { 1, 1 }, new[] { rainMeter.updates, rainMeter.draws });
        Assert.False(rainMeter.halfTimeShown);
    }
}
