/*
 * These are bit flags that combine, so Duplicates|ConflictGame is 5.
 */
using System;

namespace ModConflictDetector.Model
{
    [Flags]
    public enum ConflictTypeModEnum
    {
        None = 0,
        Duplicates = 1,
        ConflictMod = 2,
        ConflictGame = 4
    }
}
