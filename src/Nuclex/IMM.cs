using System;
using System.Runtime.InteropServices;

namespace Nuclex
{
    /// <summary>
    /// Simple P/Invoke wrapper for the Windows IMM API.
    /// </summary>
    sealed class IMM
    {
        /// <summary>
        /// Get the IMM context associated with a window.
        /// </summary>
        /// <param name="hWnd">Window for which the IMM context will be retrieved.</param>
        /// <returns>The IMM context associated with the window.</returns>
        [DllImport(@"imm32.dll", EntryPoint = "ImmGetContext", CharSet = CharSet.Auto)]
        public static extern IntPtr ImmGetContext(IntPtr hWnd);

        /// <summary>Assiociate an IMM context with a different window.</summary>
        /// <param name="hWnd">Window with which the IMM context will be associated.</param>
        /// <param name="hIMC">IMM context to associate with the window.</param>
        /// <returns>The old IMM context that was associated with the window.</returns>
        /// <remarks>
        ///   This is somewhat black magic... you can pass an IntPtr.Zero for the input
        ///   context and get back the current (active) IMM context. By passing in a
        ///   window handle, you lose any association of an IMM context to that window,
        ///   even if you re-associate the old IMM context afterwards. And finally, if you
        ///   obtain and re-associate your own IMM context with the window that had none,
        ///   you're gonna leak a handle.
        /// </remarks>
        [DllImport(@"imm32.dll", EntryPoint = "ImmAssociateContext", CharSet = CharSet.Auto)]
        public static extern IntPtr ImmAssociateContext(IntPtr hWnd, IntPtr hIMC);

    } // class IMM
}
