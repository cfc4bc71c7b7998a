/*
 * Lets the player pick two lands on the map: first a source land they own, then a destination land
 * adjacent to it. OnClickMap moves OperatingStatus from Ready to SelSource to SelDestination,
 * using the hovered land and colour type that Update computes each frame; reaching SelDestination
 * sets IsEnd. Draw highlights the hovered and chosen lands, then draws the parent step's card mark
 * and mouse card and a prompt by the cursor.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameDemo
{
    class SupportOperatingBoard
    {
        /// <summary>
        /// Starts true; setting IsEnd to false clears both chosen lands and returns the board to
        /// Ready.
        /// </summary>
        private bool bEnd = true;
        public bool IsEnd
        {
            get { return bEnd; }
            set
            {
                bEnd = value;
                if (!bEnd) InitData();
            }
        }

        public enum OperatingType
        {
            Ready,
            SelSource,
            SelDestination
        }

        private OperatingType nType = OperatingType.Ready;
        public OperatingType OperatingStatus
        {
            get { return nType; }
        }

        private int sourceLandID = -1;
        public int SourceLandID
        {
            get { return sourceLandID; }
        }
        private int destinationLandID = -1;
        public int DestinationLandID
        {
            get { return destinationLandID; }
        }

        private SpriteFont font;

        private int nMouseLandID;
        private DistrctColorType mouseLandColorType;

        private Step2 parentStep;

        public SupportOperatingBoard(Step2 parentStep)
        {
            this.parentStep = parentStep;
            font = GlobalInfo.content.Load<SpriteFont>("Font");
            InitData();
        }

        public void Update(GameTime gameTime)
        {
            nMouseLandID = GetMouseLandID(GlobalInfo.mouse.Position);
            // When the cursor is over no land, mouseLandColorType keeps its last value, but
            // OnClickMap and Draw ignore it because nMouseLandID is -1.
            if (nMouseLandID >= 0)
            {
                if (CanLocateCard(nMouseLandID)) mouseLandColorType = DistrctColorType.MO_CanLocate;
                else mouseLandColorType = DistrctColorType.MO_CannotLocate;
            }
        }
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (nMouseLandID >= 0)
            {
                District district = GlobalInfo.districts[nMouseLandID];
                if (district != null)
                {
                    Color color;
                    if (mouseLandColorType == DistrctColorType.MO_CanLocate) color = Color.GreenYellow;
                    else color = Color.Red;
                    spriteBatch.Draw(district.texture, district.position, new Rectangle(0, 0, district.texture.Width, district.texture.Height), color);
                }
            }
            // sourceLandID is always set in this state, because OnClickMap assigns it in the same
            // step that enters SelSource.
            if (nType == OperatingType.SelSource)
            {
                District district = GlobalInfo.districts[sourceLandID];
                Color color = Color.SpringGreen;
                spriteBatch.Draw(district.texture, district.position, new Rectangle(0, 0, district.texture.Width, district.texture.Height), color);
            }

            parentStep.DrawCardMark(gameTime, spriteBatch);
            parentStep.DrawMouseCard(gameTime, spriteBatch);
            DrawMessage(gameTime, spriteBatch);
        }

        private void InitData()
        {
            nType = OperatingType.Ready;
            sourceLandID = -1;
            destinationLandID = -1;
            nMouseLandID = -1;
        }

        public void OnClickMap(object obj, EventArgs e)
        {
            // A click off every land, or on a land that fails CanLocateCard, leaves the state
            // unchanged; in SelDestination, clicks do nothing until IsEnd is set to false.
            if (nMouseLandID < 0) return;
            if (nType == OperatingType.Ready)
            {
                if (mouseLandColorType == DistrctColorType.MO_CanLocate)
                {
                    nType = OperatingType.SelSource;
                    sourceLandID = nMouseLandID;
                }
            }
            else if (nType == OperatingType.SelSource)
            {
                if (mouseLandColorType == DistrctColorType.MO_CanLocate)
                {
                    nType = OperatingType.SelDestination;
                    destinationLandID = nMouseLandID;
                    bEnd = true;
                }
            }
        }
        /// <summary>
        /// The rule depends on the current state. In Ready, a land qualifies if the current player
        /// owns it; in SelSource, it must have a nonzero districtAdj entry with the source; in
        /// SelDestination, nothing qualifies.
        /// </summary>
        public bool CanLocateCard(int landID)
        {
            District d = GlobalInfo.districts[landID];
            if (nType == OperatingType.Ready)
            {
                if (d.ownerID != GlobalInfo.player.id) return false;
                else return true;
            }
            else if (nType == OperatingType.SelSource)
            {
                if (GlobalInfo.districtAdj[landID,sourceLandID] == 0) return false;
                else return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the landID of the first district in GlobalInfo.districts that contains the
        /// point, or -1; callers then use that id as an index into the same array.
        /// </summary>
        private int GetMouseLandID(Vector2 pos)
        {
            foreach (District district in GlobalInfo.districts)
            {
                if (district.isInDistrict(pos)) return district.landID;
            }
            return -1;
        }

        private void DrawMessage(GameTime gameTime, SpriteBatch spriteBatch)
        {
            Vector2 pos = GlobalInfo.mouse.Position;
            // The prompt sits 30 pixels above the cursor, and no prompt is drawn once the
            // destination is chosen.
            if (nType == OperatingType.Ready)
            {
                spriteBatch.DrawString(font, "Please Select the source land!", new Vector2(pos.X, pos.Y - 30), Color.Red);
            }
            else if (nType == OperatingType.SelSource)
            {
                spriteBatch.DrawString(font, "Please Select the destination land!", new Vector2(pos.X, pos.Y - 30), Color.Red);
            }
        }

    }
}
