
namespace GameDemo
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        public static Game1 game;
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // using disposes the game once Run returns.
            using (game = new Game1())
            {
                game.Run();
            }
        }
    }
}
