/*
 * Holds the whole play state in static fields and drives it frame by frame. Update runs whichever
 * overlay is open (intro, year summary, death screen, shop window). Otherwise it handles input and
 * tools, timers, spawning, collisions, hazards and the drought cycle, while Draw and DrawUI render
 * the current map, its entities and the overlay. Three maps are kept at once and all of them
 * advance while the farmer lives, but only map[currentMap] is drawn and populated, because
 * SwitchMap rebuilds the farmer and every entity list on each map change. NewGame or Continue must
 * run before Update or Draw, since they create the dashboard, maps, bridges and farmer; SaveGame
 * and Continue share one field order.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Deadweed.Menu;
using Deadweed.Main;

namespace Deadweed.Gameplay
{
    /// <summary>
    /// Static-only class: every piece of state is a static field shared by all callers, so NewGame
    /// and Continue must reset or reload each field that a new session depends on.
    /// </summary>
    class World
    {
        /// <summary>
        /// Number of maps in map[]; every per-map loop and the save format depend on it, since
        /// SaveGame writes and Continue reads exactly this many maps.
        /// </summary>
        const int MAP_COUNT = 3;

        /// <summary>
        /// Source rectangles and world pixel positions of the building sprites; each source starts
        /// at the texture origin, and each position is shifted by the camera when drawn.
        /// </summary>
        static Rectangle storeSource = new Rectangle(0, 0, 160, 320);
        static Vector2 storePosition = new Vector2(1376, 32);
        static Rectangle bankSource = new Rectangle(0, 0, 192, 320);
        static Vector2 bankPosition = new Vector2(1312, 576);
        static Rectangle clinicSource = new Rectangle(0, 0, 160, 224);
        static Vector2 clinicPosition = new Vector2(1728, 128);
        static Rectangle bensSource = new Rectangle(0, 0, 352, 256);
        static Vector2 bensPosition = new Vector2(1664, 864);
        static Rectangle houseSource = new Rectangle(0, 0, 288, 384);
        static Vector2 housePosition = new Vector2(160, 0);
        static Rectangle jailSource = new Rectangle(0, 0, 160, 206);
        static Vector2 jailPosition = new Vector2(1664, 542);
        static Rectangle hutSource = new Rectangle(0, 0, 160, 160);
        static Vector2 hutPosition = new Vector2(1696, 416);
        static Rectangle tunnelTopSource = new Rectangle(0, 0, 128, 32);
        /// <summary>
        /// The tunnel top is the one sprite of this set drawn on map 0; the others appear on map 1.
        /// </summary>
        static Vector2 tunnelTopPosition = new Vector2(2016, 0);

        static Texture2D storeSprite;
        static Texture2D bankSprite;
        static Texture2D clinicSprite;
        static Texture2D bensSprite;
        static Texture2D houseSprite;
        static Texture2D jailSprite;
        static Texture2D hutSprite;
        static Texture2D tunnelTopSprite;

        /// <summary>
        /// Indexed by currentMap. SwitchMap populates by index: 0 gets bears, rangers, bandits and
        /// the merchant, 1 gets the fixed activators and household entities, 2 gets rangers only.
        /// </summary>
        static Map[] map = new Map[MAP_COUNT];
        static Waterfall waterfall;
        /// <summary>
        /// Three entries: index 0 is drawn on map 1, indexes 1 and 2 on map 0.
        /// </summary>
        static Bridge[] bridge;
        static Dashboard dashboard;
        static Farmer farmer;
        /// <summary>
        /// These lists hold only the current map's entities, since SwitchMap replaces them with new
        /// empty lists. enemyList also holds non-hostile entities such as activators, the wife and
        /// the merchant, because farmer activation walks it.
        /// </summary>
        static List<Entity> friendlyBulletList;
        static List<Entity> hostileBulletList;
        static List<Entity> enemyList;
        static List<Particle> particleList;

        /// <summary>
        /// Overlays checked in this priority by Update and DrawUI; a non-null one takes over the
        /// frame. Intro, summary and shop are cleared once they report inactive, but death stays
        /// until NewGame or Continue.
        /// </summary>
        static Intro intro;
        static Widget shopWindow;
        static Summary summary;
        static Death death;
        /// <summary>
        /// Milliseconds left between the dashboard reporting LIFE_DEATH and the death screen being
        /// created; set to DEATH_DELAY at the moment of death.
        /// </summary>
        static float deathTimer;

        const float DEATH_DELAY = 900;

        const int DEFAULT_FARMER_X = 224;
        const int DEFAULT_FARMER_Y = 384;

        /// <summary>
        /// Cooldowns passed to dashboard.DelayItem after each use; REVOLVER_DELAY is also used as
        /// the fade-in length in SwitchMap.
        /// </summary>
        const float SHOVEL_DELAY = 300;
        const float REVOLVER_DELAY = 500;
        const float SHOTGUN_DELAY = 700;

        const int BEAR_MAX = 4;
        const int MIN_BEAR_TIME = 54000;
        const int MAX_BEAR_TIME = 112500;
        /// <summary>
        /// bearCount tracks bears owed to map 0 even while the farmer is elsewhere: the spawn timer
        /// raises it on any map, and SwitchMap creates that many bears on arrival at map 0. No
        /// further bears are timed once it reaches BEAR_MAX.
        /// </summary>
        static int bearCount;
        static float bearTime;

        const int MIN_RANGER_TIME = 54000;
        const int MAX_RANGER_TIME = 99000;
        /// <summary>
        /// rangerCount is reset to zero on every SwitchMap and counts only rangers spawned since
        /// then; rangerTime carries over between maps.
        /// </summary>
        static int rangerCount;
        static float rangerTime;

        const int MIN_BOUNTY = 4;
        const int MAX_BOUNTY = 8;
        /// <summary>
        /// hasBounty is set by AcceptBounty and cleared by RedeemBounty; bountyType and bountyPrice
        /// are rolled at new game and at each new year. The price is Dice.GetInt(4, 8) times
        /// MARRIED_AFFECTION, so a roll of 6 gives 600.
        /// </summary>
        static bool hasBounty;
        static int bountyType;
        static int bountyPrice;

        // Bounty types, one per wanted poster and bandit sprite; TYPE_EMPTY is no bounty.
        public const int TYPE_EMPTY = -1;
        public const int TYPE_WALLITZ = 0;
        public const int TYPE_MOLLOCK = 1;
        public const int TYPE_HUGABEAR = 2;
        public const int TYPE_SCORPERUHS = 3;
        public const int TYPE_GHEIST = 4;
        public const int TYPE_DEPUTY = 5;

        public const float DROUGHT_TIME = 2000;
        public const int NO_DROUGHT = 0;
        public const int DROUGHT_STARTING = 1;
        public const int DROUGHT_ACTIVE = 2;
        public const int DROUGHT_ENDING = 3;
        /// <summary>
        /// Drought cycle: NO_DROUGHT becomes DROUGHT_STARTING when dashboard time enters
        /// [droughtStart, droughtEnd); droughtTime then climbs to DROUGHT_TIME and the state
        /// becomes DROUGHT_ACTIVE. At droughtEnd it turns DROUGHT_ENDING and droughtTime falls back
        /// to 0. With both bounds -1 the window test (&gt;= -1 and &lt; -1) can never pass, so no
        /// drought happens that year.
        /// </summary>
        static float droughtTime;
        static int droughtStart;
        static int droughtEnd;
        static int droughtStatus;

        /// <summary>
        /// merchant is non-null only while a merchant entity sits in enemyList; merchantStart and
        /// merchantEnd bound the dashboard times it may appear, with -1 meaning not this year.
        /// </summary>
        static Merchant merchant;
        static int merchantStart;
        static int merchantEnd;

        /// <summary>
        /// Gear levels are ordered, so SwitchMap tests &gt; NO_PLOW_GEAR and &gt; NO_WATER_GEAR for
        /// owning any gear of that kind.
        /// </summary>
        public const int NO_PLOW_GEAR = 0;
        public const int HORSE_PLOW_GEAR = 1;
        public const int TRACTOR_PLOW_GEAR = 2;

        public const int NO_WATER_GEAR = 0;
        public const int WELL_WATER_GEAR = 1;
        public const int TOWER_WATER_GEAR = 2;

        public const int NO_VEHICLE = 0;
        public const int CARRIAGE_VEHICLE = 1;
        public const int TRUCK_VEHICLE = 2;

        /// <summary>
        /// At exactly this value the wife is placed in the house on map 1. It doubles as the infamy
        /// divisor for ranger limits and the bounty price multiplier. AddAffection caps one below
        /// it, so only SetAffection can reach it.
        /// </summary>
        public const int MARRIED_AFFECTION = 100;

        static int plowGear;
        static int waterGear;
        static int vehicle;
        static int wifeAffection;

        static int currentMap;
        /// <summary>
        /// Scales the time given to the dashboard and maps and the bear, ranger and drought timers;
        /// bullets, enemies, the scorch tick and the train timers run on unscaled time.
        /// </summary>
        static int timeMultiplier;
        // The time multiplier while the farmer waits at home.
        public const int MULTIPLIER_MAX = 8;

        /// <summary>
        /// Set by RecordLastY and read only by SwitchMap's direction 69, which returns the farmer
        /// to that map at that y.
        /// </summary>
        static int lastMap;
        static int lastY;

        const int SCORCH_TIME = 1500;
        /// <summary>
        /// Countdown for the burn on map 2, where the farmer loses 1 health every SCORCH_TIME
        /// milliseconds; refilled on every SwitchMap.
        /// </summary>
        static int scorch;

        const int TRAIN_TIME = 960;
        const int WHISTLE_TIME = 2500;
        /// <summary>
        /// trainTime spaces Train spawns while the farmer stands at the right edge; whistleTime
        /// keeps the whistle from replaying more often than every WHISTLE_TIME ms.
        /// </summary>
        static int trainTime;
        static int whistleTime;

        /// <summary>
        /// Loads the building textures that Draw uses on maps 0 and 1; must run before Draw.
        /// </summary>
        public static void LoadContent(ContentManager contentManager)
        {
            storeSprite = contentManager.Load<Texture2D>("Graphics/Store");
            bankSprite = contentManager.Load<Texture2D>("Graphics/Bank");
            clinicSprite = contentManager.Load<Texture2D>("Graphics/Clinic");
            bensSprite = contentManager.Load<Texture2D>("Graphics/Bens");
            houseSprite = contentManager.Load<Texture2D>("Graphics/House");
            jailSprite = contentManager.Load<Texture2D>("Graphics/Jail");
            hutSprite = contentManager.Load<Texture2D>("Graphics/Hut");
            tunnelTopSprite = contentManager.Load<Texture2D>("Graphics/Tunneltop");
        }

        /// <summary>
        /// One frame. An active overlay updates and returns early. Otherwise input, the dashboard
        /// clock, the maps and the farmer advance while the farmer lives. Bullets, enemies,
        /// collisions, hazards, spawns and the drought cycle advance whether alive or not.
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            // When the intro finishes it is cleared and this same frame falls through to normal
            // play.
            if (intro != null)
            {
                if (intro.IsActive())
                {
                    intro.Update(gameTime);
                    return;
                }
                else
                {
                    intro = null;
                }
            }
            else if (summary != null)
            {
                if (summary.IsActive())
                {
                    summary.Update(gameTime);
                    return;
                }
                else
                {
                    // The summary closing with no death pending starts the next year. Time returns
                    // to 1x and bears are rerolled. The farmer is sent back to map 1, infamy drops
                    // by 25, and a new bounty plus new drought and merchant windows are rolled.
                    // Every map gets its year-end cleanup, and flowers are re-added to map 0
                    // afterwards, as in NewGame.
                    summary = null;

                    if (death == null)
                    {
                        timeMultiplier = 1;
                        bearCount = Dice.GetInt(0, 2);
                        bearTime = Dice.GetInt(MIN_BEAR_TIME, MAX_BEAR_TIME);
                        SwitchMap(0, DEFAULT_FARMER_X);
                        dashboard.NextYear();
                        dashboard.AddInfamy(-25);
                        // A new bounty type and price are rolled, but hasBounty keeps its value.
                        bountyType = Dice.GetInt(0, 5);
                        bountyPrice = Dice.GetInt(MIN_BOUNTY, MAX_BOUNTY) * MARRIED_AFFECTION;
                        CalculateDrought();
                        CalculateMerchant();
                        // Affection below marriage decays by 5 per year, e.g. 40 becomes 35; at
                        // MARRIED_AFFECTION it no longer changes here.
                        if (wifeAffection < MARRIED_AFFECTION)
                        {
                            wifeAffection -= 5;
                        }
                        for (int i = 0; i < MAP_COUNT; i++)
                        {
                            map[i].EndYearCleanup();
                        }
                        map[0].AddFlowers();
                    }
                }

                // A death set before the summary closed takes over here, and the new-year reset
                // above has been skipped for it.
                if (death != null)
                {
                    death.Update(gameTime);
                    return;
                }
            }
            else
            {
                // The death screen blocks everything; an open shop window blocks play but still
                // lets the dashboard animate its money display.
                if (death != null)
                {
                    death.Update(gameTime);
                    return;
                }
                else if (shopWindow != null)
                {
                    if (shopWindow.IsActive())
                    {
                        dashboard.UpdateMoney(gameTime);
                        shopWindow.Update(gameTime);
                        return;
                    }
                    else
                    {
                        shopWindow = null;
                    }
                }
            }

            // After death, input, dashboard, maps and farmer stop, but bullets and enemies keep
            // moving until the death delay runs out.
            if (dashboard.YouAreDead() == Death.STILL_ALIVE)
            {
                // Input is read only when the farmer's fade value is 0.
                if (farmer.GetFade() == 0)
                {
                    // Cancel returns to the menu without saving, bumping every dashboard slot on
                    // the way out.
                    if (Control.GetPressed() == Control.CANCEL_KEY)
                    {
                        Sound.PlaySound(Sound.MENU_SOUND);
                        Deadweed.Main.Game.SetState(Deadweed.Main.Game.MENU_STATE);
                        dashboard.BumpAll();
                        return;
                    }
                    else if (Control.GetPressed() == Control.USE_KEY || (Control.GetPressed() == Control.ACTION_KEY && !dashboard.IsItemAvailable()))
                    {
                        foreach (Entity enemy in enemyList)
                        {
                            if (farmer.CheckActivate(enemy))
                            {
                                return;
                            }
                        }

                        if (farmer.CheckActivate(null))
                        {
                            return;
                        }
                    }
                    else if (Control.GetPressed() == Control.ACTION_KEY && dashboard.IsItemAvailable())
                    {
                        foreach (Entity enemy in enemyList)
                        {
                            if (farmer.CheckActivate(enemy))
                            {
                                return;
                            }
                        }

                        if (farmer.CheckActivate(null))
                        {
                            return;
                        }

                        // Every dig attempt costs the shovel cooldown whether Map.Dig succeeds or
                        // not; a successful dig also throws three Clod particles at the action
                        // point.
                        if (dashboard.GetActiveItem() == Dashboard.SHOVEL_TOOL)
                        {
                            if (map[currentMap].Dig(GetFarmerX(), GetFarmerY()))
                            {
                                Sound.PlaySound(Sound.PLANT_SOUND);
                                dashboard.DelayItem(SHOVEL_DELAY);
                                dashboard.BumpItem();
                                particleList.Add(new Clod(GetFarmerX(), GetFarmerY()));
                                particleList.Add(new Clod(GetFarmerX(), GetFarmerY()));
                                particleList.Add(new Clod(GetFarmerX(), GetFarmerY()));
                            }
                            else
                            {
                                dashboard.DelayItem(SHOVEL_DELAY);
                                dashboard.BumpItem();
                            }
                        }
                        else if (dashboard.GetActiveItem() == Dashboard.REVOLVER_TOOL)
                        {
                            // Guns never fire on map 1: they only click and bump the slot, with no
                            // cooldown.
                            if (currentMap == 1)
                            {
                                Sound.PlaySound(Sound.CLICK_SOUND);
                                dashboard.BumpItem();
                            }
                            else if (dashboard.HasAmmo())
                            {
                                Sound.PlaySound(Sound.PISTOL_SOUND);
                                friendlyBulletList.Add(new Bullet(farmer.GetMuzzleX(), farmer.GetMuzzleY(), farmer.GetOrientation(), false));
                                dashboard.DelayItem(REVOLVER_DELAY);
                                dashboard.ConsumeItem();
                            }
                            else
                            {
                                Sound.PlaySound(Sound.ERROR_SOUND);
                                dashboard.DelayItem(REVOLVER_DELAY);
                                dashboard.BumpItem();
                            }
                        }
                        else if (dashboard.GetActiveItem() == Dashboard.SHOTGUN_TOOL)
                        {
                            if (currentMap == 1)
                            {
                                Sound.PlaySound(Sound.CLICK_SOUND);
                                dashboard.BumpItem();
                            }
                            else if (dashboard.HasAmmo())
                            {
                                // Three bullets share the muzzle point and orientation: the first
                                // is built with false as the last Bullet argument, the other two
                                // with true.
                                Sound.PlaySound(Sound.SHOTGUN_SOUND);
                                friendlyBulletList.Add(new Bullet(farmer.GetMuzzleX(), farmer.GetMuzzleY(), farmer.GetOrientation(), false));
                                friendlyBulletList.Add(new Bullet(farmer.GetMuzzleX(), farmer.GetMuzzleY(), farmer.GetOrientation(), true));
                                friendlyBulletList.Add(new Bullet(farmer.GetMuzzleX(), farmer.GetMuzzleY(), farmer.GetOrientation(), true));
                                dashboard.DelayItem(SHOTGUN_DELAY);
                                dashboard.ConsumeItem();
                            }
                            else
                            {
                                Sound.PlaySound(Sound.ERROR_SOUND);
                                dashboard.DelayItem(SHOTGUN_DELAY);
                                dashboard.BumpItem();
                            }
                        }
                    }
                    else if (Control.IsHeld(Control.ACTION_KEY) && dashboard.IsItemAvailable())
                    {
                        foreach (Entity enemy in enemyList)
                        {
                            if (farmer.CheckActivate(enemy))
                            {
                                return;
                            }
                        }

                        if (farmer.CheckActivate(null))
                        {
                            return;
                        }

                        if (dashboard.GetActiveItem() == Dashboard.HOE_TOOL)
                        {
                            if (map[currentMap].Plow(GetFarmerX(), GetFarmerY()))
                            {
                                Sound.PlaySound(Sound.PLOW_SOUND);
                            }
                            dashboard.BumpItem();
                        }
                        else if (dashboard.GetActiveItem() >= Dashboard.COTTON_SEED_TOOL && dashboard.GetActiveItem() <= Dashboard.WEED_SEED_TOOL)
                        {
                            if (dashboard.HasAmmo() && map[currentMap].Plant(GetFarmerX(), GetFarmerY(), dashboard.GetActiveItem() - Dashboard.COTTON_SEED_TOOL))
                            {
                                Sound.PlaySound(Sound.SOW_SOUND);
                                dashboard.ConsumeItem();
                            }
                            else
                            {
                                dashboard.BumpItem();
                            }
                        }
                        else if (dashboard.GetActiveItem() == Dashboard.SICKLE_TOOL)
                        {
                            if (map[currentMap].Harvest(GetFarmerX(), GetFarmerY()))
                            {
                                Sound.PlaySound(Sound.HARVEST_SOUND);
                            }
                            dashboard.BumpItem();
                        }
                        else if (dashboard.GetActiveItem() == Dashboard.WATER_CAN_TOOL)
                        {
                            // Water is spent only when Sprinkle reports success; otherwise the
                            // slot is just bumped.
                            if (dashboard.HasAmmo() && map[currentMap].Sprinkle(GetFarmerX(), GetFarmerY()))
                            {
                                Sound.PlaySound(Sound.WATER_SOUND);
                                dashboard.ConsumeItem();
                            }
                            else
                            {
                                dashboard.BumpItem();
                            }
                        }
                    }
                    else if (Control.GetPressed() == Control.SWITCH_DOWN_KEY)
                    {
                        Sound.PlaySound(Sound.CURSOR_SOUND);
                        dashboard.SwitchDown();
                    }
                    else if (Control.GetPressed() == Control.SWITCH_UP_KEY)
                    {
                        Sound.PlaySound(Sound.CURSOR_SOUND);
                        dashboard.SwitchUp();
                    }
                }

                // A true result ends the year; EndYear creates the summary that the overlay check
                // runs from the next frame on.
                if (dashboard.Update(gameTime, timeMultiplier))
                {
                    EndYear();
                }

                // Every map advances, not only the visible one, with the same time multiplier.
                for (int i = 0; i < MAP_COUNT; i++)
                {
                    map[i].Update(gameTime, timeMultiplier);
                }

                farmer.Update(gameTime);
                farmer.CenterCamera();
            }

            // Remove-in-place loop: i advances only when nothing was removed, so the element
            // shifted into slot i is not skipped.
            for (int i = 0; i < friendlyBulletList.Count; )
            {
                friendlyBulletList[i].Update(gameTime);

                if (friendlyBulletList[i].Dead() || friendlyBulletList[i].OffScreen())
                {
                    friendlyBulletList.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
            
            for (int i = 0; i < hostileBulletList.Count; )
            {
                hostileBulletList[i].Update(gameTime);

                if (hostileBulletList[i].Dead() || hostileBulletList[i].OffScreen())
                {
                    hostileBulletList.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }

            foreach (Entity enemy in enemyList)
            {
                enemy.Update(gameTime);
            }

            // Each friendly bullet can hit at most one enemy. It is removed on the first enemy
            // whose Hurt accepts the hit; an enemy whose Hurt returns false lets it carry on to
            // the next enemy.
            for (int i = 0; i < friendlyBulletList.Count; )
            {
                bool removed = false;
                foreach (Entity enemy in enemyList)
                {
                    if (friendlyBulletList[i].Collides(enemy) && enemy.Hurt(friendlyBulletList[i].GetOrientation(), 1))
                    {
                        Sound.PlaySound(Sound.HIT_SOUND);
                        friendlyBulletList.RemoveAt(i);
                        removed = true;
                        break;
                    }
                }

                if (!removed)
                {
                    i++;
                }
            }

            // Hostile bullets with damage below 3 are removed on hit; those with damage 3 or more
            // stay in the list and can hit again on later frames. A fatal hit starts the death
            // delay and calls ChillOut on every enemy.
            for (int i = 0; i < hostileBulletList.Count; )
            {
                bool removed = false;
                if (hostileBulletList[i].Collides(farmer) && farmer.Hurt(hostileBulletList[i].GetOrientation(), hostileBulletList[i].GetDamage()))
                {
                    if (hostileBulletList[i].GetDamage() < 3)
                    {
                        hostileBulletList.RemoveAt(i);
                        removed = true;
                    }

                    if (dashboard.YouAreDead() == Death.LIFE_DEATH)
                    {
                        deathTimer = DEATH_DELAY;
                        foreach (Entity enemy in enemyList)
                        {
                            enemy.ChillOut();
                        }
                        break;
                    }
                }

                if (!removed)
                {
                    i++;
                }
            }

            // Contact hurts the farmer with the enemy's orientation and damage and calms that
            // enemy; on death every enemy is made peaceful and the loop stops.
            foreach (Entity enemy in enemyList)
            {
                if (farmer.Collides(enemy))
                {
                    farmer.Hurt(enemy.GetOrientation(), enemy.GetDamage());
                    enemy.ChillOut();

                    if (dashboard.YouAreDead() == Death.LIFE_DEATH)
                    {
                        deathTimer = DEATH_DELAY;
                        foreach (Entity e in enemyList)
                        {
                            e.BePeaceful();
                        }
                        break;
                    }
                }
            }

            // The scorch countdown uses unscaled milliseconds; with 16 ms frames a burn lands on
            // about every 94th frame (1500 / 16 = 93.75).
            if (currentMap == 2)
            {
                scorch -= gameTime.ElapsedGameTime.Milliseconds;
                if (scorch <= 0)
                {
                    scorch = SCORCH_TIME;
                    farmer.Hurt(Entity.NO_DIRECTION, 1);

                    if (dashboard.YouAreDead() == Death.LIFE_DEATH)
                    {
                        deathTimer = DEATH_DELAY;
                        foreach (Entity enemy in enemyList)
                        {
                            enemy.BePeaceful();
                        }
                    }
                }
            }
            else
            {
                if (trainTime > 0)
                {
                    trainTime -= gameTime.ElapsedGameTime.Milliseconds;
                }

                if (whistleTime > 0)
                {
                    whistleTime -= gameTime.ElapsedGameTime.Milliseconds;
                }

                // At farmer x 2030 or more, a Train is added at x 2048 and the camera's y each
                // time trainTime runs out, so every 960 ms while the farmer stays there; the
                // whistle plays on the first spawn and then at most once per 2500 ms.
                if (GetFarmerX() >= 2030 && trainTime <= 0)
                {
                    trainTime = TRAIN_TIME;
                    hostileBulletList.Add(new Train(2048, (int)Camera.GetPosition().Y));
                    if (whistleTime <= 0)
                    {
                        Sound.PlaySound(Sound.TRAIN_SOUND);
                        whistleTime = WHISTLE_TIME;
                    }
                }
            }

            // Runs every frame after death. With 16 ms frames the 900 ms delay lasts about 57
            // frames; then money is finalised and the death screen created, and from the next
            // frame Update returns early at the death branch, so this fires once.
            if (dashboard.YouAreDead() == Death.LIFE_DEATH)
            {
                deathTimer -= gameTime.ElapsedGameTime.Milliseconds;
                if (deathTimer <= 0)
                {
                    dashboard.FinishMoney();
                    death = new Death(Death.LIFE_DEATH);
                }
            }

            // Dead entities are pruned here, after the foreach loops above, because a List cannot
            // be changed while foreach is walking it.
            for (int i = 0; i < enemyList.Count; )
            {
                if (enemyList[i].Dead())
                {
                    enemyList.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }

            for (int i = 0; i < particleList.Count; )
            {
                // Particle.Update returns true once the particle is finished.
                if (particleList[i].Update(gameTime))
                {
                    particleList.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }

            // The bear timer runs at timeMultiplier speed, e.g. 8x with 16 ms frames takes 128 per
            // frame. On expiry one bear is due, plus a second when Dice.GetInt(0, 1) gives 1 and
            // room remains. Bears are created only on map 0; elsewhere SwitchMap creates them
            // later from bearCount.
            if (bearCount < BEAR_MAX)
            {
                bearTime -= gameTime.ElapsedGameTime.Milliseconds * timeMultiplier;

                if (bearTime < 0)
                {
                    bearTime = Dice.GetInt(MIN_BEAR_TIME, MAX_BEAR_TIME);
                    bearCount++;

                    if (currentMap == 0)
                    {
                        Bear bear = new Bear(0, 0, Dice.GetInt(0, 3));
                        bear.RandomLocation();
                        enemyList.Add(bear);
                    }

                    if (bearCount < BEAR_MAX && Dice.GetInt(0, 1) == 1)
                    {
                        bearCount++;

                        if (currentMap == 0)
                        {
                            Bear bear = new Bear(0, 0, Dice.GetInt(0, 3));
                            bear.RandomLocation();
                            enemyList.Add(bear);
                        }
                    }
                }
            }

            // The ranger limit grows with infamy under integer division, e.g. infamy 250 gives 250
            // / 100 + 1 = 3; maps 1 and 2 get no timed rangers.
            int rangerMax = (dashboard.GetInfamy() / MARRIED_AFFECTION) + 1;
            if (currentMap == 1 || currentMap == 2)
            {
                rangerMax = 0;
            }
            if (rangerCount < rangerMax)
            {
                rangerTime -= gameTime.ElapsedGameTime.Milliseconds * timeMultiplier;

                if (rangerTime < 0)
                {
                    rangerTime = Dice.GetInt(MIN_RANGER_TIME, MAX_RANGER_TIME);
                    Ranger ranger = new Ranger(0, 0, Dice.GetInt(0, 3));
                    ranger.RandomLocation();
                    enemyList.Add(ranger);
                    rangerCount++;
                }
            }

            // The merchant appears on map 0 once dashboard time enters its window, and is removed
            // only after the window has closed and the merchant is off screen.
            if (dashboard.GetTime() >= merchantStart && dashboard.GetTime() < merchantEnd && merchant == null && currentMap == 0)
            {
                merchant = new Merchant(0, 0, 2);
                merchant.RandomLocation();
                enemyList.Add(merchant);
            }
            else if (merchant != null && dashboard.GetTime() > merchantEnd && merchant.OffScreen())
            {
                merchant.UnblockTile();
                enemyList.Remove(merchant);
                merchant = null;
            }

            switch (droughtStatus)
            {
                case NO_DROUGHT:
                    // Entering the window parches and dries every map at once and refreshes
                    // borders, then droughtTime ramps up from 0.
                    if (dashboard.GetTime() >= droughtStart && dashboard.GetTime() < droughtEnd)
                    {
                        droughtStatus = DROUGHT_STARTING;
                        droughtTime = 0;

                        for (int i = 0; i < MAP_COUNT; i++)
                        {
                            map[i].Parch();
                            map[i].DryRiver();
                            map[i].UpdateBorders();
                        }
                    }
                    break;
                case DROUGHT_ACTIVE:
                    if (dashboard.GetTime() >= droughtEnd)
                    {
                        droughtStatus = DROUGHT_ENDING;

                        for (int i = 0; i < MAP_COUNT; i++)
                        {
                            map[i].UnParch();
                            map[i].WetRiver();
                            map[i].UpdateBorders();
                        }
                    }
                    break;
                case DROUGHT_STARTING:
                    // STARTING and ENDING ramp droughtTime between 0 and DROUGHT_TIME at scaled
                    // speed; it is clamped to the end value when the phase changes.
                    droughtTime += gameTime.ElapsedGameTime.Milliseconds * timeMultiplier;
                    if (droughtTime >= DROUGHT_TIME)
                    {
                        droughtStatus = DROUGHT_ACTIVE;
                        droughtTime = DROUGHT_TIME;
                    }
                    break;
                case DROUGHT_ENDING:
                    droughtTime -= gameTime.ElapsedGameTime.Milliseconds * timeMultiplier;
                    if (droughtTime <= 0)
                    {
                        droughtStatus = NO_DROUGHT;
                        droughtTime = 0;

                        // Borders are refreshed only once the ramp back to 0 is complete.
                        for (int i = 0; i < MAP_COUNT; i++)
                        {
                            map[i].UpdateBorders();
                        }
                    }
                    break;
            }

            // The waterfall animates only while map 1 is shown.
            if (currentMap == 1)
            {
                waterfall.Update(gameTime);
            }
        }

        /// <summary>
        /// Expects spriteBatch already begun by the caller and leaves it begun for the caller to
        /// end. The map and bridge backgrounds go into the caller's batch. An Additive FrontToBack
        /// batch follows, then an AlphaBlend FrontToBack batch for entities and buildings, then a
        /// Deferred batch for the overlay and smoke.
        /// </summary>
        public static void Draw(SpriteBatch spriteBatch, GraphicsDeviceManager graphics, bool menuMode)
        {
            map[currentMap].Draw(spriteBatch);

            if (currentMap == 1)
            {
                bridge[0].DrawBackground(spriteBatch);
            }
            else if (currentMap == 0)
            {
                bridge[1].DrawBackground(spriteBatch);
                bridge[2].DrawBackground(spriteBatch);
            }

            spriteBatch.End();

            graphics.GraphicsDevice.SamplerStates[0].MagFilter = TextureFilter.None;
            spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.FrontToBack, SaveStateMode.None);

            map[currentMap].DrawAdditive(spriteBatch);

            if (currentMap == 1)
            {
                waterfall.Draw(spriteBatch);
                bridge[0].DrawAdditive(spriteBatch);
            }
            else if (currentMap == 0)
            {
                bridge[1].DrawAdditive(spriteBatch);
                bridge[2].DrawAdditive(spriteBatch);
            }

            spriteBatch.End();

            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.FrontToBack, SaveStateMode.None);
            graphics.GraphicsDevice.SamplerStates[0].MagFilter = TextureFilter.None;

            farmer.Draw(spriteBatch);

            foreach (Entity bullet in friendlyBulletList)
            {
                bullet.Draw(spriteBatch);
            }

            foreach (Entity bullet in hostileBulletList)
            {
                bullet.Draw(spriteBatch);
            }

            foreach (Entity enemy in enemyList)
            {
                enemy.Draw(spriteBatch);
            }

            // Smoke is held back for the final Deferred batch, which draws after the sorted one;
            // other particles are sorted with the entities.
            foreach (Particle particle in particleList)
            {
                if (!particle.IsSmoke())
                {
                    particle.Draw(spriteBatch);
                }
            }

            if (currentMap == 1)
            {
                // Layer depth follows the building's screen y plus an offset, over a divisor
                // chosen per building; e.g. the store at y 32 with the camera at y 0 gets (32 +
                // 352) / 800 = 0.48.
                spriteBatch.Draw(storeSprite, storePosition - Camera.GetPosition(),
                        storeSource, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None,
                        (storePosition.Y - Camera.GetPosition().Y + 352) / 800);
                spriteBatch.Draw(bankSprite, bankPosition - Camera.GetPosition(),
                        bankSource, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None,
                        (bankPosition.Y - Camera.GetPosition().Y + 368) / 848);
                spriteBatch.Draw(clinicSprite, clinicPosition - Camera.GetPosition(),
                        clinicSource, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None,
                        (clinicPosition.Y - Camera.GetPosition().Y + 240) / 800);
                spriteBatch.Draw(bensSprite, bensPosition - Camera.GetPosition(),
                        bensSource, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None,
                        (bensPosition.Y - Camera.GetPosition().Y + 244) / 736);
                spriteBatch.Draw(houseSprite, housePosition - Camera.GetPosition(),
                        houseSource, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None,
                        (housePosition.Y - Camera.GetPosition().Y + 400) / 864);
                spriteBatch.Draw(jailSprite, jailPosition - Camera.GetPosition(),
                        jailSource, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None,
                        (jailPosition.Y - Camera.GetPosition().Y + 206) / 686);
                spriteBatch.Draw(hutSprite, hutPosition - Camera.GetPosition(),
                        hutSource, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None,
                        (hutPosition.Y - Camera.GetPosition().Y + 156) / 640);

                bridge[0].Draw(spriteBatch);
            }
            else if (currentMap == 0)
            {
                bridge[1].Draw(spriteBatch);
                bridge[2].Draw(spriteBatch);

                // The tunnel top uses a fixed depth of 0.98 rather than one computed from its y.
                spriteBatch.Draw(tunnelTopSprite, tunnelTopPosition - Camera.GetPosition(),
                    tunnelTopSource, Color.White, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None,
                    0.98f);
            }

            spriteBatch.End();

            // Deferred draws in call order: the map overlay first, then smoke on top. The batch is
            // left open for the caller.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None);
            graphics.GraphicsDevice.SamplerStates[0].MagFilter = TextureFilter.None;

            map[currentMap].DrawOverlay(spriteBatch);

            foreach (Particle particle in particleList)
            {
                if (particle.IsSmoke())
                {
                    particle.Draw(spriteBatch);
                }
            }
        }

        /// <summary>
        /// At most one overlay is drawn, in the same priority Update uses, and the dashboard is
        /// drawn after it.
        /// </summary>
        public static void DrawUI(SpriteBatch spriteBatch, bool menuMode)
        {
            if (intro != null)
            {
                intro.Draw(spriteBatch);
            }
            else if (summary != null)
            {
                summary.Draw(spriteBatch);
            }
            else if (death != null)
            {
                death.Draw(spriteBatch);
            }
            else if (shopWindow != null)
            {
                shopWindow.Draw(spriteBatch);
            }

            dashboard.Draw(spriteBatch, menuMode);
        }

        /// <summary>
        /// Starts a fresh game. The first year has no drought window, since CalculateDrought is not
        /// called and both bounds are -1, while the merchant window is rolled. The maps are built
        /// by index before SwitchMap runs, because SwitchMap reads map sizes and dashboard infamy,
        /// and SwitchMap(0, ...) puts the farmer on map 1.
        /// </summary>
        public static void NewGame()
        {
            dashboard = new Dashboard();
            intro = new Intro();
            summary = null;
            death = null;
            deathTimer = 0;
            bearCount = Dice.GetInt(0, 2);
            bearTime = Dice.GetInt(MIN_BEAR_TIME, MAX_BEAR_TIME);
            hasBounty = false;
            bountyType = Dice.GetInt(0, 5);
            bountyPrice = Dice.GetInt(MIN_BOUNTY, MAX_BOUNTY) * MARRIED_AFFECTION;
            droughtTime = 0;
            droughtStatus = NO_DROUGHT;
            droughtStart = droughtEnd = -1;
            CalculateMerchant();
            plowGear = NO_PLOW_GEAR;
            waterGear = NO_WATER_GEAR;
            vehicle = NO_VEHICLE;
            wifeAffection = 0;

            for (int i = 0; i < MAP_COUNT; i++)
            {
                map[i] = new Map();
                map[i].CreateMap(i);
            }

            map[0].AddFlowers();
            // Continue builds the waterfall and bridges with these same arguments.
            waterfall = new Waterfall(47, 49);
            bridge = new Bridge[3];
            bridge[0] = new Bridge(44, 43);
            bridge[1] = new Bridge(31, 67);
            bridge[2] = new Bridge(40, 19);

            SwitchMap(0, DEFAULT_FARMER_X);
            timeMultiplier = 1;
            trainTime = 0;
            whistleTime = 0;
        }

        /// <summary>
        /// Restores a game from Save.dat in the working directory. Fields are read in exactly
        /// SaveGame's order, then the dashboard, then each map in index order; changing one side
        /// without the other misaligns every later read. Overlays, lastMap and lastY are not
        /// stored, and play resumes on map 1 at 1x time.
        /// </summary>
        public static void Continue()
        {
            FileStream file = File.Open("Save.dat", FileMode.OpenOrCreate);
            BinaryReader reader = new BinaryReader(file);

            intro = null;
            summary = null;
            death = null;
            deathTimer = 0;

            bearCount = reader.ReadInt32();
            bearTime = reader.ReadSingle();
            rangerCount = reader.ReadInt32();
            rangerTime = reader.ReadSingle();
            hasBounty = reader.ReadBoolean();
            bountyType = reader.ReadInt32();
            bountyPrice = reader.ReadInt32();
            // droughtTime is stored as a double, so it is read as one and narrowed back to float.
            droughtTime = (float) reader.ReadDouble();
            droughtStart = reader.ReadInt32();
            droughtEnd = reader.ReadInt32();
            droughtStatus = reader.ReadInt32();
            merchantStart = reader.ReadInt32();
            merchantEnd = reader.ReadInt32();
            plowGear = reader.ReadInt32();
            waterGear = reader.ReadInt32();
            vehicle = reader.ReadInt32();
            wifeAffection = reader.ReadInt32();

            dashboard = new Dashboard();
            dashboard.LoadGame(reader);
            for (int i = 0; i < MAP_COUNT; i++)
            {
                map[i] = new Map();
                map[i].LoadMap(reader);
            }

            reader.Close();
            waterfall = new Waterfall(47, 49);
            bridge = new Bridge[3];
            bridge[0] = new Bridge(44, 43);
            bridge[1] = new Bridge(31, 67);
            bridge[2] = new Bridge(40, 19);

            SwitchMap(0, DEFAULT_FARMER_X);
            timeMultiplier = 1;
            trainTime = 0;
            whistleTime = 0;
        }

        /// <summary>
        /// Writes the world fields, then the dashboard, then MAP_COUNT maps in index order; closing
        /// the BinaryWriter also closes the file stream.
        /// </summary>
        public static void SaveGame()
        {
            FileStream file = File.Open("Save.dat", FileMode.OpenOrCreate);
            BinaryWriter writer = new BinaryWriter(file);

            writer.Write(bearCount);
            writer.Write(bearTime);
            writer.Write(rangerCount);
            writer.Write(rangerTime);
            writer.Write(hasBounty);
            writer.Write(bountyType);
            writer.Write(bountyPrice);
            writer.Write((double) droughtTime);
            writer.Write(droughtStart);
            writer.Write(droughtEnd);
            writer.Write(droughtStatus);
            writer.Write(merchantStart);
            writer.Write(merchantEnd);
            writer.Write(plowGear);
            writer.Write(waterGear);
            writer.Write(vehicle);
            writer.Write(wifeAffection);

            dashboard.SaveGame(writer);
            for (int i = 0; i < MAP_COUNT; i++)
            {
                map[i].SaveMap(writer);
            }

            writer.Close();
        }

        /// <summary>
        /// direction selects the target: 0 goes to map 1, 666 to map 2, 69 back to lastMap, and any
        /// other value is added to currentMap, so 1 and -1 step between neighbouring indexes. The
        /// farmer is recreated at an entry point chosen by the same value, every entity list is
        /// replaced, and the new map is populated. tileX is passed straight on as the farmer's x.
        /// </summary>
        public static void SwitchMap(int direction, int tileX)
        {
            if (direction == 0)
            {
                currentMap = 1;
            }
            else if (direction == 666)
            {
                currentMap = 2;
            }
            else if (direction == 69)
            {
                currentMap = lastMap;
            }
            else
            {
                currentMap += direction;
            }

            // Camera bounds in pixels at 32 per tile, e.g. a 64 by 40 map gives 2048 by 1280.
            Camera.SetBounds(32 * map[currentMap].GetWidth(), 32 * map[currentMap].GetHeight());
            if (direction == 1)
            {
                farmer = new Farmer(tileX, 0, Entity.DIRECTION_DOWN);
            }
            else if (direction == -1)
            {
                // Arriving from below places the farmer two tiles above the bottom edge, facing
                // up; a height of 40 gives y = (40 - 2) * 32 = 1216.
                farmer = new Farmer(tileX, (map[currentMap].GetHeight() - 2) * 32, Entity.DIRECTION_UP);
            }
            else if (direction == 666)
            {
                // Direction 666 places the farmer two tiles in from the right edge and halfway
                // down, facing left.
                farmer = new Farmer((map[currentMap].GetWidth() - 2) * 32, (map[currentMap].GetHeight() / 2) * 32, Entity.DIRECTION_LEFT);
            }
            else if (direction == 69)
            {
                // Direction 69 places the farmer at x 32 and the recorded lastY, facing right.
                farmer = new Farmer(32, lastY, Entity.DIRECTION_RIGHT);
            }
            else
            {
                farmer = new Farmer(tileX, DEFAULT_FARMER_Y, Entity.DIRECTION_DOWN);
            }
            farmer.CenterCamera();

            friendlyBulletList = new List<Entity>();
            hostileBulletList = new List<Entity>();
            // The merchant entity goes away with the old enemyList, so UnblockTile is called and
            // the reference cleared first; it is recreated below if its window is open on map 0.
            if (merchant != null)
            {
                merchant.UnblockTile();
                merchant = null;
            }
            enemyList = new List<Entity>();
            particleList = new List<Particle>();

            rangerCount = 0;
            if (currentMap == 0)
            {
                for (int i = 0; i < bearCount; i++)
                {
                    Bear bear = new Bear(0, 0, Dice.GetInt(0, 3));
                    bear.RandomLocation();
                    enemyList.Add(bear);
                }

                // Initial rangers on map 0: a roll from 0 to infamy / 100 + 1, each counted in
                // rangerCount.
                int count = Dice.GetInt(0, (dashboard.GetInfamy() / MARRIED_AFFECTION) + 1);
                for (int i = 0; i < count; i++)
                {
                    Ranger ranger = new Ranger(0, 0, Dice.GetInt(0, 3));
                    ranger.RandomLocation();
                    enemyList.Add(ranger);
                    rangerCount++;
                }                

                if (hasBounty)
                {
                    Bandit bandit = new Bandit(0, 0, Dice.GetInt(0, 3), bountyType);
                    bandit.RandomLocation();
                    enemyList.Add(bandit);
                }

                // Up to two extra bandits of random type. While a bounty is held, the type is
                // rerolled until it differs from bountyType, so only the bounty bandit carries
                // that type; e.g. bountyType 2 and a roll of 2 roll again.
                int marshallCount = Dice.GetInt(0, 2);
                int marshallType;
                for (int i = 0; i < marshallCount; i++)
                {
                    if (hasBounty)
                    {
                        do
                        {
                            marshallType = Dice.GetInt(0, 5);
                        } while (marshallType == bountyType);
                    }
                    else
                    {
                        marshallType = Dice.GetInt(0, 5);
                    }
                    Bandit bandit = new Bandit(0, 0, Dice.GetInt(0, 3), marshallType);
                    bandit.RandomLocation();
                    enemyList.Add(bandit);
                }

                if (dashboard.GetTime() >= merchantStart && dashboard.GetTime() < merchantEnd)
                {
                    merchant = new Merchant(0, 0, 2);
                    merchant.RandomLocation();
                    enemyList.Add(merchant);
                }
            }
            else if (currentMap == 1)
            {
                enemyList.Add(new Activator(45, 8, Activator.STORE_ACTIVATOR));
                enemyList.Add(new Activator(56, 8, Activator.DOCTOR_ACTIVATOR));
                enemyList.Add(new Activator(44, 25, Activator.BANK_ACTIVATOR));
                enemyList.Add(new Activator(58, 34, Activator.STAN_ACTIVATOR));
                enemyList.Add(new Activator(54, 22, Activator.JAIL_ACTIVATOR));
                enemyList.Add(new Activator(7, 9, Activator.SAVE_ACTIVATOR));

                // The wife's spot depends on affection equalling MARRIED_AFFECTION exactly.
                if (wifeAffection == MARRIED_AFFECTION)
                {
                    enemyList.Add(new Wife(9, 10));
                }
                else
                {
                    enemyList.Add(new Wife(54, 9));
                }

                enemyList.Add(new Truck(12, 14));
                // Plow and Well appear only when that gear is owned; SetPlowGear and SetWaterGear
                // add them directly when bought while on map 1.
                if (plowGear > NO_PLOW_GEAR)
                {
                    enemyList.Add(new Plow(16, 6));
                }
                if (waterGear > NO_WATER_GEAR)
                {
                    enemyList.Add(new Well(12, 23));
                }
                enemyList.Add(new Tower(69, 15));
            }
            else
            {
                // Map 2 rolls at most half the map 0 ceiling, e.g. infamy 300 gives (3 + 1) / 2 =
                // 2.
                int count = Dice.GetInt(0, ((dashboard.GetInfamy() / MARRIED_AFFECTION) + 1) / 2);
                for (int i = 0; i < count; i++)
                {
                    Ranger ranger = new Ranger(0, 0, Dice.GetInt(0, 3));
                    ranger.RandomLocation();
                    enemyList.Add(ranger);
                    rangerCount++;
                }
            }

            // The scorch countdown restarts on every map change, so entering map 2 always gives
            // the full 1500 ms before the first burn.
            scorch = SCORCH_TIME;
            Transition.FadeIn(REVOLVER_DELAY);
        }

        /// <summary>
        /// Finalises money before the summary is created; Update runs the summary and starts the
        /// next year when it closes.
        /// </summary>
        public static void EndYear()
        {
            dashboard.FinishMoney();
            summary = new Summary();
        }

        public static Map GetCurrentMap()
        {
            return map[currentMap];
        }

        public static int GetCurrentMapType()
        {
            return currentMap;
        }

        public static Dashboard GetDashboard()
        {
            return dashboard;
        }

        /// <summary>
        /// Finalises money and opens the death screen with the tax cause; Update runs it from then
        /// on and never clears it.
        /// </summary>
        public static void TaxDeath()
        {
            dashboard.FinishMoney();
            death = new Death(Death.TAX_DEATH);
        }

        /// <summary>
        /// Same as TaxDeath but with the age cause.
        /// </summary>
        public static void AgeDeath()
        {
            dashboard.FinishMoney();
            death = new Death(Death.AGE_DEATH);
        }

        /// <summary>
        /// Unless the 0–9 roll exceeds 6, a drought window is set in 45000-unit steps of dashboard
        /// time, with end rolled from start + 1 upward; e.g. start 3 and end 5 give 135000 to
        /// 225000.
        /// </summary>
        static void CalculateDrought()
        {
            if (Dice.GetInt(0, 9) > 6)
            {
                droughtStart = droughtEnd = -1;
                return;
            }

            int start = Dice.GetInt(2, 5);
            int end = Dice.GetInt(start + 1, 7);
            droughtStart = 45000 * start;
            droughtEnd = 45000 * end;
        }

        /// <summary>
        /// Clears the merchant reference, then, unless the 0–9 roll exceeds 8, sets a window in
        /// 45000-unit steps with end rolled from start + 2 and capped 4 steps past start. E.g.
        /// start 1 and end 8 is cut to 5, giving 45000 to 225000.
        /// </summary>
        static void CalculateMerchant()
        {
            merchant = null;

            if (Dice.GetInt(0, 9) > 8)
            {
                merchantStart = merchantEnd = -1;
                return;
            }

            int start = Dice.GetInt(1, 5);
            int end = Dice.GetInt(start + 2, 8);

            if (end - start > 4)
            {
                end = start + 4;
            }

            merchantStart = 45000 * start;
            merchantEnd = 45000 * end;
        }

        /// <summary>
        /// True during the ramps as well as at full strength; IsDroughtRaging is true only in
        /// DROUGHT_ACTIVE.
        /// </summary>
        public static bool IsDrought()
        {
            return (droughtStatus == DROUGHT_ACTIVE || droughtStatus == DROUGHT_STARTING || droughtStatus == DROUGHT_ENDING);
        }

        public static bool IsDroughtRaging()
        {
            return (droughtStatus == DROUGHT_ACTIVE);
        }

        public static int GetDrought()
        {
            return droughtStatus;
        }

        /// <summary>
        /// Ramp progress as a fraction: droughtTime 500 gives 0.25, full strength gives 1, and no
        /// drought gives 0.
        /// </summary>
        public static float GetDroughtTime()
        {
            return droughtTime / DROUGHT_TIME;
        }

        public static int GetPlowGear()
        {
            return plowGear;
        }

        public static int GetWaterGear()
        {
            return waterGear;
        }

        public static int GetVehicle()
        {
            return vehicle;
        }

        public static int GetAffection()
        {
            return wifeAffection;
        }

        /// <summary>
        /// Action point for the tile tools and the train trigger: the farmer's position offset by
        /// 16 in x and 48 in y, so (224, 384) gives (240, 432).
        /// </summary>
        public static int GetFarmerX()
        {
            return (int) farmer.GetPosition().X + 16;
        }

        public static int GetFarmerY()
        {
            return (int) farmer.GetPosition().Y + 48;
        }

        /// <summary>
        /// Lowering the count lets the bear timer resume below BEAR_MAX and reduces the bears
        /// created on the next arrival at map 0.
        /// </summary>
        public static void DecrementBear()
        {
            bearCount--;
        }

        /// <summary>
        /// Lowers the ranger count so timed spawns can resume below the infamy-based limit; it is
        /// reset on every map change.
        /// </summary>
        public static void DecrementRanger()
        {
            rangerCount--;
        }

        public static void AddParticle(Particle particle)
        {
            particleList.Add(particle);
        }

        /// <summary>
        /// Forwards to the map given by mapType, which need not be the current map.
        /// </summary>
        public static void BlockTile(int x, int y, int mapType, bool blocked)
        {
            map[mapType].BlockTile(x, y, blocked);
        }

        /// <summary>
        /// A set widget makes Update run it in place of play until it reports inactive.
        /// </summary>
        public static void AddShopWindow(Widget widget)
        {
            shopWindow = widget;
        }

        /// <summary>
        /// Needs a live merchant. Setting its window to -1 keeps both Update and SwitchMap from
        /// spawning it again until the next year's roll.
        /// </summary>
        public static void RemoveMerchant()
        {
            merchant.UnblockTile();
            merchant = null;
            merchantStart = merchantEnd = -1;
        }

        public static void AddHostileBullet(Entity bullet)
        {
            hostileBulletList.Add(bullet);
        }

        /// <summary>
        /// A horse plow bought on map 1 adds its entity at once, since SwitchMap adds it only on
        /// entry. A tractor plows all of map 1 and disables the hoe tool.
        /// </summary>
        public static void SetPlowGear(int gear)
        {
            plowGear = gear;

            if (plowGear == HORSE_PLOW_GEAR && currentMap == 1)
            {
                enemyList.Add(new Plow(16, 6));
            }
            else if (plowGear == TRACTOR_PLOW_GEAR)
            {
                map[1].PlowAll();
                dashboard.DisableTool(Dashboard.HOE_TOOL);
            }
        }

        /// <summary>
        /// A well bought on map 1 adds its entity at once; a tower waters all of map 1 and disables
        /// the water can.
        /// </summary>
        public static void SetWaterGear(int gear)
        {
            waterGear = gear;

            if (waterGear == WELL_WATER_GEAR && currentMap == 1)
            {
                enemyList.Add(new Well(12, 23));
            }
            else if (waterGear == TOWER_WATER_GEAR)
            {
                map[1].WaterAll();
                dashboard.DisableTool(Dashboard.WATER_CAN_TOOL);
            }
        }

        public static void SetVehicle(int gear)
        {
            vehicle = gear;
        }

        public static void AddEnemy(Entity enemy)
        {
            enemyList.Add(enemy);
        }

        /// <summary>
        /// Calls Aggravate on every entity in enemyList, whatever its type.
        /// </summary>
        public static void AggravateMarshalls()
        {
            foreach (Entity enemy in enemyList)
            {
                enemy.Aggravate();
            }
        }

        public static bool HasBounty()
        {
            return hasBounty;
        }

        public static int GetBountyType()
        {
            return bountyType;
        }

        public static int GetBountyPrice()
        {
            return bountyPrice;
        }

        public static void AcceptBounty()
        {
            hasBounty = true;
        }

        /// <summary>
        /// Pays the price, then clears the bounty to TYPE_EMPTY and a price of 0 until the next
        /// year's roll.
        /// </summary>
        public static void RedeemBounty()
        {
            Sound.PlaySound(Sound.CASH_SOUND);
            dashboard.AddMoney(bountyPrice);
            hasBounty = false;
            bountyType = -1;
            bountyPrice = 0;
        }

        /// <summary>
        /// Stores the current map with a y for SwitchMap's direction 69 to return to.
        /// </summary>
        public static void RecordLastY(int y)
        {
            lastMap = currentMap;
            lastY = y;
        }

        public static Farmer GetFarmer()
        {
            return farmer;
        }

        public static void SetMultiplier(int i)
        {
            timeMultiplier = i;
        }

        /// <summary>
        /// Caps at MARRIED_AFFECTION - 1, so 95 plus 10 becomes 99; only SetAffection can reach 100
        /// and move the wife home.
        /// </summary>
        public static void AddAffection(int affection)
        {
            wifeAffection += affection;

            if (wifeAffection >= MARRIED_AFFECTION - 1)
            {
                wifeAffection = MARRIED_AFFECTION - 1;
            }
        }

        public static void SetAffection(int affection)
        {
            wifeAffection = affection;
        }
    }
}
