/*
 * Four values for the pressed and released states of the left and right mouse buttons.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GameDemo
{
    public enum MyMouseState
    {
        LeftButtonPressed, 
        LeftButtonReleased,
        RightButtonPressed,
        RightButtonReleased
    }
}
