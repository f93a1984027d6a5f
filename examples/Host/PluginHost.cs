// The host example's engine: loads plug-in assemblies as AutoCAD does at start (creates each IExtensionApplication and
// calls Initialize) and runs commands by their global [CommandMethod] name on an instance of their class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;

namespace Host
{
    public class PluginHost
    {
        private readonly Dictionary<string, MethodInfo> _commands = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();
        private readonly List<IExtensionApplication> _applications = new List<IExtensionApplication>();
        private static readonly List<string> probeDirectories = new List<string>();

        static PluginHost()
        {
            // The host plays Civil 3D: its object model is loaded before a drawing opens.
            Assembly.Load("AeccDbMgd");
            // ... and Map 3D: its map layers are kept in the drawing too.
            Assembly.Load("Autodesk.Map.Platform");
            // A plug-in's references (the shared libraries, NuGet packages) are found beside it; an assembly that is
            // already loaded is used again, so every plug-in sees the same stand-in types.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
            {
                var name = new AssemblyName(e.Name).Name;
                var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
                if (loaded != null) return loaded;
                foreach (var dir in probeDirectories)
                {
                    var path = Path.Combine(dir, name + ".dll");
                    if (File.Exists(path)) return Assembly.LoadFrom(path);
                }
                return null;
            };
        }

        public IReadOnlyCollection<string> Commands => _commands.Keys;

        /// <summary>Opens a drawing file into a new, active document.</summary>
        public Document Open(string drawing) => Application.DocumentManager.Open(Path.GetFullPath(drawing));

        /// <summary>Loads a plug-in assembly: its extension applications are created and initialised, its commands registered.</summary>
        public Assembly Load(string assemblyPath)
        {
            var path = Path.GetFullPath(assemblyPath);
            var dir = Path.GetDirectoryName(path);
            if (!probeDirectories.Contains(dir)) probeDirectories.Add(dir);
            var name = AssemblyName.GetAssemblyName(path).Name;
            var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name) ?? Assembly.LoadFrom(path);
            var types = LoadableTypes(assembly);

            var declared = assembly.GetCustomAttributes(typeof(ExtensionApplicationAttribute), false).Cast<ExtensionApplicationAttribute>().Select(a => a.Type).ToList();
            var appTypes = declared.Count > 0 ? declared : types.Where(t => typeof(IExtensionApplication).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null).ToList();
            foreach (var type in appTypes)
            {
                var app = (IExtensionApplication)Activator.CreateInstance(type);
                _applications.Add(app);
                app.Initialize();
            }

            var commandClasses = assembly.GetCustomAttributes(typeof(CommandClassAttribute), false).Cast<CommandClassAttribute>().Select(a => a.Type).ToList();
            foreach (var type in commandClasses.Count > 0 ? commandClasses : types)
                foreach (var method in Methods(type))
                    foreach (CommandMethodAttribute attribute in CommandAttributes(method))
                        _commands[attribute.GlobalName] = method;
            return assembly;
        }

        /// <summary>A type's own methods; a type whose method signatures name WPF types (absent under Mono) has none here.</summary>
        private static MethodInfo[] Methods(Type type)
        {
            try { return type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly); }
            catch (TypeLoadException) { return new MethodInfo[0]; }
        }

        /// <summary>A method's command attributes; a method whose signature names a WPF type (absent under Mono) is none.</summary>
        private static object[] CommandAttributes(MethodInfo method)
        {
            try { return method.GetCustomAttributes(typeof(CommandMethodAttribute), false); }
            catch (FileNotFoundException) { return new object[0]; }
        }

        /// <summary>The types of an assembly that load here; types that need WPF (absent under Mono) are passed over.</summary>
        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            return types.Where(Loads).ToList();
        }

        /// <summary>A type with a field of a WPF type (e.g. a closure holding a dialog) fails once its layout is needed.</summary>
        private static bool Loads(Type type)
        {
            try { _ = typeof(IExtensionApplication).IsAssignableFrom(type); return true; }
            catch (TypeLoadException) { return false; }
        }

        /// <summary>Runs a command by its global name, as typed on AutoCAD's command line; commands it queues run after it.</summary>
        public void Run(string command)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (!_commands.TryGetValue(command.Trim(), out var method))
            {
                doc?.Editor.WriteMessage($"\nUnknown command \"{command.Trim().ToUpperInvariant()}\".  Press F1 for help.\n");
                return;
            }
            doc?.Editor.WriteMessage("\nCommand: " + command.Trim().ToUpperInvariant() + "\n");
            object target = null;
            if (!method.IsStatic && !_instances.TryGetValue(method.DeclaringType, out target))
                _instances[method.DeclaringType] = target = Activator.CreateInstance(method.DeclaringType, true);
            doc?.RaiseCommandWillStart(method.Name);
            try
            {
                method.Invoke(target, null);
                doc?.RaiseCommandEnded(method.Name);
            }
            catch (TargetInvocationException e)
            {
                doc?.RaiseCommandCancelled(method.Name);
                throw e.InnerException ?? e;
            }
            while (doc != null && doc.PendingCommands.Count > 0)
                foreach (var next in doc.PendingCommands.Dequeue().Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    if (_commands.ContainsKey(next.TrimStart('_', '.'))) Run(next.TrimStart('_', '.'));
        }

        /// <summary>Calls Terminate on the extension applications, as AutoCAD does when it closes.</summary>
        public void Terminate()
        {
            foreach (var app in _applications) app.Terminate();
            _applications.Clear();
        }
    }
}
