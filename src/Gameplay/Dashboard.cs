/*
 * Keeps the player's farm-game status and draws it as an XNA heads-up display. The status covers
 * tool uses, inventory, money and debt, infamy, life and the in-game calendar. Static Initialize
 * builds the sprite source rectangles and reads the hide-HUD setting, and static LoadContent loads
 * the textures; both must run before any instance calls Draw. Each frame, Update counts down the
 * display timers, tool delays and infamy recovery, and advances the date. The Bump methods restart
 * those timers so that panels hidden by the setting fade in and out. SaveGame and LoadGame move
 * the persistent fields through a binary stream in one fixed order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.IO;

namespace Deadweed.Gameplay
{
    public class Dashboard
    {
		/// <summary>
		/// Each cell of the tool, item and clock strips is this many pixels square, and source
		/// rectangles sit at index * ICON_SIZE along the strip. Icons drawn in a row, such as stars
		/// and hearts, are also spaced by this value.
		/// </summary>
		const int ICON_SIZE = 24;
		/// <summary>
		/// Cell size of the 3x3 dashboard sheet used for the heart, star and money icons.
		/// </summary>
		const int HUD_SIZE = 20;

		/// <summary>
		/// Tool indices into toolCount, toolSources and TOOL_NAME_LIST. The order matters: tools 1
		/// to 4 are hidden from the tool list when their count is zero, and UpgradeGun relies on
		/// SHOTGUN_TOOL being REVOLVER_TOOL + 1.
		/// </summary>
		public const int TOOL_COUNT = 10;
		public const int HOE_TOOL = 0;
        public const int COTTON_SEED_TOOL = 1;
        public const int CORN_SEED_TOOL = 2;
        public const int ROSE_SEED_TOOL = 3;
		public const int WEED_SEED_TOOL = 4;
		public const int SICKLE_TOOL = 5;
        public const int WATER_CAN_TOOL = 6;
        public const int SHOVEL_TOOL = 7;
		public const int REVOLVER_TOOL = 8;
		public const int SHOTGUN_TOOL = 9;

		public static int[] TOOL_MAX = { 100, 150, 200 };

		/// <summary>
		/// Sentinel toolCount values. UNAVAILABLE_USES removes a tool from the list and from
		/// cycling; UNLIMITED_USES is never decremented and its count is not drawn. Both are
		/// negative, so HasAmmo's "&gt; 0" test fails for them, which is why UNLIMITED_USES is
		/// checked separately there.
		/// </summary>
		public const int UNAVAILABLE_USES = -1;
		const int UNLIMITED_USES = -2;
        const int MAXIMUM_USES = 99;
		/// <summary>
		/// Starting amount for the water can and the first two seed tools, and the cap AddTool
		/// applies to the water can.
		/// </summary>
		public const int MAXIMUM_WATER = 40;
		
		static string[] TOOL_NAME_LIST = {"Hoe",
										  "Cotton Seed",
										  "Corn Seed",
									      "Rose Seed",
										  "Reefer Seed",
								  		  "Sickle",
                        				  "Water Can",
                        				  "Shovel",
										  "Revolver",
                        				  "Shotgun"};

        const int INITIAL_MONEY = 500;
        const int INITIAL_DEBT = 15000;
        const int MAXIUMUM_MONEY = 999999;
		/// <summary>
		/// YouAreDead reports code 0 once debt goes strictly above this value.
		/// </summary>
		public const int MAXIMUM_DEBT = 16000;
		/// <summary>
		/// AddInfamy clamps infamy to 0..500, and Draw divides this range into five stars of 100
		/// each.
		/// </summary>
		const int MAXIMUM_INFAMY = 500;
		/// <summary>
		/// Milliseconds of time-multiplied game time between infamy recoveries; each expiry removes
		/// INFAMY_RECOVER points.
		/// </summary>
		const int INFAMY_COOLDOWN = 180000;
		public const int INFAMY_RECOVER = 25;
        public const int MAXIMUM_LIFE = 3;
        public const int INITIAL_YEAR = 1920;
        public const int MAXIMUM_YEAR = 1950;
        /// <summary>
        /// The calendar works in multiplied game milliseconds: 8 months of 45000 give 360000, and 8
        /// clock phases of 5625 give one month. For example, date 100000 is month 2 with 10000 ms
        /// into the month, which is clock phase 1.
        /// </summary>
        const int MAXIMUM_DATE = 360000;
		const int MONTH_COUNT = 8;
		public const int MONTH_LENGTH = 45000;
		const int CLOCK_PHASE_COUNT = 8;
		const int HOUR_LENGTH = 5625;
		/// <summary>
		/// Number of inventory slots. The item constants below index inventory, itemSources and
		/// ITEM_NAME_LIST.
		/// </summary>
		const int ITEM_COUNT = 7;
		
		public const int COTTON_ITEM = 0;
		public const int CORN_ITEM = 1;
		public const int ROSE_ITEM = 2;
		public const int WEED_ITEM = 3;
		public const int FLOWER_ITEM = 4;
		public const int RING_ITEM = 5;
        public const int ASS_ITEM = 6;
		
		public static int[] ITEM_MAX = { 100, 150, 200 };

		static string[] ITEM_NAME_LIST = {"Cotton",
										  "Corn",
										  "Rose",
										  "Reefer",
										  "Wildflower",
                        				  "Wedding Ring",
                        				  "Bear Fur"};

		/// <summary>
		/// Indexed by date / MONTH_LENGTH, so month 0 is March.
		/// </summary>
		static string[] MONTH_LIST = {"March",
									  "April",
									  "May",
									  "June",
									  "July",
									  "August",
									  "September",
									  "October",
									  "November"};
		
		/// <summary>
		/// Pixel positions of each HUD panel. frameSource is the 40x40 frame rectangle shared by
		/// the tool frame and the end frame.
		/// </summary>
		private static Rectangle frameSource = new Rectangle(0, 0, 40, 40);
		private static Vector2 framePosition = new Vector2(6, 8);
		private static Vector2 toolPosition = new Vector2(14, 16);
		private static Vector2 moneyPosition = new Vector2(179, 8);
		private static Vector2 starPosition = new Vector2(359, 11);
		private static Vector2 lifePosition = new Vector2(282, 10);
		private static Vector2 datePosition = new Vector2(482, 8);
		private static Vector2 endFramePosition = new Vector2(594, 8);
		private static Vector2 clockPosition = new Vector2(602, 16);
		
		/// <summary>
		/// Static textures shared by all instances, filled by LoadContent.
		/// </summary>
		private static Texture2D frameSprite;
		private static Texture2D toolSprite;
		private static Texture2D itemSprite;
		private static Texture2D dashboardSprite;
		private static Texture2D endFrameSprite;
		private static Texture2D clockSprite;

        /// <summary>
        /// Built by Initialize. dashboardSource is indexed [column, row]: Draw takes hearts from
        /// row 0, stars from row 1 and the money icon from [0, 2].
        /// </summary>
        private static Rectangle[] toolSources;
        private static Rectangle[] itemSources;
        private static Rectangle[,] dashboardSource;
		private static Rectangle[] clockSources;

        /// <summary>
        /// Static flag read from Settings.cfg. When it is true, the money, infamy and life panels
        /// show only in menu mode, while their timers run, or under the life panel's own
        /// conditions.
        /// </summary>
        private static bool hideHUD;

        /// <summary>
        /// A bumped panel stays opaque while its timer is above DISPLAY_TIME_THRESHOLD, then fades
        /// with alpha = time / 300. For example, moneyTime 150 gives an icon and text alpha of 0.5
        /// and a textbox alpha of 0.25.
        /// </summary>
        const float DISPLAY_TIME_START = 2000.0f;
        const float DISPLAY_TIME_THRESHOLD = 300.0f;
        const float BLINK_LENGTH = 70.0f;

        /// <summary>
        /// Display timers in milliseconds; the Bump methods set them and Update counts them down to
        /// zero.
        /// </summary>
        private float itemTime;
        private float moneyTime;
        private float infamyTime;
        private float lifeTime;
        private float dateTime;

        /// <summary>
        /// toolActive indexes the selected tool. toolCount holds remaining uses or a sentinel.
        /// toolDelay holds the milliseconds until each tool can be used again; it is read by
        /// IsItemAvailable and set by DelayItem.
        /// </summary>
        private int toolActive;
        private int[] toolCount;
        private float[] toolDelay;

        /// <summary>
        /// money is the real balance. addedMoney is the part of recent gains not yet counted up on
        /// screen: Draw shows money - addedMoney, so the figure climbs as Update drains addedMoney.
        /// yearlyMoney and totalMoney add up positive gains only.
        /// </summary>
        private int money;
        private int addedMoney;
        private float addedMoneyTime;
		private int yearlyMoney;
		private int totalMoney;
        private int debt;

		private int infamy;
		/// <summary>
		/// Countdown to the next infamy recovery step, restarted by every AddInfamy call.
		/// </summary>
		private float infamyRecoveryTime;

        private int life;

        /// <summary>
        /// date is the number of multiplied game milliseconds into the current year.
        /// </summary>
        private int date;
        private int year;
		
		private int[] inventory;
		
		/// <summary>
		/// blink toggles every BLINK_LENGTH ms while on the road map; Draw then alternates the
		/// hearts between red and white.
		/// </summary>
		bool blink;
		float blinkTime;

        /// <summary>
        /// Sets up the starting loadout. The rose and weed seed tools start at 0 uses, so the tool
        /// list hides them. The shovel and shotgun start unavailable. BumpAll makes every panel
        /// visible at the start.
        /// </summary>
        public Dashboard()
        {
            toolCount = new int[TOOL_COUNT];
			toolCount[HOE_TOOL] = UNLIMITED_USES;
			toolCount[COTTON_SEED_TOOL] = MAXIMUM_WATER;
			toolCount[CORN_SEED_TOOL] = MAXIMUM_WATER;
			toolCount[ROSE_SEED_TOOL] = 0;
			toolCount[WEED_SEED_TOOL] = 0;
			toolCount[SICKLE_TOOL] = UNLIMITED_USES;
            toolCount[WATER_CAN_TOOL] = MAXIMUM_WATER;
            toolCount[SHOVEL_TOOL] = UNAVAILABLE_USES;
			toolCount[REVOLVER_TOOL] = 6;
            toolCount[SHOTGUN_TOOL] = UNAVAILABLE_USES;
			
            toolDelay = new float[TOOL_COUNT];
            for (int index = 0; index < TOOL_COUNT; index++)
            {
                toolDelay[index] = 0.0f;
            }
			
			inventory = new int[7];
	        for (int index = 0; index < 7; index++)
	        {
	            inventory[index] = 0;
	        }
			
			toolActive = HOE_TOOL;
			
            money = INITIAL_MONEY;
            addedMoney = 0;
			addedMoneyTime = 0;
			yearlyMoney = 0;
			totalMoney = 0;
			debt = INITIAL_DEBT;

			infamy = 0;
			infamyRecoveryTime = INFAMY_COOLDOWN;

            life = MAXIMUM_LIFE;

            date = 0;
            year = INITIAL_YEAR;
			
			blink = false;
			blinkTime = BLINK_LENGTH;
			
			BumpAll();
        }
		
		/// <summary>
		/// Must run once before Draw, which indexes these arrays. Each strip rectangle is laid left
		/// to right; for example, toolSources[3] is (72, 0, 24, 24).
		/// </summary>
		public static void Initialize()
        {
			toolSources = new Rectangle[10];
            for (int index = 0; index < TOOL_COUNT; index++)
            {
				toolSources[index] = new Rectangle(index * ICON_SIZE, 0, ICON_SIZE, ICON_SIZE);
            }
            
			// Only the first ITEM_COUNT entries are filled here.
			itemSources = new Rectangle[10];
            for (int index = 0; index < ITEM_COUNT; index++)
            {
				itemSources[index] = new Rectangle(index * ICON_SIZE, 0, ICON_SIZE, ICON_SIZE);
            }
        	
            // dashboardSource[i, j] covers column i and row j; for example, [0, 2] is (0, 40, 20,
            // 20), the money icon.
            dashboardSource = new Rectangle[3, 3];
            for (int j = 0; j < 3; j++)
            {
                for (int i = 0; i < 3; i++)
                {
					dashboardSource[i, j] = new Rectangle(i * HUD_SIZE, j * HUD_SIZE, HUD_SIZE, HUD_SIZE);
                }
            }
			
			clockSources = new Rectangle[CLOCK_PHASE_COUNT];
            for (int index = 0; index < CLOCK_PHASE_COUNT; index++)
            {
				clockSources[index] = new Rectangle(index * ICON_SIZE, 0, ICON_SIZE, ICON_SIZE);
            }
			
			// Applies the saved hide-HUD setting before the first draw.
			LoadSettings();
		}
        
        /// <summary>
        /// Loads the six HUD textures by asset name. Must run before Draw.
        /// </summary>
        public static void LoadContent(ContentManager contentManager)
        {
			frameSprite = contentManager.Load<Texture2D>("Graphics/Frame");
			toolSprite = contentManager.Load<Texture2D>("Graphics/Tools");
			itemSprite = contentManager.Load<Texture2D>("Graphics/Items");
			dashboardSprite = contentManager.Load<Texture2D>("Graphics/Dashboard");
			endFrameSprite = contentManager.Load<Texture2D>("Graphics/Endframe");
			clockSprite = contentManager.Load<Texture2D>("Graphics/Clock");
        }
		
		/// <summary>
		/// Drains addedMoney in the same way as Update but 7 per call, and touches no other timer.
		/// For example, addedMoney 10 goes 3, 2, 1, 0 over four calls once addedMoneyTime has run
		/// out.
		/// </summary>
		public void UpdateMoney(GameTime gameTime)
        {
            if (addedMoneyTime > 0.0f)
            {
                // Milliseconds is the millisecond part of the elapsed TimeSpan, which equals the
                // whole frame time for frames under a second.
                addedMoneyTime -= gameTime.ElapsedGameTime.Milliseconds;
                if (addedMoneyTime <= 0.0f)
                {
                    addedMoneyTime = 0.0f;
                }
            }
            else if (addedMoney > 0)
            {
                if (addedMoney >= 7)
                {
                    addedMoney -= 7;
                }
                else
                {
                    addedMoney -= 1;
                }
            }
        }

        /// <summary>
        /// Call once per frame. timeMultiplier scales only the date and infamy recovery; blink,
        /// display timers and tool delays use unscaled frame time. Returns true on the frame the
        /// date reaches MAXIMUM_DATE. The date is not reset here; NextYear sets it back to 0.
        /// </summary>
        public bool Update(GameTime gameTime, int timeMultiplier)
        {
			// Blinking only advances on the road map. Draw reads blink only there, so the value
			// left over elsewhere has no effect.
			if (World.GetCurrentMapType() == Map.ROAD_MAP)
			{
				blinkTime -= gameTime.ElapsedGameTime.Milliseconds;
				if (blinkTime <= 0.0f)
				{
					blinkTime = BLINK_LENGTH;
					blink = !blink;
				}
			}
			
            if (itemTime > 0.0f)
            {
                itemTime -= gameTime.ElapsedGameTime.Milliseconds;
                if (itemTime <= 0.0f)
                {
                    itemTime = 0.0f;
                }
            }
            // While addedMoneyTime runs, the whole gain stays displayed. After that, addedMoney
            // drops by 4 per frame, then by 1 below 4; for example, 10 goes 6, 2, 1, 0. Only once
            // it reaches zero does moneyTime count down, so the panel stays up through the
            // count-up.
            if (addedMoneyTime > 0.0f)
            {
                addedMoneyTime -= gameTime.ElapsedGameTime.Milliseconds;
                if (addedMoneyTime <= 0.0f)
                {
                    addedMoneyTime = 0.0f;
                }
            }
            else if (addedMoney > 0)
            {
                if (addedMoney >= 4)
                {
                    addedMoney -= 4;
                }
                else
                {
                    addedMoney -= 1;
                }
            }
            else if (moneyTime > 0.0f)
            {
                moneyTime -= gameTime.ElapsedGameTime.Milliseconds;
                if (moneyTime <= 0.0f)
                {
                    moneyTime = 0.0f;
                }
            }
            if (infamyTime > 0.0f)
            {
                infamyTime -= gameTime.ElapsedGameTime.Milliseconds;
                if (infamyTime <= 0.0f)
                {
                    infamyTime = 0.0f;
                }
            }
            if (lifeTime > 0.0f)
            {
                lifeTime -= gameTime.ElapsedGameTime.Milliseconds;
                if (lifeTime <= 0.0f)
                {
                    lifeTime = 0.0f;
                }
            }
            if (dateTime > 0.0f)
            {
                dateTime -= gameTime.ElapsedGameTime.Milliseconds;
                if (dateTime <= 0.0f)
                {
                    dateTime = 0.0f;
                }
            }

            // No lower bound is applied; IsItemAvailable only tests for a value of at most zero.
            for (int index = 0; index < TOOL_COUNT; index++)
            {
				toolDelay[index] -= gameTime.ElapsedGameTime.Milliseconds;
            }
			
			// Recovery runs only while infamy is positive. A bump happens only when infamy / 50
			// drops, which marks a half-star boundary. For example, 130 to 105 keeps 2 and does
			// not bump, while 105 to 80 goes from 2 to 1 and bumps.
			if (infamy > 0)
			{
				infamyRecoveryTime -= gameTime.ElapsedGameTime.Milliseconds * timeMultiplier;
				if (infamyRecoveryTime < 0.0f)
				{
					int oldInfamy = infamy / 50;
					infamyRecoveryTime = INFAMY_COOLDOWN;
					infamy -= INFAMY_RECOVER;
					if ((infamy / 50) < oldInfamy)
					{
						BumpInfamy();
					}
				}
			}

            // The month is taken before advancing so a change can be detected. For example, date
            // 44990 plus 20 gives 45010, month 0 becomes 1, and BumpDate runs.
            int month = date / MONTH_LENGTH;
            date += gameTime.ElapsedGameTime.Milliseconds * timeMultiplier;
            // At the end of the year every panel is bumped and true is returned; date stays at or
            // above MAXIMUM_DATE until NextYear runs.
            if (date >= MAXIMUM_DATE)
            {
                BumpAll();
                return true;
            }
            else if (month != (date / MONTH_LENGTH))
            {
                BumpDate();
            }
            
            return false;
        }

        /// <summary>
        /// Always draws the tool frame, the date and the clock. The money, infamy and life panels
        /// are each drawn solid, fading with their timer, or not at all. Every change to text color
        /// or font is put back to White and PESCADERO before the method moves on.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, bool menuMode)
		{
			Menu.Widget.DrawTextbox(spriteBatch, (int)framePosition.X, (int)framePosition.Y, 19, 3, 0.5f);
	        spriteBatch.Draw(frameSprite, framePosition, frameSource, Color.White);
	        spriteBatch.Draw(toolSprite, toolPosition, toolSources[toolActive], Color.White);
			// A tool with zero uses left gets its name in orange.
			if (toolCount[toolActive] == 0)
			{
				Main.Text.SetColor(new Color(1.0f, 0.5f, 0.2f, 1.0f));
			}
			else
			{
				Main.Text.SetColor(Color.White);
			}
	        Main.Text.DrawText(spriteBatch, TOOL_NAME_LIST[toolActive], (int)framePosition.X + 38, (int)framePosition.Y - 10, 0);
			if (toolCount[toolActive] != UNLIMITED_USES)
			{
				Main.Text.SetFont(Main.Text.ARIAL_BOLD);
				Main.Text.DrawText(spriteBatch, toolCount[toolActive].ToString(), (int)framePosition.X + 40, (int)framePosition.Y - 12, 1);
				Main.Text.SetFont(Main.Text.PESCADERO);
			}
			Main.Text.SetColor(Color.White);
			
			// Solid branch: shows the balance without the part still counting up, with "+
			// addedMoney" beside it while any remains.
			if (menuMode || (moneyTime > DISPLAY_TIME_THRESHOLD) || (hideHUD == false))
            {
				Menu.Widget.DrawTextbox(spriteBatch, (int)moneyPosition.X, (int)moneyPosition.Y, 10, 3, 0.5f);
		        spriteBatch.Draw(dashboardSprite, new Vector2(moneyPosition.X + 2, moneyPosition.Y + 2), dashboardSource[0, 2], Color.White);
                Main.Text.DrawText(spriteBatch, (money - addedMoney).ToString(), (int)moneyPosition.X + HUD_SIZE - 8, (int)moneyPosition.Y - 9, 0);
                if (addedMoney > 0)
                {
                    Main.Text.SetFont(Main.Text.ARIAL_BOLD);
                    Main.Text.DrawText(spriteBatch, "+ " + addedMoney.ToString(), (int)moneyPosition.X + HUD_SIZE - 8, (int)moneyPosition.Y - 11, 1);
                    Main.Text.SetFont(Main.Text.PESCADERO);
                }
            }
            else if (moneyTime > 0.0f)
            {
				// Fading branch: moneyTime is only in (0, 300] here, and Update only counts
				// moneyTime down once addedMoney is zero, so the plain balance is shown.
				Menu.Widget.DrawTextbox(spriteBatch, (int)moneyPosition.X, (int)moneyPosition.Y, 10, 3, 0.5f * moneyTime / DISPLAY_TIME_THRESHOLD);
		        spriteBatch.Draw(dashboardSprite, new Vector2(moneyPosition.X + 2, moneyPosition.Y + 2),
					dashboardSource[0, 2], new Color(1.0f, 1.0f, 1.0f, moneyTime / DISPLAY_TIME_THRESHOLD));
				Main.Text.SetColor(new Color(1.0f, 1.0f, 1.0f, (moneyTime / DISPLAY_TIME_THRESHOLD)));
                Main.Text.DrawText(spriteBatch, money.ToString(),(int)moneyPosition.X + HUD_SIZE - 8, (int)moneyPosition.Y - 9, 0);
				Main.Text.SetColor(Color.White);
            }
			
			// Star n (1..5) uses cell [0,1] if infamy >= 100n, [1,1] if it is within 50 below, and
			// [2,1] otherwise. For example, infamy 260 gives stars 1 and 2 as [0,1], star 3 as
			// [1,1] because 310 >= 300, and stars 4 and 5 as [2,1].
			if (menuMode || (infamyTime > DISPLAY_TIME_THRESHOLD) || (hideHUD == false))
            {
				Menu.Widget.DrawTextbox(spriteBatch, (int)starPosition.X - 2, (int)starPosition.Y - 3, 13, 1, 0.5f);
                for (int index = 1; index <= 5; index++)
                {
                    if (infamy >= index * (MAXIMUM_INFAMY / 5))
                    {
                        spriteBatch.Draw(dashboardSprite, new Vector2(starPosition.X + ((index - 1) * ICON_SIZE), starPosition.Y), dashboardSource[0, 1], Color.White);
                    }
                    else if (infamy + 50 >= index * (MAXIMUM_INFAMY / 5))
                    {
                        spriteBatch.Draw(dashboardSprite, new Vector2(starPosition.X + ((index - 1) * ICON_SIZE), starPosition.Y), dashboardSource[1, 1], Color.White);
                    }
                    else
                    {
                        spriteBatch.Draw(dashboardSprite, new Vector2(starPosition.X + ((index - 1) * ICON_SIZE), starPosition.Y), dashboardSource[2, 1], Color.White);
                    }
                }
            }
            else if (infamyTime > 0.0f)
            {
				Menu.Widget.DrawTextbox(spriteBatch, (int)starPosition.X - 2, (int)starPosition.Y - 3, 13, 1, 0.5f * infamyTime / DISPLAY_TIME_THRESHOLD);
                for (int index = 1; index <= 5; index++)
                {
                    if (infamy >= index * (MAXIMUM_INFAMY / 5))
                    {
                        spriteBatch.Draw(dashboardSprite, new Vector2(starPosition.X + ((index - 1) * ICON_SIZE),
							starPosition.Y), dashboardSource[0, 1], new Color(1.0f, 1.0f, 1.0f, infamyTime / DISPLAY_TIME_THRESHOLD));
                    }
                    else if (infamy + 50 >= index * (MAXIMUM_INFAMY / 5))
                    {
                        spriteBatch.Draw(dashboardSprite, new Vector2(starPosition.X + ((index - 1) * ICON_SIZE),
							starPosition.Y), dashboardSource[1, 1], new Color(1.0f, 1.0f, 1.0f, infamyTime / DISPLAY_TIME_THRESHOLD));
                    }
                    else
                    {
                        spriteBatch.Draw(dashboardSprite, new Vector2(starPosition.X + ((index - 1) * ICON_SIZE),
							starPosition.Y), dashboardSource[2, 1], new Color(1.0f, 1.0f, 1.0f, infamyTime / DISPLAY_TIME_THRESHOLD));
                    }
                }
            }
			
			// The life panel stays up, whatever the hide-HUD setting, whenever life is below
			// MAXIMUM_LIFE or the map is the road map.
			if ((life < MAXIMUM_LIFE) || menuMode || (lifeTime > DISPLAY_TIME_THRESHOLD) || (World.GetCurrentMapType() == Map.ROAD_MAP) || (hideHUD == false))
			{
				if ((World.GetCurrentMapType() == Map.ROAD_MAP) && blink)
				{
					Menu.Widget.DrawTextbox(spriteBatch, (int)lifePosition.X - 2, (int)lifePosition.Y - 2, 7, 1, 0.5f);
	                // Cell [0,0] is drawn once per remaining life and [2,0] fills the rest up to 3
	                // slots; both are tinted red on the blink phase.
	                for (int index = 0; index < life; index++)
	                {
	                    spriteBatch.Draw(dashboardSprite, new Vector2(lifePosition.X + (index * ICON_SIZE), lifePosition.Y), dashboardSource[0, 0], new Color(1.0f, 0.0f, 0.0f, 1.0f));
	                }
	                for (int index = life; index < 3; index++)
	                {
	                    spriteBatch.Draw(dashboardSprite, new Vector2(lifePosition.X + (index * ICON_SIZE), lifePosition.Y), dashboardSource[2, 0], new Color(1.0f, 0.0f, 0.0f, 1.0f));
	                }
				}
				else
				{
					Menu.Widget.DrawTextbox(spriteBatch, (int)lifePosition.X - 2, (int)lifePosition.Y - 2, 7, 1, 0.5f);
			        for (int index = 0; index < life; index++)
			        {
			            spriteBatch.Draw(dashboardSprite, new Vector2(lifePosition.X + (index * ICON_SIZE), lifePosition.Y), dashboardSource[0, 0], Color.White);
			        }
			        for (int index = life; index < 3; index++)
			        {
			            spriteBatch.Draw(dashboardSprite, new Vector2(lifePosition.X + (index * ICON_SIZE), lifePosition.Y), dashboardSource[2, 0], Color.White);
			        }
				}
			}
			else if (lifeTime > 0.0f)
            {
				Menu.Widget.DrawTextbox(spriteBatch, (int)lifePosition.X - 2, (int)lifePosition.Y - 2, 7, 1, 0.5f * lifeTime / DISPLAY_TIME_THRESHOLD);
                for (int index = 0; index < life; index++)
                {
                    spriteBatch.Draw(dashboardSprite, new Vector2(lifePosition.X + (index * ICON_SIZE), lifePosition.Y),
						dashboardSource[0, 0], new Color(1.0f, 1.0f, 1.0f, lifeTime / DISPLAY_TIME_THRESHOLD));
                }
                for (int index = life; index < 3; index++)
                {
                    spriteBatch.Draw(dashboardSprite, new Vector2(lifePosition.X + (index * ICON_SIZE), lifePosition.Y),
						dashboardSource[2, 0], new Color(1.0f, 1.0f, 1.0f, lifeTime / DISPLAY_TIME_THRESHOLD));
                }
            }
			
			// Months 5, 6 and 7 (August, September, October) get their name in yellow to orange
			// shades.
			int currentMonth = date / MONTH_LENGTH;
			
			Menu.Widget.DrawTextbox(spriteBatch, (int)datePosition.X, (int)datePosition.Y, 13, 3, 0.5f);
			if (currentMonth == 5)
			{
				Main.Text.SetColor(new Color(1.0f, 0.9f, 0.2f, 1.0f));
			}
			else if (currentMonth == 6)
			{
				Main.Text.SetColor(new Color(1.0f, 0.7f, 0.2f, 1.0f));
			}
			else if (currentMonth == 7)
			{
				Main.Text.SetColor(new Color(1.0f, 0.5f, 0.2f, 1.0f));
			}
	        Main.Text.DrawText(spriteBatch, MONTH_LIST[currentMonth], (int)datePosition.X - 2, (int)datePosition.Y - 10, 0);
			Main.Text.SetColor(Color.White);
			Main.Text.SetFont(Main.Text.ARIAL_BOLD);
	        Main.Text.DrawText(spriteBatch, year.ToString(), (int)datePosition.X, (int)datePosition.Y - 12, 1);
			Main.Text.SetFont(Main.Text.PESCADERO);

			spriteBatch.Draw(endFrameSprite, endFramePosition, frameSource, Color.White);
			// Clock phase is the milliseconds into the month divided by HOUR_LENGTH, giving 0..7.
			// For example, date 100000 gives (100000 - 90000) / 5625 = 1.
			spriteBatch.Draw(clockSprite, clockPosition, clockSources[(date - (currentMonth * MONTH_LENGTH)) / HOUR_LENGTH], Color.White);
        }

        /// <summary>
        /// Lists only items with a positive count, one 24-pixel row each from (228, 136), or "No
        /// items" when there are none. GetItemCount returns at least 1 to match that placeholder
        /// row.
        /// </summary>
        public void DrawItems(SpriteBatch spriteBatch)
        {
			int itemCount = 0;
            Vector2 itemPosition = new Vector2(228, 136);
            for (int index = 0; index < 7; index++)
            {
                if (inventory[index] > 0)
                {
                    spriteBatch.Draw(itemSprite, itemPosition, itemSources[index], Color.White);
                    Main.Text.DrawText(spriteBatch, ITEM_NAME_LIST[index], (int)itemPosition.X + 24, (int)itemPosition.Y - 8, 0);
					Main.Text.DrawRightAlignedText(spriteBatch, "x" + inventory[index].ToString(), (int)itemPosition.X + 368, (int)itemPosition.Y - 8, 0);
                    itemPosition.Y += 24;
                    itemCount++;
                }
            }
			if (itemCount == 0)
			{
				Main.Text.DrawCenteredText(spriteBatch, "No items", (int)itemPosition.X - 8, (int)itemPosition.X + 368, (int)itemPosition.Y - 8, 0);
			}
        }
		
		/// <summary>
		/// Draws four sale rows for the cotton, corn, rose and flower items; moveDown shifts them
		/// one row lower. Local prices come from Menu.Market. The other prices are fixed strings
		/// equal to the CashIn rates times 1.25 and truncated; for example, 45 * 1.25 = 56.25 gives
		/// 56.
		/// </summary>
		public void DrawCrops(SpriteBatch spriteBatch, bool moveDown, bool local)
        {
            Vector2 itemPosition = new Vector2(140, 264);

            if (moveDown)
            {
                itemPosition.Y += 24;
            }

            if (local)
            {
                spriteBatch.Draw(itemSprite, itemPosition, itemSources[COTTON_ITEM], Color.White);
                Main.Text.DrawText(spriteBatch, ITEM_NAME_LIST[COTTON_ITEM] + ": $" + Menu.Market.COTTON_COST + " each (you have " + inventory[COTTON_ITEM] + ")", (int)itemPosition.X + 24, (int)itemPosition.Y - 8, 0);
                itemPosition.Y += 24;
                spriteBatch.Draw(itemSprite, itemPosition, itemSources[CORN_ITEM], Color.White);
                Main.Text.DrawText(spriteBatch, ITEM_NAME_LIST[CORN_ITEM] + ": $" + Menu.Market.CORN_COST + " each (you have " + inventory[CORN_ITEM] + ")", (int)itemPosition.X + 24, (int)itemPosition.Y - 8, 0);
                itemPosition.Y += 24;
                spriteBatch.Draw(itemSprite, itemPosition, itemSources[ROSE_ITEM], Color.White);
                Main.Text.DrawText(spriteBatch, ITEM_NAME_LIST[ROSE_ITEM] + ": $" + Menu.Market.ROSE_COST + " each (you have " + inventory[ROSE_ITEM] + ")", (int)itemPosition.X + 24, (int)itemPosition.Y - 8, 0);
                itemPosition.Y += 24;
                spriteBatch.Draw(itemSprite, itemPosition, itemSources[FLOWER_ITEM], Color.White);
                Main.Text.DrawText(spriteBatch, ITEM_NAME_LIST[FLOWER_ITEM] + ": $" + Menu.Market.FLOWER_COST + " each (you have " + inventory[FLOWER_ITEM] + ")", (int)itemPosition.X + 24, (int)itemPosition.Y - 8, 0);
                itemPosition.Y += 24;
            }
            else
            {
                spriteBatch.Draw(itemSprite, itemPosition, itemSources[COTTON_ITEM], Color.White);
                Main.Text.DrawText(spriteBatch, ITEM_NAME_LIST[COTTON_ITEM] + ": $" + "56" + " each (you have " + inventory[COTTON_ITEM] + ")", (int)itemPosition.X + 24, (int)itemPosition.Y - 8, 0);
                itemPosition.Y += 24;
                spriteBatch.Draw(itemSprite, itemPosition, itemSources[CORN_ITEM], Color.White);
                Main.Text.DrawText(spriteBatch, ITEM_NAME_LIST[CORN_ITEM] + ": $" + "37" + " each (you have " + inventory[CORN_ITEM] + ")", (int)itemPosition.X + 24, (int)itemPosition.Y - 8, 0);
                itemPosition.Y += 24;
                spriteBatch.Draw(itemSprite, itemPosition, itemSources[ROSE_ITEM], Color.White);
                Main.Text.DrawText(spriteBatch, ITEM_NAME_LIST[ROSE_ITEM] + ": $" + "25" + " each (you have " + inventory[ROSE_ITEM] + ")", (int)itemPosition.X + 24, (int)itemPosition.Y - 8, 0);
                itemPosition.Y += 24;
                spriteBatch.Draw(itemSprite, itemPosition, itemSources[FLOWER_ITEM], Color.White);
                Main.Text.DrawText(spriteBatch, ITEM_NAME_LIST[FLOWER_ITEM] + ": $" + "2" + " each (you have " + inventory[FLOWER_ITEM] + ")", (int)itemPosition.X + 24, (int)itemPosition.Y - 8, 0);
                itemPosition.Y += 24;
            }
        }

        /// <summary>
        /// A tool is listed if it is not UNAVAILABLE_USES and either has a nonzero count or is not
        /// a seed tool (index 1..4). SwitchItem and GetToolCount use the same rule, so row numbers
        /// map to tools; change all three together.
        /// </summary>
        public void DrawTools(SpriteBatch spriteBatch)
        {
            Vector2 toolPosition = new Vector2(228, 136);
            for (int index = 0; index < TOOL_COUNT; index++)
            {
                if ((toolCount[index] != UNAVAILABLE_USES) && ((toolCount[index] != 0) || (index < 1) || (index > 4)))
                {
                    spriteBatch.Draw(toolSprite, toolPosition, toolSources[index], Color.White);
                    Main.Text.DrawText(spriteBatch, TOOL_NAME_LIST[index], (int)toolPosition.X + 24, (int)toolPosition.Y - 8, 0);
					if (toolCount[index] != UNLIMITED_USES)
					{
						Main.Text.DrawRightAlignedText(spriteBatch, "x" + toolCount[index].ToString(), (int)toolPosition.X + 368, (int)toolPosition.Y - 8, 0);
					}
                    toolPosition.Y += 24;
                }
            }
        }

        /// <summary>
        /// The interest line shows debt * Menu.Summary.INTEREST_RATE truncated to int.
        /// </summary>
        public void DrawFinance(SpriteBatch spriteBatch)
        {
			Main.Text.DrawText(spriteBatch, "Earnings this year: $" + yearlyMoney, 220, 128, 0);
			Main.Text.DrawText(spriteBatch, "Total earnings: $" + totalMoney, 220, 128, 1);
			Main.Text.DrawText(spriteBatch, "Remaining debt: $" + debt, 220, 128, 3);
			Main.Text.DrawText(spriteBatch, "Yearly interest: $" + ((int)(debt * Menu.Summary.INTEREST_RATE)), 220, 128, 4);
			Main.Text.DrawText(spriteBatch, "Debt limit: $" + MAXIMUM_DEBT, 220, 128, 5);
        }

        /// <summary>
        /// Each Bump method restarts one panel's display timer at DISPLAY_TIME_START.
        /// </summary>
        public void BumpItem()
        {
            itemTime = DISPLAY_TIME_START;
        }
        public void BumpMoney()
        {
            moneyTime = DISPLAY_TIME_START;
        }
        public void BumpInfamy()
        {
            infamyTime = DISPLAY_TIME_START;
        }
        public void BumpLife()
        {
            lifeTime = DISPLAY_TIME_START;

        }
        public void BumpDate()
        {
            dateTime = DISPLAY_TIME_START;
        }
        public void BumpAll()
        {
            BumpItem();
            BumpMoney();
            BumpInfamy();
            BumpLife();
            BumpDate();
        }

        /// <summary>
        /// Sets the cooldown for the active tool only.
        /// </summary>
        public void DelayItem(float delay)
        {
            toolDelay[toolActive] = delay;
        }

        /// <summary>
        /// Steps backward, wrapping from 0 to 9, until a tool qualifies. Because &amp;&amp; binds
        /// tighter than ||, the loop continues while the tool has no ammo and is not the water can,
        /// or while it is unavailable. An empty water can may therefore be selected.
        /// </summary>
        public void SwitchDown()
        {
            do
            {
                toolActive--;
                if (toolActive < 0)
                {
                    toolActive = 9;
                }
            } while ((HasAmmo() == false) && (toolActive != WATER_CAN_TOOL) || (toolCount[toolActive] == UNAVAILABLE_USES));
            BumpItem();
        }

        /// <summary>
        /// Steps forward in the same way, wrapping from the last tool to 0.
        /// </summary>
        public void SwitchUp()
        {
            do
            {
                toolActive++;
                if (toolActive >= TOOL_COUNT)
                {
                    toolActive = 0;
                }
            } while ((HasAmmo() == false) && (toolActive != WATER_CAN_TOOL) || (toolCount[toolActive] == UNAVAILABLE_USES));
            BumpItem();
        }

        /// <summary>
        /// tool is a row number in the DrawTools list, not a tool constant. With the starting
        /// loadout the rows are hoe, cotton seed, corn seed, sickle, water can and revolver, so 3
        /// selects the sickle. Returns false for a row whose tool has no uses, and for a row past
        /// the end of the list.
        /// </summary>
        public bool SwitchItem(int tool)
        {
            int index = 0;
            for (int i = 0; i < TOOL_COUNT; i++)
            {
                if ((toolCount[i] != UNAVAILABLE_USES) && ((toolCount[i] != 0) || (i < 1) || (i > 4)))
                {
                    if (index == tool)
                    {
                        if ((toolCount[i] > 0) || (toolCount[i] == UNLIMITED_USES) || ((i == WATER_CAN_TOOL) && (toolCount[WATER_CAN_TOOL] != UNAVAILABLE_USES)))
                        {
                            toolActive = i;
                            return true;
                        }
                        return false;
                    }
                    index++;
                }
            }
            return false;
        }

    	/// <summary>
    	/// Unlimited tools are never decremented. There is no lower bound here; HasAmmo reports
    	/// false at zero.
    	/// </summary>
    	public void ConsumeItem()
        {
			if (toolCount[toolActive] != UNLIMITED_USES)
			{
            	toolCount[toolActive]--;
			}
            BumpItem();
        }
		
		public void AddInventory(int item)
		{
			inventory[item]++;
		}
		
		/// <summary>
		/// The cap comes from ITEM_MAX at the index given by World.GetVehicle(), which must
		/// therefore be 0..2. The water can is then always capped at 40 as well; for example, 20
		/// plus 30 becomes 40.
		/// </summary>
		public void AddTool(int tool, int quantity)
		{
			toolCount[tool] += quantity;
			if (toolCount[tool] > ITEM_MAX[World.GetVehicle()])
			{
				toolCount[tool] = ITEM_MAX[World.GetVehicle()];
			}
			if (toolCount[WATER_CAN_TOOL] > MAXIMUM_WATER)
			{
				toolCount[WATER_CAN_TOOL] = MAXIMUM_WATER;
			}
		}
		
		/// <summary>
		/// Clears the date, the yearly earnings and the four sellable crops; WEED_ITEM, RING_ITEM
		/// and ASS_ITEM carry over into the new year.
		/// </summary>
		public void NextYear()
		{
			yearlyMoney = 0;
			date = 0;
			year++;
			inventory[COTTON_ITEM] = 0;
			inventory[CORN_ITEM] = 0;
			inventory[ROSE_ITEM] = 0;
			inventory[FLOWER_ITEM] = 0;
		}

        public int GetActiveItem()
        {
            return toolActive;
        }

        public bool HasAmmo()
        {
            // Both sentinels are negative, so UNLIMITED_USES must be accepted explicitly.
            return (toolCount[toolActive] > 0) || (toolCount[toolActive] == UNLIMITED_USES);
        }

        public bool IsItemAvailable()
        {
            return toolDelay[toolActive] <= 0.0f;
        }

        /// <summary>
        /// Never returns less than 1, matching the "No items" row that DrawItems adds.
        /// </summary>
        public int GetItemCount()
        {
            int itemCount = 0;
            for (int index = 0; index < 7; index++)
            {
                if (inventory[index] > 0)
                {
                    itemCount++;
                }
            }
            if (itemCount == 0)
            {
                itemCount = 1;
            }
            return itemCount;
        }

        /// <summary>
        /// Counts the rows DrawTools would list, using the same visibility rule.
        /// </summary>
        public int GetToolCount()
        {
            int toolCount = 0;
            for (int index = 0; index < TOOL_COUNT; index++)
            {
                if ((this.toolCount[index] != UNAVAILABLE_USES)&& ((this.toolCount[index] != 0) || (index < 1) || (index > 4)))
                {
                    toolCount++;
                }
            }
            return toolCount;
        }

        public int GetYear()
        {
            return year;
        }

		public int GetYearlyMoney()
		{
			return yearlyMoney;
		}

        public int GetDebt()
        {
            return debt;
        }
		
		public void AddDebt(int interest)
        {
            debt += interest;
        }

        /// <summary>
        /// Returns 0 for debt over the limit, 1 for the end of the final year, 2 for no life left,
        /// and -1 otherwise, checked in that order. The final year is any year &gt;= 1949 with date
        /// at or above 360000.
        /// </summary>
        public int YouAreDead()
        {
			if (debt > MAXIMUM_DEBT)
			{
				return 0;
			}
			else if ((year >= MAXIMUM_YEAR - 1) && (date >= MAXIMUM_DATE))
			{
				return 1;
			}
			else if (life <= 0)
			{
				return 2;
			}
			return -1;
        }
		
		public int GetTotalMoney()
		{
			return totalMoney;
		}

        public int GetTime()
        {
            return date;
        }

        public int GetInfamy()
        {
            return infamy;
        }
		
        /// <summary>
        /// Clamps infamy to 0..500 and restarts the recovery cooldown for any change, even a
        /// decrease. Only positive deltas call World.AggravateMarshalls.
        /// </summary>
        public void AddInfamy(int deltaInfamy)
        {
            infamy += deltaInfamy;
            if (infamy < 0)
            {
                infamy = 0;
            }
            else if (infamy > MAXIMUM_INFAMY)
            {
                infamy = MAXIMUM_INFAMY;
            }
			infamyRecoveryTime = INFAMY_COOLDOWN;
            BumpInfamy();
			if (deltaInfamy > 0)
			{
				World.AggravateMarshalls();
			}
        }

        /// <summary>
        /// Clamps life to 0..MAXIMUM_LIFE and shows the life panel.
        /// </summary>
        public void AddHealth(int deltaHealth)
        {
            life += deltaHealth;
            if (life < 0)
            {
                life = 0;
            }
            else if (life > MAXIMUM_LIFE)
            {
                life = MAXIMUM_LIFE;
            }
            BumpLife();
        }

        public int GetToolQuantity(int tool)
        {
            return toolCount[tool];
        }
		
		public int GetItemQuantity(int item)
        {
            return inventory[item];
        }

        public int GetMoney()
        {
            return money;
        }
		
		public void AddInventory(int item, int quantity)
		{
			inventory[item] += quantity;
		}

        /// <summary>
        /// A negative quantity lowers the balance and bumps the panel, but is not counted up or
        /// added to either earnings total.
        /// </summary>
        public void AddMoney(int quantity)
        {
            money += quantity;
            BumpMoney();
            if (quantity > 0)
            {
                addedMoney += quantity;
                addedMoneyTime = DISPLAY_TIME_START;
                totalMoney += quantity;
                yearlyMoney += quantity;
            }
        }

        /// <summary>
        /// Moves the revolver's remaining rounds into the shotgun slot and retires the revolver,
        /// carrying the selection over if the revolver was active.
        /// </summary>
        public void UpgradeGun()
        {
            toolCount[REVOLVER_TOOL + 1] = toolCount[REVOLVER_TOOL];
            toolCount[REVOLVER_TOOL] = UNAVAILABLE_USES;
			if (toolActive == REVOLVER_TOOL)
			{
				toolActive = REVOLVER_TOOL + 1;
				BumpItem();
			}
        }

        public void UpgradeShovel()
        {
            toolCount[SHOVEL_TOOL] = UNLIMITED_USES;
        }
		
		public int GetHealth()
		{
			return life;
		}

        /// <summary>
        /// If the disabled tool was active, SwitchUp moves the selection to the next usable tool.
        /// </summary>
        public void DisableTool(int tool)
        {
            toolCount[tool] = UNAVAILABLE_USES;
			if (toolActive == tool)
			{
				SwitchUp();
				BumpItem();
			}
        }

        /// <summary>
        /// Drops the pending count-up so the panel shows the full balance at once.
        /// </summary>
        public void FinishMoney()
        {
            addedMoney = 0;
        }

        /// <summary>
        /// Sells all four crops at 45, 30, 20 and 2 each, with the total times 1.25 and truncated
        /// when not local. For example, 2 cotton and 1 corn give 120 locally and 150 otherwise.
        /// GetCash uses the same formula without selling, so keep the two in step.
        /// </summary>
        public void CashIn(bool local)
        {
            int newMoney = (inventory[COTTON_ITEM] * 45) + (inventory[CORN_ITEM] * 30)
                + (inventory[ROSE_ITEM] * 20) + (inventory[FLOWER_ITEM] * 2);
            inventory[COTTON_ITEM] = 0;
            inventory[CORN_ITEM] = 0;
            inventory[ROSE_ITEM] = 0;
            inventory[FLOWER_ITEM] = 0;
            if (local == false)
            {
                newMoney = (int)(newMoney * 1.25f);
            }
            AddMoney(newMoney);
		}

        public int GetCash(bool local)
        {
            int newMoney = (inventory[COTTON_ITEM] * 45) + (inventory[CORN_ITEM] * 30)
                + (inventory[ROSE_ITEM] * 20) + (inventory[FLOWER_ITEM] * 2);
            if (local == false)
            {
                newMoney = (int)(newMoney * 1.25f);
            }
            return newMoney;
        }

        /// <summary>
        /// Writes 10 tool counts, seven money-to-year fields (infamyRecoveryTime as a double) and 7
        /// inventory counts. LoadGame reads them in this exact order. The active tool, timers and
        /// tool delays are not saved.
        /// </summary>
        public void SaveGame(BinaryWriter binaryWriter)
        {
			for (int index = 0; index < TOOL_COUNT; index++)
            {
				binaryWriter.Write(toolCount[index]);
            }
            binaryWriter.Write(money);
            binaryWriter.Write(addedMoney);
			binaryWriter.Write(yearlyMoney);
			binaryWriter.Write(totalMoney);
            binaryWriter.Write(debt);
			binaryWriter.Write(infamy);
            binaryWriter.Write((double)infamyRecoveryTime);
            binaryWriter.Write(life);
            binaryWriter.Write(date);
            binaryWriter.Write(year);
			for (int index = 0; index < 7; index++)
			{
				binaryWriter.Write(inventory[index]);
			}
        }
		
		/// <summary>
		/// Tool delays are cleared, and the active tool keeps its current value because it is not
		/// stored.
		/// </summary>
		public void LoadGame(BinaryReader binaryReader)
		{
            for (int index = 0; index < TOOL_COUNT; index++)
            {
				toolCount[index] = binaryReader.ReadInt32();
            	toolDelay[index] = 0.0f;
			}
            // -1 is UNAVAILABLE_USES. If the hoe slot was retired, SwitchUp moves the selection to
            // a usable tool.
            if (toolCount[0] == -1)
            {
                SwitchUp();
            }
            money = binaryReader.ReadInt32();
            // addedMoneyTime is not restored, so any count-up in progress resumes on the next
            // Update.
            addedMoney = binaryReader.ReadInt32();
			yearlyMoney = binaryReader.ReadInt32();
			totalMoney = binaryReader.ReadInt32();
            debt = binaryReader.ReadInt32();
			infamy = binaryReader.ReadInt32();
            infamyRecoveryTime = (float)binaryReader.ReadDouble();
            life = binaryReader.ReadInt32();
            date = binaryReader.ReadInt32();
            year = binaryReader.ReadInt32();

			for (int index = 0; index < 7; index++)
			{
				inventory[index] = binaryReader.ReadInt32();
			}
		}

        /// <summary>
        /// Settings.cfg is read as booleans, of which the fourth is hideHUD. A file with fewer than
        /// four bytes makes ReadBoolean throw EndOfStreamException, which is not caught here. A
        /// missing file gives false.
        /// </summary>
        public static void LoadSettings()
        {
            if (File.Exists("Settings.cfg"))
            {
                BinaryReader binaryReader = new BinaryReader(File.Open("Settings.cfg", FileMode.Open));
                binaryReader.ReadBoolean();
                binaryReader.ReadBoolean();
                binaryReader.ReadBoolean();
                hideHUD = binaryReader.ReadBoolean();
                binaryReader.Close();
            }
            else
            {
                hideHUD = false;
            }
        }

        public static bool IsHideHUD()
        {
            return hideHUD;
        }

        /// <summary>
        /// Changes the in-memory flag only; nothing is written to Settings.cfg.
        /// </summary>
        public static void HideHUD(bool hide)
        {
            hideHUD = hide;
        }
	}
}
