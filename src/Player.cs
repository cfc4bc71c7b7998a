/*
 * Keeps one player's identity, avatar, owned districts, cards and running totals of ecology,
 * economy, energy and score. AddDistrict and DeleteDistrict change the totals step by step from
 * GlobalInfo.districts, while UpdateData rebuilds them from the owned ids, so GlobalInfo.districts
 * must be filled first. Draw places the avatar at position and writes name with GlobalInfo.sfx,
 * which must also exist.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
namespace GameDemo
{
    class Player
    {
        public int id;//玩家ID
        public String name;//玩家姓名
        public int width;
        public int height;
        public Vector2 position;

        private Texture2D texture;// 纹理
        private Animation animation;// 动画
        private AnimationPlayer sprite;// 精灵类
        public System.Collections.ArrayList ownLandIDArray = new System.Collections.ArrayList(); // 玩家拥有的地区ID的数组
        public int ownLandNum = 0;
        public System.Collections.ArrayList buildCardList = new System.Collections.ArrayList();
        public System.Collections.ArrayList actionCardList = new System.Collections.ArrayList();
        /// <summary>
        /// Holds nine counts, the same number as the CardType values before ACTION.
        /// </summary>
        public int[] CardNum = new int[9];
        public float ecology = 0.0f;
        public float economy = 0.0f;
        public float energy = 0.0f;
        public float score = 0.0f;
        public Player()
        {
        }


        public Player(Texture2D texture,int id)
        {
            this.id = id;
            this.texture = texture;
            animation = new Animation(texture, 0.1f, true);
            width = texture.Width;
            height= texture.Height;
            
        }

        public void setTexture(Texture2D texture)
        {
            this.texture = texture;
            width = texture.Width;
            height = texture.Height;
            // The animation's texture is swapped too, so animation must already exist, and only
            // the two-argument constructor creates it.
            this.animation.Texture = this.texture;
        }

        public void Draw(GameTime gameTime,SpriteBatch spriteBatch)
        {
                spriteBatch.Draw(texture, position, Color.White);
                // The name is drawn 2 pixels right of the avatar's left edge and 10 pixels above
                // its bottom, for example at (727, 590) for a 70-pixel-high avatar at (725, 530).
                spriteBatch.DrawStringX(GlobalInfo.sfx, name, new Vector2(position.X + 2, position.Y + texture.Height - 10), Color.Black);
        }

        public void Update(GameTime gameTime)
        {
        }

        /// <summary>
        /// Tests the point against the player's own rectangle with strict comparisons, so the
        /// border is outside: with position (5, 55) and width 60, X = 5 and X = 65 fail while X = 6
        /// passes.
        /// </summary>
        public Boolean isInDistrict(Vector2 point)
        {
            if (point.X < this.position.X + this.width && point.X > this.position.X
                && point.Y < this.position.Y + this.height && point.Y > this.position.Y)
            {
                   return true;
            }
            return false ;
        }


        /// <summary>
        /// A landID that is already owned is ignored, so no district is counted twice; otherwise
        /// its ecology, economy, energy and totalValue are added. landID must index
        /// GlobalInfo.districts, which init sizes to 0 to 12.
        /// </summary>
        public void AddDistrict(int landID)
        {
            for (int i = 0; i < this.ownLandIDArray.Count; i++)
                if ((int)this.ownLandIDArray[i] == landID)
                    return;
            this.ownLandIDArray.Add(landID);
            this.ownLandNum++;
            ecology += GlobalInfo.districts[landID].attribute.Ecology;
            economy += GlobalInfo.districts[landID].attribute.Economy;
            energy += GlobalInfo.districts[landID].attribute.Energy;
            score += GlobalInfo.districts[landID].totalValue;
        }

        /// <summary>
        /// Only the first matching entry is removed, and the district's current values are
        /// subtracted; if they changed after AddDistrict, the totals stay off until UpdateData
        /// runs.
        /// </summary>
        public void DeleteDistrict(int landID)
        {
            for (int i = 0; i < this.ownLandIDArray.Count; i++)
                if ((int)this.ownLandIDArray[i] == landID)
                {
                    this.ownLandIDArray.RemoveAt(i);
                    this.ownLandNum--;
                    ecology -= GlobalInfo.districts[landID].attribute.Ecology;
                    economy -= GlobalInfo.districts[landID].attribute.Economy;
                    energy -= GlobalInfo.districts[landID].attribute.Energy;
                    score -= GlobalInfo.districts[landID].totalValue;
                    return;
                }
        }

        /// <summary>
        /// Rebuilds the totals from scratch, which is needed after district attributes or values
        /// change; with the attributes init gives, owning districts 2 and 3 yields economy 0 + 1 =
        /// 1 and ecology 2.
        /// </summary>
        public void UpdateData()
        {
            ecology = 0.0f;
            economy = 0.0f;
            energy = 0.0f;
            score = 0.0f;
            foreach (int item in this.ownLandIDArray)
            {
                ecology += GlobalInfo.districts[item].attribute.Ecology;
                economy += GlobalInfo.districts[item].attribute.Economy;
                energy += GlobalInfo.districts[item].attribute.Energy;
                score += GlobalInfo.districts[item].totalValue;
            }
        }
    }
}
