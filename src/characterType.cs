/*
 * Char has the value 0, while Esc, Enter, BackSpace and Tab carry their ASCII control codes 27,
 * 13, 8 and 9.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace GameDemo
{
    public enum characterType
    {
        Char,
        Esc = 27,
        Enter = 13,
        BackSpace = 8,
        Tab = 9
    }
}
