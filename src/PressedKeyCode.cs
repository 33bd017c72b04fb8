/*
 * A serializable set of eight named control inputs for speed, movement and turning presses.
 */
using System;

[Serializable]
public enum PressedKeyCode
{
    SpeedUpPressed,
    SpeedDownPressed,
    ForwardPressed,
    BackPressed,
    LeftPressed,
    RightPressed,
    TurnLeftPressed,
    TurnRightPressed
}
