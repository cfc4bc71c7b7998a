/*
 * Holds one land region of the map: its attributes, owner and texture, plus a weighted total value
 * computed once in the constructor. A point counts as inside the region only if it falls within
 * the texture's bounds and hits a pixel that is not transparent. Draw tints the texture with the
 * owner's colour. Slots for drawing markers on the region come from the parallel drawPosition and
 * isDrawed lists.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections;

namespace GameDemo
{
    class District
    {
        public Attribute attribute;     // 区域的属性值
        /// <summary>
        /// Draw treats a negative id as unowned; otherwise it uses userColor[ownerID - 1], so owner
        /// 2 is tinted with userColor[1].
        /// </summary>
        public Int32 ownerID = 0;     // 拥有者，根据userColor索引
        public float totalValue = 0;  // 总价值
        public ArrayList area = null; // 区域

        public Texture2D texture;   // 图片
        public Int32 landID;          // 区域编号(第几大块)
        private Animation animation;
        public Vector2 position;   // 位置
        private AnimationPlayer sprite;  // 动画

        /// <summary>
        /// Cached for the bounds test in isInDistrict; setTexture refreshes them whenever the
        /// texture changes.
        /// </summary>
        private int width, height;      //图片宽度、高度（方便判断鼠标是否在按钮内）
        public ArrayList drawPosition; // 显示在界面中的位置
        public ArrayList isDrawed;   // 是否显示
        public District(Int32 landID,Int32 ownerID, Texture2D texture, Attribute attribute)
        {
            this.landID = landID;
            this.ownerID = ownerID;
            this.texture = texture;
            this.attribute = attribute;
            drawPosition = new ArrayList();
            isDrawed = new ArrayList();
            width = texture.Width;
            height = texture.Height;
            position = Vector2.Zero;
            CountResult();
        }

        /// <summary>
        /// Hands out the first unused draw slot and marks it used. drawPosition and isDrawed are
        /// parallel lists that share indexes. Returns (-1,-1) once every slot is taken.
        /// </summary>
        public Vector2 getDrawPosition()
        {
            for (int i = 0; i < isDrawed.Count; i++)
            {
                if (!(Boolean)isDrawed[i])
                {
                    isDrawed[i] = true;
                    return (Vector2)drawPosition[i];
                }
            }
            return new Vector2(-1,-1);
        }
        public bool isInDistrict(Vector2 point)
        {
            // Strict comparisons leave the border pixels out, and the box check runs first so that
            // GetData is only asked for a pixel inside the texture.
            if (point.X < this.position.X + width && point.X > this.position.X &&
                point.Y < this.position.Y + height && point.Y > this.position.Y)
            {
                Color[] ArrayColor0 = new Color[1];
                // Reads one pixel at the local coordinate: with position (100,50), point (130,75)
                // reads texture pixel (30,25).
                texture.GetData(0, new Rectangle((int)(point.X - position.X), (int)(point.Y - position.Y), 1, 1), ArrayColor0, 0, 1);

                // 判断是否点击到透明区域
                if (ArrayColor0[0].A != 0)
                    return true;

            }
            return false;
        }
        public void setTexture(Texture2D texture)
        {
            this.texture = texture;
            width = texture.Width;
            height = texture.Height;
        }
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            if (ownerID < 0)
                spriteBatch.Draw(texture, this.position, Color.White);
            else
                spriteBatch.Draw(texture,this.position,GlobalInfo.userColor[ownerID - 1]);
        }
        public void Update(GameTime gameTime)
        {
        }
        /// <summary>
        /// 计算区域的各项属性综合属性
        /// </summary>
        public void CountResult() 
        {
            // 各属性值相应的权重
            float weightEcology = 0.3f;
            float weightEconomy = 0.5f;
            float weightEnergy = 0.2f;
            // The weights add up to 1, so ecology 10, economy 20 and energy 5 give 3 + 10 + 1 =
            // 14; totalValue is not updated by later changes to attribute unless this is called
            // again.
            this.totalValue = this.attribute.Ecology * weightEcology +
                this.attribute.Economy * weightEconomy +
                this.attribute.Energy * weightEnergy;
        }
    }

 

}
