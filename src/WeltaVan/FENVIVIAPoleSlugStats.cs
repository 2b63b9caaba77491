/*
 * Registers game hooks that change movement, the rain meter, leeches, pole mimics and seed cobs
 * when the character is "WeltaVan". Each handler either replaces the original call outright, runs
 * the original first and then adds behaviour, or changes a field before calling the original;
 * replacing handlers skip all of the game's logic for that call. The character test reads
 * different fields per hook: slugcatStats.name, SlugCatClass, or the session's characterStats for
 * seed cobs. Init must run once, since each += adds the handler again.
 */
using System;
using MoreSlugcats;
using Random = UnityEngine.Random;
using UnityEngine;

namespace WeltaVan
{
    /// <summary>
    /// Hooks that give the "WeltaVan" character its abilities; every hook falls through to the
    /// game's code for other characters.
    /// </summary>
    class FENVIVIAPoleSlugStats
    {
        public static void Init()
        {
            On.Player.Jump += minorJumpBoost;
            On.PoleMimic.ChunkTastyness_BodyChunk += PolecatNotTasty;
            On.Player.UpdateBodyMode += WallClimbing;
            On.Player.ctor += InitiatePolecatPlayer;
            On.Player.WallJump += ClimbWallsWithJump;
            On.SeedCob.HitByWeapon += SeedAllergy;
            On.Leech.Attached += SlurpUpLeech;
            On.HUD.RainMeter.Draw += DontDraw;
            On.HUD.RainMeter.Update += NoRainTimer;
        }
        /// <summary>
        /// For this character, the first update with halfTimeShown false sets the flag and skips
        /// orig; every later update then falls through to orig, so the meter only loses that one
        /// frame and counts half time as already shown.
        /// </summary>
        private static void NoRainTimer(On.HUD.RainMeter.orig_Update orig, HUD.RainMeter self)
        {
            if (self != null && (self.hud.owner as Player).room != null && (self.hud.owner as Player).SlugCatClass.value == "WeltaVan" && self.halfTimeShown == false)
            {
                self.halfTimeShown = true;
                self.tickPulse = 0;
            }
            else
            {
                orig(self);
            }
        }
        private static void DontDraw(On.HUD.RainMeter.orig_Draw orig, HUD.RainMeter self, float timeStacker)
        {
            // The empty branch means the meter is never drawn when a Player of this character owns
            // the HUD.
            if (self != null &&
                self.hud != null &&
                self.hud.owner != null &&
                self.hud.owner.GetOwnerType() == HUD.HUD.OwnerType.Player &&
                (self.hud.owner as Player).SlugCatClass.value == "WeltaVan")
            {

            }
            else
                orig(self, timeStacker);
        }
        private static void SlurpUpLeech(On.Leech.orig_Attached orig, Leech self)
        {
            // The original attach runs first; the checks below then look at the chunk the leech
            // just grabbed.
            orig(self);
            if (self != null && 
                self.room != null && 
                !self.dead && 
                !self.Controlled && 
                self.grasps[0] != null && 
                self.grasps[0].grabbed != null && 
                self.grasps[0].grabbed.bodyChunks[self.grasps[0].chunkGrabbed] != null && 
                self.grasps[0].grabbed.bodyChunks[self.grasps[0].chunkGrabbed].owner is Player && 
                (self.grasps[0].grabbed.bodyChunks[self.grasps[0].chunkGrabbed].owner as Player).slugcatStats.name.value == "WeltaVan")
            {
                var player = self.grasps[0].grabbed as Player;
                self.room.PlaySound(SoundID.Bro_Digestion_Init, player.mainBodyChunk);
                // The cap is a fixed 8 pips rather than MaxFoodInStomach: at 7 food goes to 8, and
                // at 8 no food is added but the leech is still consumed.
                if (player.playerState.foodInStomach < 8)
                {
                    player.AddFood(1);
                }
                // The player is removed as prey for the school, then HeardSnailClick is called on
                // every leech in the school list at the player's position.
                self.school.RemovePrey(player);
                for (int j = 0; j < self.school.leeches.Count; j++)
                {
                    self.school.leeches[j].HeardSnailClick(player.mainBodyChunk.pos);
                }
                // Die and then Destroy take this leech out of the room right after it attaches.
                self.Die();
                self.Destroy();
            }
        }
        private static void SeedAllergy(On.SeedCob.orig_HitByWeapon orig, SeedCob self, Weapon weapon)
        {
            // Only with MoreSlugcats active and a session played as this character; otherwise the
            // game's hit runs unchanged.
            if (self != null && 
                weapon != null && 
                self.room != null && 
                self.room.roomSettings != null && 
                self.room.game.session.characterStats.name.value == "WeltaVan" && 
                ModManager.MSC
                )
            {
                // The else branch covers every other case, including a blizzard room where the
                // weapon moves at speed 20 or more.
                if (self.room.roomSettings.DangerType == MoreSlugcatsEnums.RoomRainDangerType.Blizzard && weapon.firstChunk.vel.magnitude < 20)
                {
                    //allows the player to take seeds when covered with snow, since it's mildly slow due to the amount of snow spread throughout. 
                    if (Random.Range(.5f, .8f) < self.freezingCounter)
                    {
                        // The roll succeeds when a uniform value in 0.5 to 0.8 is below
                        // freezingCounter: always from 0.8 up, never at 0.5 or below, about half
                        // the time at 0.65. Either way orig is skipped for slow hits in a
                        // blizzard.
                        self.spawnUtilityFoods();
                    }
                }
                else
                {
                    // These two thrower classes get the original hit instead of the allergy food
                    // spawn.
                    if (weapon.thrownBy != null && weapon.thrownBy is Player && ((weapon.thrownBy as Player).slugcatStats.name == MoreSlugcatsEnums.SlugcatStatsName.Spear || (weapon.thrownBy as Player).SlugCatClass == MoreSlugcatsEnums.SlugcatStatsName.Saint))
                    {
                        //this should let The Spear and Saint take the seeds without triggering the allergy.
                        orig(self, weapon);
                        return;
                    }
                    // Any other thrower, or a weapon with no thrower, spawns the foods and skips
                    // the original hit.
                    self.spawnUtilityFoods();
                }
            }
            else
            {
                orig(self, weapon);
            }
        }
        /// <summary>
        /// Replaces the wall jump for this character; jumpStrength scales all impulses, e.g. exhausted
        /// at aerobic level 1 halves them to 0.5.
        /// </summary>
        private static void ClimbWallsWithJump(On.Player.orig_WallJump orig, Player self, int direction)
        {
            if (self.slugcatStats.name.value == "WeltaVan")
            {
                float jumpStrength = 1f;
                if (self.exhausted)
                {
                    jumpStrength *= 1f - 0.5f * self.aerobicLevel;
                }
                // This branch is a short hop: ground under either chunk, the lower chunk more than
                // 0.1 submerged, or pressing into a wall whose side tile is solid with open space
                // above it.
                if ((self.IsTileSolid(1, 0, -1) || self.IsTileSolid(0, 0, -1) || self.bodyChunks[1].submersion > 0.1f) || (self.input[0].x != 0 && self.bodyChunks[0].ContactPoint.x == self.input[0].x && self.IsTileSolid(0, self.input[0].x, 0) && !self.IsTileSolid(0, self.input[0].x, 1)))
                {
                    // Both chunks free of the floor and no submersion cut the hop further, e.g.
                    // rested 8 becomes 5.6 and 7 becomes 4.9.
                    if (self.bodyChunks[1].ContactPoint.y > -1 && self.bodyChunks[0].ContactPoint.y > -1 && self.Submersion == 0f)
                    {
                        jumpStrength *= 0.7f;
                    }
                    self.bodyChunks[0].vel.y = 8f * jumpStrength;
                    self.bodyChunks[1].vel.y = 7f * jumpStrength;
                    // Min caps the upward shift at 10 units per chunk, and the shift shrinks when
                    // jumpStrength drops below 1.
                    self.bodyChunks[0].pos.y += 10f * Mathf.Min(1f, jumpStrength);
                    self.bodyChunks[1].pos.y += 10f * Mathf.Min(1f, jumpStrength);
                    self.room.PlaySound(SoundID.Slugcat_Normal_Jump, self.mainBodyChunk, false, 1f, 1f);
                    self.jumpBoost = 0f;
                }
                else
                {
                    // The true wall jump is mostly vertical; exhausted at aerobic level 1 it gives
                    // 6 and 5.5.
                    self.bodyChunks[0].vel.y = 12f * jumpStrength;
                    self.bodyChunks[1].vel.y = 11f * jumpStrength;
                    // Horizontal push is tiny (1/7 per unit jumpStrength), so the jump is mostly
                    // vertical and lets the character climb the wall.
                    self.bodyChunks[0].vel.x = jumpStrength / 7f * direction;
                    self.bodyChunks[1].vel.x = jumpStrength / 7f * direction;
                    self.room.PlaySound(SoundID.Slugcat_Wall_Jump, self.mainBodyChunk, false, 1f, 1f);
                    self.standing = true;
                    self.jumpBoost = 0f;
                    // jumpStun is stored as 8 with the sign of the jump direction.
                    self.jumpStun = 8 * direction;
                }
            }
            else
            {
                orig(self, direction);
            }
        }
        private static void InitiatePolecatPlayer(On.Player.orig_ctor orig, Player self, AbstractCreature abstractCreature, World world)
        {
            orig(self, abstractCreature, world);
            if (self != null && self.slugcatStats.name.value == "WeltaVan")
            {
                // The body runs only after orig has built the player and its slugcatStats.
                self.standStillOnMapButton = false;
                //block throwing food if the player doesn't begin the game rested
                if (self.FoodInStomach == self.MaxFoodInStomach)
                {
                    // throwingSkill is decided once, from the food count at construction; food
                    // eaten later does not change it here.
                    self.slugcatStats.throwingSkill = 1;
                }
                else
                {
                    self.slugcatStats.throwingSkill = 0;
                }
                // eatExternalFoodSourceCounter is set to 1 unless dontEatExternalFoodSourceCounter
                // is exactly 1.
                if (self.dontEatExternalFoodSourceCounter != 1)
                {
                    self.eatExternalFoodSourceCounter = 1;
                }

            }
        }
        private static void WallClimbing(On.Player.orig_UpdateBodyMode orig, Player self)
        {
            // Only the WallClimb test decides the mode; the four inequality checks before it hold
            // whenever it does. The head must also be above the lower body, alive and not
            // submerged.
            if (self != null &&
                !self.dead &&
                self.bodyChunks[0].pos.y > self.bodyChunks[1].pos.y &&
                self.bodyChunks[0].submersion == 0 &&
                self.bodyMode != Player.BodyModeIndex.ClimbIntoShortCut &&
                self.bodyMode != Player.BodyModeIndex.CorridorClimb &&
                self.bodyMode != Player.BodyModeIndex.Stand &&
                self.bodyMode != Player.BodyModeIndex.Crawl &&
                self.bodyMode != Player.BodyModeIndex.Default &&
                self.bodyMode == Player.BodyModeIndex.WallClimb &&
                self.slugcatStats.name.value == "WeltaVan")
            {
                // diveForce drains by 0.05 per update to a floor of 0, and immunity follows it:
                // 0.15 gives 0.5 × 0.85 = 0.425, and 0.3 or more gives 0.85.
                self.diveForce = Mathf.Max(0f, self.diveForce - 0.05f);
                self.waterRetardationImmunity = Mathf.InverseLerp(0f, 0.3f, self.diveForce) * 0.85f;
                if (self.dropGrabTile != null)
                {
                    self.dropGrabTile = null;
                }
                // ContactPoint.y below 0 means the chunk touches something underneath; the paired
                // counters track consecutive frames on and off the ground.
                if (self.bodyChunks[0].ContactPoint.y < 0)
                {
                    self.upperBodyFramesOnGround++;
                    self.upperBodyFramesOffGround = 0;
                }
                else
                {
                    self.upperBodyFramesOnGround = 0;
                    self.upperBodyFramesOffGround++;
                }
                if (self.bodyChunks[1].ContactPoint.y < 0)
                {
                    self.lowerBodyFramesOnGround++;
                    self.lowerBodyFramesOffGround = 0;
                }
                else
                {
                    self.lowerBodyFramesOnGround = 0;
                    self.lowerBodyFramesOffGround++;
                }
                // Pressing toward the wall the head touches sets canWallJump to -15 times the
                // input, e.g. pressing right gives -15.
                if (self.input[0].x != 0 && self.input[0].x == self.bodyChunks[0].ContactPoint.x)
                {
                    self.canWallJump = self.input[0].x * -15;
                }
                // Unless down is held, vertical speed is replaced each update by
                // customPlayerGravity instead of building up, so the player clings; holding down
                // leaves velocity as it is.
                if (self.input[0].y >= 0)
                {
                    self.bodyChunks[0].vel.y = self.customPlayerGravity;
                    self.bodyChunks[1].vel.y = self.customPlayerGravity;
                }
                // canJump is restored every update while clinging, so a jump stays available on
                // the wall.
                self.canJump = 1;
                // The lower body can still be in water here, so its vertical speed gains
                // submersion times room gravity.
                self.bodyChunks[1].vel.y += self.bodyChunks[1].submersion * self.EffectiveRoomGravity;
            }
            else
                orig(self);
        }
        private static float PolecatNotTasty(On.PoleMimic.orig_ChunkTastyness_BodyChunk orig, PoleMimic self, BodyChunk chunk)
        {
            // Only a calm mimic (angeredAndAggressive of 0) ignores this character; once angered,
            // the original tastiness applies.
            if (chunk != null && 
                chunk.owner != null && 
                chunk.owner is Player && 
                self.angeredAndAggressive == 0 && 
                (chunk.owner as Player).slugcatStats.name.value == "WeltaVan")
            {
                // Resetting wakeUpCounter on each check keeps the mimic from waking up because of
                // this player.
                self.wakeUpCounter = 0;
                return 0;
            }
            else
                return orig(self, chunk);
        }
        public static void minorJumpBoost(On.Player.orig_Jump orig, Player self)
        {
            if (self.SlugCatClass.value == "WeltaVan")
            {
                // The +2 is added to jumpBoost before the game's jump runs, on every jump this
                // character makes.
                self.jumpBoost += 2f;
            }
            orig(self);
        }
    }
}
