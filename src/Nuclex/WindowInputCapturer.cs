using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using GameDemo;

namespace Nuclex
{
    /// <summary>
    /// Collects the characters typed into the game window. The input screens read myCharacters,
    /// mark what they have handled as used and clear the list while no box has focus.
    /// </summary>
    public class WindowInputCapturer
    {
        public static List<Character> myCharacters = new List<Character>();

        public WindowInputCapturer(IntPtr handle, Game game)
        {
            game.Window.TextInput += OnTextInput;
        }

        void OnTextInput(object sender, TextInputEventArgs e)
        {
            Character c = new Character();
            c.Chars = e.Character;
            // Enter, BackSpace, Tab and Esc arrive as their control codes, which characterType
            // uses as values; everything else is a plain character.
            switch ((characterType)e.Character)
            {
                case characterType.Enter:
                case characterType.BackSpace:
                case characterType.Tab:
                case characterType.Esc:
                    c.CharacterType = (characterType)e.Character;
                    break;
                default:
                    c.CharacterType = characterType.Char;
                    break;
            }
            myCharacters.Add(c);
        }
    }
}
