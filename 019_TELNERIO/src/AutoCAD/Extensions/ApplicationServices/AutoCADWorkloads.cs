/*
 * Flags set of AutoCAD workloads; Vanilla is 0, the empty set, and Civil is bit 1.
 */
using System;

namespace AutoCAD.Extensions.ApplicationServices
{
    [Flags]
    public enum AutoCADWorkloads
    {
        Vanilla = 0,
        Civil = 1
    }
}
