// The host example: `mono Host.exe <drawing> [plug-in.dll …] [--out <drawing>]`, then commands and their answers on
// standard input, one a line (see Editor in stubs/AutoCAD for the answers' forms). The drawing is saved at the end.
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Usage errors exit with 2, apart from the 1 used for exceptions.
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Host.exe <drawing> [plug-in.dll ...] [--out <drawing>]");
                return 2;
            }
            string output = null;
            var plugins = new List<string>();
            // Arguments after the drawing: "--out" takes the next one as the output path, and
            // anything else is a plug-in. For example, "a.dwg p.dll --out b.dwg" gives plugins
            // [p.dll] and output b.dwg. A trailing "--out" with no value is added as a plug-in.
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--out" && i + 1 < args.Length) output = args[++i];
                else plugins.Add(args[i]);
            }

            var host = new PluginHost();
            int exitCode = 0;
            try
            {
                // The drawing opens before any plug-in loads, so each Initialize runs with an
                // active document.
                var doc = host.Open(args[0]);
                foreach (var plugin in plugins) host.Load(plugin);
                Application.RaiseIdle();
                // Prompts raised inside commands read their answers from the same stream, so a
                // command's answers are the lines that follow it.
                Editor.Input = Console.In;
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    // Blank lines and lines starting with # are skipped.
                    if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                    try { host.Run(line); }
                    catch (Exception e)
                    {
                        // A failing command is reported and sets exit code 1, but later lines
                        // still run and the drawing is still saved.
                        Console.WriteLine("\nUnhandled exception in " + line.Trim() + ": " + e);
                        exitCode = 1;
                    }
                }
                host.Terminate();
                // Extensions are terminated before saving. Without --out, the drawing overwrites
                // its own file.
                doc.Database.SaveAs(output ?? doc.Database.Filename, DwgVersion.Current);
                Console.WriteLine("\nDrawing saved: " + (output ?? doc.Database.Filename));
            }
            catch (Exception e)
            {
                // A failure in opening, loading, terminating or saving returns 1 at once, with
                // nothing saved.
                Console.WriteLine("\nUnhandled exception: " + e);
                return 1;
            }
            return exitCode;
        }
    }
}
