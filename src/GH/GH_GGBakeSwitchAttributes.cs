/*
 * Draws the bake parameter as a two-part button: a white capsule holding the nickname and, on its
 * right, a black capsule carrying the bake icon and the output grip. Layout sets Bounds from the
 * nickname width. PrepareForRender builds both capsules lazily from those bounds, and ExpireLayout
 * disposes them so that the next render rebuilds them. A left double-click bakes, then expires the
 * layout and the solution.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using Grasshopper.GUI.Canvas;
using Grasshopper.GUI;


namespace DALSALIO.GH
{
   /// <summary>
   /// Class that describes the logic and appearance of a GGbake panel.
   /// </summary>
   public class  GH_GGBakeSwitchAttributes : GH_Attributes<GH_GGBakeStructure>
   {
      /// <summary>
      /// Fixed width of the right-hand switch capsule; Layout adds it to the name width and
      /// PrepareForRender takes it away again.
      /// </summary>
      private const Int32 mSwitchWidth = 40;
      protected GH_Capsule mNameCapsule;
      protected GH_Capsule mSwitchCapsule;

      /// <summary>
      /// No input grip, since the parameter takes no wires in.
      /// </summary>
      public override bool HasInputGrip { get { return false; } }
      public override bool TooltipEnabled { get { return false; } }

      public GH_GGBakeSwitchAttributes(GH_GGBakeStructure owner) : base(owner)
      {
         base.PerformLayout();
      }

      public override void ExpireLayout()
      {
         base.ExpireLayout();
         // Disposing and nulling the capsules is what makes PrepareForRender recreate them from
         // the current Bounds; without it a moved or renamed object would keep drawing its old
         // capsules.
         if (mNameCapsule != null)
         {
            mNameCapsule.Dispose();
            mNameCapsule = null;
         }
         if (mSwitchCapsule != null)
         {
            mSwitchCapsule.Dispose();
            mSwitchCapsule = null;
         }
      }

      protected override void Layout()
      {
         SizeF s = GH_FontServer.MeasureString(Owner.NickName, GH_FontServer.Standard);
         // Width is the text width plus 10, at least 20, plus the 40-unit switch; for example,
         // text 50 wide gives 60 + 40 = 100 by 20.
         Bounds = new RectangleF(Pivot.X, Pivot.Y, Math.Max(20f, s.Width + 10f) + mSwitchWidth, 20f);
      }

      public override GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e)

      {
         if (e.Button == MouseButtons.Left)
         {
            Owner.bake();
            // Expiring the layout forces fresh capsules; ExpireSolution(true) then recomputes so
            // downstream objects update.
            ExpireLayout();
            Owner.ExpireSolution(true);
            return GH_ObjectResponse.Handled;
         }
         return GH_ObjectResponse.Ignore;
      }

      protected override void PrepareForRender(GH_Canvas iCanvas)
      {

         if (mNameCapsule == null)
         {
            RectangleF rGrip = Bounds;
            // mNameCapsule is the text capsule showing the buttons text
            rGrip.Width -= mSwitchWidth;
            // The capsules are drawn 26 high even though Bounds is only 20 high.
            rGrip.Height = 26f;
            mNameCapsule = GH_Capsule.CreateTextCapsule(rGrip, rGrip, GH_Palette.White, Owner.NickName);
         }
         if (mSwitchCapsule == null)
         {
            RectangleF rGrip = Bounds;
            // mSwitchCapsule is the capsule showing the switch itself
            rGrip.X = rGrip.Right - mSwitchWidth;
            rGrip.Width = mSwitchWidth;
            rGrip.Height = 26f;
            mSwitchCapsule = GH_Capsule.CreateCapsule(rGrip, GH_Palette.Black);
            // The output grip sits on the switch capsule at the height of OutputGrip, so wires
            // leave from the switch.
            mSwitchCapsule.AddOutputGrip(OutputGrip.Y);
         }
      }
      protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
      {
         if (channel == GH_CanvasChannel.Objects)
         {
            RectangleF rec = Bounds;
            // Drawing is skipped when Bounds, grown by 10, lies outside the visible viewport.
            if (!canvas.Viewport.IsVisible(ref rec, 10f))
            {
               return;
            }
            // render the name capsule
            mNameCapsule.Render(canvas.Graphics, Selected, Owner.Locked, true);

            // render the switch named capsule
            mSwitchCapsule.Render(canvas.Graphics, Selected, Owner.Locked, false);
            // The icon is drawn only when the zoom is above 0.4.
            if (canvas.Viewport.Zoom > 0.4d)
            {
               Rectangle r = new Rectangle();
               r.Width = 24;
               r.Height = 24;
               // Centres the 24-pixel icon in the switch: with a width of 40 the offset is (40 -
               // 24) / 2 = 8, placed 1 below the top.
               r.X = mSwitchCapsule.Box.X + (mSwitchCapsule.Box.Width - 24) / 2;
               r.Y = mSwitchCapsule.Box.Y + 1;
               canvas.Graphics.DrawImage(GH.ggGH.mBake, r);
            }
         }

      }

   } // end CLASS
}
