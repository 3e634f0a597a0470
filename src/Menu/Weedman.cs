/*
 * Runs a shop dialog that opens as a growing window, lets the player buy seeds or sell weed, then
 * shrinks and reports itself inactive. Update is a state machine checked in order: a running open
 * or close transition, then the quantity prompt while chosenSelection is set, then the
 * three-option menu. The prompt edits quantity with pressed and held keys and clamps it every
 * frame to what money, storage and stock allow. A confirm then moves tools, items and money on the
 * dashboard. Draw mirrors the same states, and IsActive turns false once the closing transition
 * ends.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Deadweed.Gameplay;

namespace Deadweed.Menu
{
  public class Weedman : Widget
  {
    private const int MAIN_WINDOW_X = 132;
    private const int MAIN_WINDOW_Y = 128;
    private const int MAIN_WINDOW_WIDTH = 45;
    private const int MAIN_WINDOW_HEIGHT = 24;

    private const int BUY_WINDOW_X = 204;
    private const int BUY_WINDOW_Y = 352;
    private const int BUY_WINDOW_WIDTH = 27;
    private const int BUY_WINDOW_HEIGHT = 6;

    /// <summary>
    /// Milliseconds a key must be held before the quantity starts repeating.
    /// </summary>
    private const int INCREMENT_DELAY = 800;

    // State for state machine.
    private const int NO_TRANSITION = 0;
    private const int TRANSITION_IN = 1;
    private const int TRANSITION_OUT = 2;

    /// <summary>
    /// Opening and closing each last 200 ms, and after the window opens, menu input waits a further
    /// 100 ms.
    /// </summary>
    private const float TRANSITION_LENGTH = 200F;
    private const float INITIAL_DELAY = 100F;

    // Transaction selections.
    private const int NO_SELECTION = -1;
    /// <summary>
    /// Option values double as the text row numbers of their lines in Draw.
    /// </summary>
    private const int BUY_SELECTION = 5;
    private const int SELL_SELECTION = 6;
    private const int EXIT_SELECTION = 7;

    // Reefer prices.
    private const int WEED_SEED_COST = 50;
    private const int WEED_COST = 80;

    private int transitionState;
    private float transitionTime;
    private float inputDelay;
    private int incrementDelay;

    // Selected action.
    private int selection;

    // Chosen selection.
    private int chosenSelection;
    /// <summary>
    /// Kept at 1 or more by the clamp, then capped by storage, money or stock, which can bring it
    /// down to 0.
    /// </summary>
    private int quantity;

    private bool active;

    public Weedman()
    {
      transitionTime = 0;
      transitionState = TRANSITION_IN;
      inputDelay = INITIAL_DELAY;
      incrementDelay = INCREMENT_DELAY;

      chosenSelection = NO_SELECTION;
      selection = BUY_SELECTION;

      active = true;

      World.GetDashboard().FinishMoney();
      World.GetDashboard().BumpMoney();
    }

    public override void Update(GameTime gameTime)
    {
      base.Update(gameTime);

      if (transitionState != NO_TRANSITION)
      {
        // Opening/closing window.
        transitionTime += gameTime.ElapsedGameTime.Milliseconds;

        // Once the timer passes 200 ms, a close makes the widget inactive and an open plays one of
        // three voice sounds numbered from VOICE1_SOUND; either way the machine returns to idle.
        if (transitionTime > TRANSITION_LENGTH)
        {
          if (transitionState == TRANSITION_OUT)
          {
            active = false;
          }
          else
          {
            Deadweed.Main.Sound.PlaySound(Deadweed.Main.Sound.VOICE1_SOUND + Deadweed.Main.Dice.GetInt(0, 2));
          }

          transitionTime = 0;
          transitionState = NO_TRANSITION;
        }
      }
      else if (chosenSelection != NO_SELECTION)
      {
        // ASK QUANTITY, NUMBER OF REEFER TO BUY/SELL
        if (Deadweed.Main.Control.GetPressed() == Deadweed.Main.Control.CANCEL_KEY)
        {
          // Goback.
          Deadweed.Main.Sound.PlaySound(Deadweed.Main.Sound.CANCEL_SOUND);
          chosenSelection = NO_SELECTION;
        }
        else if (Deadweed.Main.Control.GetPressed() == Deadweed.Main.Control.ACTION_KEY || Deadweed.Main.Control.GetPressed() == Deadweed.Main.Control.USE_KEY)
        {
          // Attempt transaction.
          if (quantity == 0)
          {
            // Invalid amount.
            Deadweed.Main.Sound.PlaySound(Deadweed.Main.Sound.ERROR_SOUND);
            return;
          }

          // Confirm uses the quantity clamped on the previous frame, so it never exceeds the caps
          // below. Buying 4 seeds takes $200 and adds 4 seeds, and selling 4 weed gives $320.
          if (chosenSelection == BUY_SELECTION)
          {
            // Buying reefer seeds.
            World.GetDashboard().AddTool(Dashboard.WEED_SEED_TOOL, quantity);
            World.GetDashboard().AddMoney(quantity * -WEED_SEED_COST);
          }
          else
          {
            // Selling reefer.
            World.GetDashboard().AddInventory(Dashboard.WEED_ITEM, -quantity);
            World.GetDashboard().AddMoney(quantity * WEED_COST);
          }

          // Successful transaction.
          Deadweed.Main.Sound.PlaySound(Deadweed.Main.Sound.CASH_SOUND);
          chosenSelection = NO_SELECTION;
        }
        else if (Deadweed.Main.Control.GetPressed() == Deadweed.Main.Control.RIGHT_KEY)
        {
          // Increment 1
          Deadweed.Main.Sound.PlaySound(Deadweed.Main.Sound.CURSOR_SOUND);
          quantity++;
        }
        else if (Deadweed.Main.Control.GetPressed() == Deadweed.Main.Control.LEFT_KEY)
        {
          Deadweed.Main.Sound.PlaySound(Deadweed.Main.Sound.CURSOR_SOUND);
          quantity--;
        }
        else if (Deadweed.Main.Control.GetPressed() == Deadweed.Main.Control.UP_KEY)
        {
          // Increment 10+
          Deadweed.Main.Sound.PlaySound(Deadweed.Main.Sound.CURSOR_SOUND);
          quantity += 10;
        }
        else if (Deadweed.Main.Control.GetPressed() == Deadweed.Main.Control.DOWN_KEY)
        {
          // Decrement 10+
          Deadweed.Main.Sound.PlaySound(Deadweed.Main.Sound.CURSOR_SOUND);
          quantity -= 10;
        }
        else if (Deadweed.Main.Control.IsHeld(1))
        {
          // Increment single.
          incrementDelay -= gameTime.ElapsedGameTime.Milliseconds;
          // incrementDelay is not restored while the key stays held, so once it reaches zero the
          // quantity steps every frame.
          if (incrementDelay <= 0)
            quantity++;
        }
        else if (Deadweed.Main.Control.IsHeld(3))
        {
          // Decrement single.
          incrementDelay -= gameTime.ElapsedGameTime.Milliseconds;
          if (incrementDelay <= 0)
            quantity--;
        }
        else if (Deadweed.Main.Control.IsHeld(0))
        {
          // Increment 10+
          incrementDelay -= gameTime.ElapsedGameTime.Milliseconds;
          if (incrementDelay <= 0)
            quantity += 10;
        }
        else if (Deadweed.Main.Control.IsHeld(2))
        {
          // Decrement 10+
          incrementDelay -= gameTime.ElapsedGameTime.Milliseconds;
          if (incrementDelay <= 0)
            quantity -= 10;
        }
        else
        {
          // Releasing every key re-arms the 800 ms hold delay.
          incrementDelay = INCREMENT_DELAY;
        }

        // Clamping runs after input every frame, minimum first, so the caps win. For a buy with
        // ITEM_MAX 10, 3 seeds held and $230, storage allows 7 and money allows 230 / 50 = 4, so
        // quantity stops at 4.
        if (quantity < 1)
          quantity = 1;

        if (chosenSelection == BUY_SELECTION)
        {
          // Check if quantity valid.
          if (quantity > Dashboard.ITEM_MAX[World.GetVehicle()] - World.GetDashboard().GetToolQuantity(Dashboard.WEED_SEED_TOOL))
            quantity = Dashboard.ITEM_MAX[World.GetVehicle()] - World.GetDashboard().GetToolQuantity(Dashboard.WEED_SEED_TOOL);

          // Check if enough money.
          if (quantity * WEED_SEED_COST > World.GetDashboard().GetMoney())
            quantity = World.GetDashboard().GetMoney() / WEED_SEED_COST;
        }
        else
        {
          // Check if quantity valid.
          if (quantity > World.GetDashboard().GetItemQuantity(Dashboard.WEED_ITEM))
            quantity = World.GetDashboard().GetItemQuantity(Dashboard.WEED_ITEM);
        }
      }
      else
      {
        // Menu keys are ignored until inputDelay runs out after the window opens.
        if (inputDelay > 0)
        {
          // Delay menu input.
          inputDelay -= gameTime.ElapsedGameTime.Milliseconds;
        }
        else if (Deadweed.Main.Control.GetPressed() == Deadweed.Main.Control.CANCEL_KEY)
        {
          Deadweed.Main.Sound.PlaySound(Deadweed.Main.Sound.CANCEL_SOUND);
          transitionState = TRANSITION_OUT;
        }
        else if (Deadweed.Main.Control.GetPressed() == Deadweed.Main.Control.ACTION_KEY || Deadweed.Main.Control.GetPressed() == Deadweed.Main.Control.USE_KEY)
        {
          switch (selection)
          {
            // Buy opens the prompt only with at least $50 and seed stock below the vehicle's
            // ITEM_MAX, and Sell only with at least one weed; otherwise the error sound plays and
            // the menu stays.
            case BUY_SELECTION:
              // Buy seeds.
              if (World.GetDashboard().GetMoney() >= WEED_SEED_COST && World.GetDashboard().GetToolQuantity(Dashboard.WEED_SEED_TOOL) < Dashboard.ITEM_MAX[World.GetVehicle()])
              {
                // Enough money and storage space.
                Deadweed.Main.Sound.PlaySound(Deadweed.Main.Sound.DECISION_SOUND);
                chosenSelection = BUY_SELECTION;
                quantity = 1;
              }
              else
              {
                Deadweed.Main.Sound.PlaySound(Deadweed.Main.Sound.ERROR_SOUND);
              }
              break;

            case SELL_SELECTION:
              // Sell greenery.
              if (World.GetDashboard().GetItemQuantity(Dashboard.WEED_ITEM) > 0)
              {
                // Player has greenery.
                Deadweed.Main.Sound.PlaySound(Deadweed.Main.Sound.DECISION_SOUND);
                chosenSelection = SELL_SELECTION;
                quantity = 1;
              }
              else
              {
                Deadweed.Main.Sound.PlaySound(Deadweed.Main.Sound.ERROR_SOUND);
              }
              break;

            case EXIT_SELECTION:
              // Goodbye.
              Deadweed.Main.Sound.PlaySound(Deadweed.Main.Sound.CANCEL_SOUND);
              transitionState = TRANSITION_OUT;
              break;
          }
        }
        else if (Deadweed.Main.Control.GetPressed() == Deadweed.Main.Control.UP_KEY && selection > BUY_SELECTION)
        {
          Deadweed.Main.Sound.PlaySound(Deadweed.Main.Sound.CURSOR_SOUND);
          // The cursor stays between Buy and Exit, so up at Buy or down at Exit does nothing.
          selection--;
        }
        else if (Deadweed.Main.Control.GetPressed() == Deadweed.Main.Control.DOWN_KEY && selection < EXIT_SELECTION)
        {
          Deadweed.Main.Sound.PlaySound(Deadweed.Main.Sound.CURSOR_SOUND);
          selection++;
        }
      }
    }

    public override void Draw(SpriteBatch spriteBatch)
    {
      if (!active) return;

      if (transitionState != NO_TRANSITION)
      {
        // Window opening or closing.
        int width, height;

        // Window size scales with elapsed transition time, and the origin moves 4 per missing
        // unit; 100 ms into opening gives 22 by 12 drawn at 224, 176.
        if (transitionState == TRANSITION_IN)
        {
          width = (int)(MAIN_WINDOW_WIDTH * transitionTime / TRANSITION_LENGTH);
          height = (int)(MAIN_WINDOW_HEIGHT * transitionTime / TRANSITION_LENGTH);
        }
        else
        {
          width = (int)(MAIN_WINDOW_WIDTH * (1 - transitionTime / TRANSITION_LENGTH));
          height = (int)(MAIN_WINDOW_HEIGHT * (1 - transitionTime / TRANSITION_LENGTH));
        }

        DrawTextbox(spriteBatch, MAIN_WINDOW_X + (MAIN_WINDOW_WIDTH - width) * 4, MAIN_WINDOW_Y + (MAIN_WINDOW_HEIGHT - height) * 4, width, height, 0.75F);
      }
      else
      {
        // Standard window.
        DrawTextbox(spriteBatch, MAIN_WINDOW_X, MAIN_WINDOW_Y, MAIN_WINDOW_WIDTH, MAIN_WINDOW_HEIGHT, 0.75F);
        Deadweed.Main.Text.DrawText(spriteBatch, "Howdy pardner, wanna make a", MAIN_WINDOW_X, MAIN_WINDOW_Y, 0);
        Deadweed.Main.Text.DrawText(spriteBatch, "quick buck? Plant these here", MAIN_WINDOW_X, MAIN_WINDOW_Y, 1);
        Deadweed.Main.Text.DrawText(spriteBatch, "seeds in the grass in the park,", MAIN_WINDOW_X, MAIN_WINDOW_Y, 2);
        Deadweed.Main.Text.DrawText(spriteBatch, "and I'll buy the weeds from ya.", MAIN_WINDOW_X, MAIN_WINDOW_Y, 3);

        Deadweed.Main.Text.DrawText(spriteBatch, "Buy reefer seed (you have " + World.GetDashboard().GetToolQuantity(Dashboard.WEED_SEED_TOOL).ToString() + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, 5);
        Deadweed.Main.Text.DrawText(spriteBatch, "Sell reefer (you have " + World.GetDashboard().GetItemQuantity(Dashboard.WEED_ITEM).ToString() + ")", MAIN_WINDOW_X, MAIN_WINDOW_Y, 6);
        Deadweed.Main.Text.DrawText(spriteBatch, "Exit", MAIN_WINDOW_X, MAIN_WINDOW_Y, 7);

        if (chosenSelection == NO_SELECTION)
        {
          DrawPointer(spriteBatch, MAIN_WINDOW_X + 4, MAIN_WINDOW_X + selection * MAIN_WINDOW_HEIGHT);
        }
        else
        {
          // The prompt box shows the quantity and its total, $50 per seed when buying or $80 per
          // weed when selling.
          DrawTextbox(spriteBatch, BUY_WINDOW_X, BUY_WINDOW_Y, BUY_WINDOW_WIDTH, BUY_WINDOW_HEIGHT, 0.75F);

          Deadweed.Main.Text.DrawText(spriteBatch, "How many? " + quantity.ToString(), BUY_WINDOW_X, BUY_WINDOW_Y, 0);

          if (chosenSelection == BUY_SELECTION)
            Deadweed.Main.Text.DrawText(spriteBatch, "Total cost: $" + (quantity * WEED_SEED_COST).ToString(), BUY_WINDOW_X, BUY_WINDOW_Y, 1);
          else
            Deadweed.Main.Text.DrawText(spriteBatch, "Total profit: $" + (quantity * WEED_COST).ToString(), BUY_WINDOW_X, BUY_WINDOW_Y, 1);
        }
      }
    }

    public override bool IsActive()
    {
      return (active);
    }
  }
}
