/*
 * Checks the state the game is in right after start: the window size, the logged-out menu drawn
 * over the splash, and the players, districts, card textures and card buttons that LoadContent
 * puts into GlobalInfo. It then checks the shape of the district neighbour table. Each test calls
 * TestGame.Reset first, so it begins from a fresh LoadContent.
 */
using Microsoft.Xna.Framework;
using Xunit;

namespace GameDemo.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheMenuOverTheSplashWithGlobalInfoSetUp()
        {
            TestGame.Reset();
            TestGame.Update();

            Assert.Equal(950, TestGame.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.Equal(700, TestGame.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
            Assert.False(GlobalInfo.isLogined);
            Assert.Equal(0, GlobalInfo.boardType);
            // The splash, then the Create button at (380, 300) and the cursor on top.
            Color[] pixels = TestGame.Render();
            // Pixels are stored row by row, 950 wide, so the index is y * 950 + x. (10, 10) lies
            // on the splash and (470, 330) lies inside the Create button, and the two must differ.
            Assert.NotEqual(pixels[10 * 950 + 10], pixels[330 * 950 + 470]);

            Assert.Equal(3, GlobalInfo.playerList.Count);
            Assert.Same(GlobalInfo.player, GlobalInfo.playerList[0]);
            Assert.Equal(13, GlobalInfo.districts.Length);
            Assert.All(GlobalInfo.districts, d => Assert.Equal(-1, d.ownerID));
            Assert.Equal(9, GlobalInfo.texture_card.Length);
            Assert.Equal(9, GlobalInfo.texture_littlecard.Length);
            Assert.Equal(9, GlobalInfo.texture_minicard.Length);
            Assert.Equal(3, GlobalInfo.texture_bcardResult.Length);
            Assert.Equal(9, GlobalInfo.operatingBoard.cardButtonList.Count);
        }

        [Fact]
        public void DistrictsAreNeighboursBothWaysAndNeverOfThemselves()
        {
            TestGame.Reset();

            for (int i = 0; i < 13; i++)
            {
                // Rows and columns use the same 0 to 12 numbering as GlobalInfo.districts, and the
                // inner loop checks every pair in both orders.
                Assert.Equal(0, GlobalInfo.districtAdj[i, i]);
                for (int j = 0; j < 13; j++)
                    Assert.Equal(GlobalInfo.districtAdj[i, j], GlobalInfo.districtAdj[j, i]);
            }
            // Each starting district (11, 5 and 3) has land to buy next to it.
            Assert.Equal(1, GlobalInfo.districtAdj[11, 12]);
            Assert.Equal(1, GlobalInfo.districtAdj[5, 6]);
            Assert.Equal(1, GlobalInfo.districtAdj[3, 4]);
            Assert.Equal(0, GlobalInfo.districtAdj[0, 12]);
        }
    }
}
