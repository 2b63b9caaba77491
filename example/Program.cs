// The start: does the host's part against the stand-in game in stubs/. The loader enables the plugin, the
// game initialises its mods, then a player of the named character (default WeltaVan) plays each hooked
// event once, and one line is printed for each with the values that it changed.
using System;

var character = new SlugcatStats.Name(args.Length > 0 ? args[0] : "WeltaVan");
// Enabling comes first because Hooks.Chain reads the On.* fields at each call, so anything hooked
// that ran earlier would skip the plugin's hooks.
new WeltaVan.WeltaVan().OnEnable();
var rainWorld = new RainWorld();
rainWorld.OnModsInit();
Console.WriteLine($"OnModsInit: game init ran {rainWorld.modsInits} time(s)");

var room = new Room { roomSettings = new RoomSettings(), game = new RainWorldGame { session = new GameSession { characterStats = new SlugcatStats { name = character } } } };
room.solidTiles.UnionWith(new[] { (3, 1), (3, 2), (3, 3) });
var player = new Player(new AbstractCreature { state = new PlayerState { slugcatCharacter = character, foodInStomach = 3 } }, new World()) { room = room };
Console.WriteLine($"new Player({character.value}): standStillOnMapButton {player.standStillOnMapButton}, throwingSkill {player.slugcatStats.throwingSkill}, eatExternalFoodSourceCounter {player.eatExternalFoodSourceCounter}");
BodyChunk head = player.bodyChunks[0], tail = player.bodyChunks[1];
string Velocities() => $"head vel ({head.vel.x:0.###}, {head.vel.y}), tail vel ({tail.vel.x:0.###}, {tail.vel.y})";

player.Jump();
Console.WriteLine($"Jump: jumpBoost {player.jumpBoost}, {Velocities()}");

// 50 / 20 = 2.5 and 30 / 20 = 1.5 truncate to tiles (2, 2) and (2, 1), so the solid tiles at x 3
// form a wall just right of both chunks. Velocities are zeroed so the next line shows only
// WallJump's changes.
head.pos = new UnityEngine.Vector2 { x = 50f, y = 50f };
tail.pos = new UnityEngine.Vector2 { x = 50f, y = 30f };
head.vel = tail.vel = default;
// Marks the head as touching something on its right, the side the wall is on.
head.ContactPoint.x = 1;
player.WallJump(1);
Console.WriteLine($"WallJump(1) in mid-air against a wall: {Velocities()}, jumpStun {player.jumpStun}, sounds [{string.Join(", ", room.playedSounds)}]");

player.bodyMode = Player.BodyModeIndex.WallClimb;
// Pushes right, into that wall, in the first input slot.
player.input[0].x = 1;
player.UpdateBodyMode();
Console.WriteLine($"UpdateBodyMode in WallClimb: {Velocities()}, canWallJump {player.canWallJump}, canJump {player.canJump}");

var mimic = new PoleMimic { wakeUpCounter = 40 };
Console.WriteLine($"calm PoleMimic.ChunkTastyness: {mimic.ChunkTastyness(player.mainBodyChunk)}, wakeUpCounter {mimic.wakeUpCounter}");

var seedCob = new SeedCob { room = room };
seedCob.HitByWeapon(new Weapon { thrownBy = player });
Console.WriteLine($"SeedCob.HitByWeapon (MSC {ModManager.MSC}): game hits {seedCob.hits}, foods spawned {seedCob.spawnedFoods}");

var school = new Leech.LeechSchool();
// Only the first leech has a room and a school set; the other two just belong to the school, so
// the final count shows whether the click reached them as well.
school.leeches.AddRange(new[] { new Leech { room = room, school = school }, new Leech(), new Leech() });
var leech = school.leeches[0];
leech.grasps[0] = new Creature.Grasp { grabbed = player };
leech.Attached();
Console.WriteLine($"Leech.Attached: food {player.FoodInStomach}, leech dead {leech.dead}, destroyed {leech.destroyed}, player is prey {school.prey.Contains(player)}, leeches that heard a click {school.leeches.FindAll(l => l.heardSnailClickAt != null).Count}");

var rainMeter = new HUD.RainMeter { hud = new HUD.HUD { owner = player } };
// The tests expect this character's first Update to be skipped, so two calls should print one
// update.
rainMeter.Update();
rainMeter.Update();
rainMeter.Draw(1f);
Console.WriteLine($"RainMeter: Update() twice ran the game's update {rainMeter.updates} time(s), halfTimeShown {rainMeter.halfTimeShown}; Draw(1f) drew {rainMeter.draws} time(s)");
