/*
 * Holds per-land competition totals as parallel arrays of length landNum, one slot per land, for
 * supporting card counts, results and the best buyer.
 */
namespace GameDemo
{
    class CompeteInformation
    {
        public int[] supportEcologyCards;
        public int[] supportEnergyCards;
        public int[] supportMoneyCards;
        public float[] supportResults;
        public BuyersInformation[] bestBuyers;

        public CompeteInformation(int landNum)
        {
            supportEcologyCards = new int[landNum];
            supportEnergyCards = new int[landNum];
            supportMoneyCards = new int[landNum];
            supportResults = new float[landNum];
            bestBuyers = new BuyersInformation[landNum];
            // Every slot gets an empty BuyersInformation, so no bestBuyers entry is null after
            // construction.
            for (int i = 0; i < landNum; ++i)
            {
                bestBuyers[i] = new BuyersInformation();
            }
        }
    }
}
