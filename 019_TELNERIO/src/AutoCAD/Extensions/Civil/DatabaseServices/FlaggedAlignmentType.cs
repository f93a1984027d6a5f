/*
 * Bit flags for filtering alignment kinds. Each member is a distinct power of two, so kinds
 * combine with |, and All sets all five bits (31).
 */
using System;

namespace AutoCAD.Extensions.Civil.DatabaseServices
{
    [Flags]
    public enum FlaggedAlignmentType
    {
        Centerline = 1,
        Offset = 2,
        CurbReturn = 4,
        Utility = 8,
        Rail = 16,
        All = Centerline | Offset | CurbReturn | Utility | Rail
    }
}
