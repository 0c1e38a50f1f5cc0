using System;

/// <summary>
/// Which parts of a transform to copy or reset: translation, rotation, scale.
/// </summary>
[Flags]
public enum TRSFlags
{
    T = 1,
    R = 2,
    S = 4,
    TRS = T | R | S
}
