/*
 * Framework enums for game states, game modes, and message box buttons whose power-of-two values
 * combine as flags.
 */
using System;

namespace LorvaTor
{
    public enum eGameState
    {
        None,
        Ready,
        Playing,
        Paused,
        PreOver,
        GameOver,
        Finished
    }

    public enum eGameMode
    {
        Default
    }

    [Flags]
    public enum eMessageBoxButtons
    {
        Ok = 1,
        Yes = 2,
        No = 4,
        Next = 8
    }
}
