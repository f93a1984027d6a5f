using Oklabi.NET.Wrapper.Models.Daten;
using Oklabi_NET;
using System.Collections.Generic;

namespace Oklabi.NET.Wrapper
{
    /// <summary>The OKSTRA objects to write, for one schema version and one state's catalogue version.</summary>
    public class Database
    {
        private readonly Version _version;
        private readonly FblVersion _fblVersion;
        private readonly List<OkstraObject> _objects = new List<OkstraObject>();

        public Database(Version version, FblVersion fblVersion)
        {
            _version = version;
            _fblVersion = fblVersion;
        }

        public void Add(OkstraObject okstraObject)
        {
            if (!_objects.Contains(okstraObject))
                _objects.Add(okstraObject);
        }

        /// <summary>The objects as an Oklabi data set, relations filled on both sides.</summary>
        public Datenbestand Datenbestand => DatenMapper.ToDatenbestand(_objects, _version, _fblVersion);
    }

    public class InputData
    {
        /// <summary>Path of the OKSTRA file to read.</summary>
        public string DateiEingabe { get; set; }
    }
}
