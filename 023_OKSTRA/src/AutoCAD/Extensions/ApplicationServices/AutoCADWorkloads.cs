/*
 * Flags for the AutoCAD workloads in use; Vanilla is zero, meaning no flag.
 */
namespace AutoCAD.Extensions.ApplicationServices
{
    using System;

    [Flags]
    public enum AutoCADWorkloads
    {
        Vanilla = 0,
        Civil = 1
    }
}
