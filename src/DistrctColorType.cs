/*
 * Names three district colour states, Ready, MO_CanLocate and MO_CannotLocate, numbered 0 to 2.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameDemo
{
    public enum DistrctColorType
    {
        Ready,
        MO_CanLocate,
        MO_CannotLocate
    }
}
