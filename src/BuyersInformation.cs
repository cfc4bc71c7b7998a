/*
 * Records one buyer's id and card counts and folds them into a weighted Result, using the same
 * 0.5/0.3/0.2 weights as an action-card mark.
 */
namespace GameDemo
{
    class BuyersInformation
    {
        public const float moneyRate = 0.5f;
        public const float ecologyRate = 0.3f;
        public const float energyRate = 0.2f;
        public int BuyerID;
        public int moneyCardNum;
        public int ecologyCardNum;
        public int energyCardNum;
        public float Result;

        /// <summary>
        /// For example, 1 money, 2 ecology and 3 energy cards give 0.5 + 0.6 + 0.6 = 1.7.
        /// </summary>
        public void CountResult()
        {
            Result = moneyCardNum * moneyRate + ecologyCardNum * ecologyRate + energyCardNum * energyRate;
        }

        public BuyersInformation()
        {
            this.BuyerID = 0;
            this.moneyCardNum = 0;
            this.ecologyCardNum = 0;
            this.energyCardNum = 0;
            this.Result = 0;
        }
        /// <summary>
        /// Result stays 0 until CountResult is called.
        /// </summary>
        public BuyersInformation(int buyerId)
        {
            this.BuyerID = buyerId;
            this.moneyCardNum = 0;
            this.energyCardNum = 0;
            this.ecologyCardNum = 0;
            this.Result = 0;
        }
    }
}
