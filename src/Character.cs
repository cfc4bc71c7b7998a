/*
 * Carries one captured key press: its kind, the character it typed, and a flag that a consumer
 * sets once it has handled the entry so it is not applied twice.
 */
namespace GameDemo
{
    public class Character
    {
        private bool bUsed;
        public bool IsUsed
        {
            get { return bUsed; }
            set { bUsed = value; }
        }
        private characterType type;
        public characterType CharacterType
        {
            get { return type; }
            set { type = value; }
        }
        private char chars;
        public char Chars
        {
            get { return chars; }
            set { chars = value; }
        }
    }
}
