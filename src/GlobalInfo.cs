using System.Net.Sockets;
using System.Windows.Forms;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

using Utility;


using Nuclex;


namespace GameDemo
{
    enum Step2State
    {
        Idle,
        BuildCardChosen,
        /// <summary>
        /// An explicit 2 equals its implicit value and keeps it fixed if entries are reordered.
        /// </summary>
        ActionCardChosen =2
    }
}

namespace Nuclex
{
    /// <summary>
    /// Win32 message codes; they must match the Windows values for IME context and input-language
    /// change.
    /// </summary>
    public static class WindowMessage
    {
        // 输入法相关消息
        public const int ImeSetContext = 0x0281;
        public const int InputLanguageChange = 0x0051;
    }
}
