using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameDemo
{
    /// <summary>
    /// Nine byte-sized values, from ForestCard at 0 to PowerCard at 8, then ACTION, the type of a
    /// placeholder card until received bytes set the real one.
    /// </summary>
    enum CardType : byte
    {
        ForestCard,//种植树木卡
        ManufacturingCard,//工厂卡
        PowerStationCard,//电厂卡
        BuyLandCard,//占领区域卡
        SupportCard,//额外物资卡
        ResourceTransferCard,//资源交换卡

        MoneyCard,//金钱卡
        CarbonCard,//碳点排放卡
        PowerCard,
        ACTION
    }
}
