namespace TELNERIO.ModifyPipeNetwork
{
    using System.Collections.Generic;

    using Autodesk.AutoCAD.DatabaseServices;

    using DataObjectId = AutoCAD.Extensions.DatabaseServices.ObjectId<Autodesk.Civil.DatabaseServices.Surface>;

    public partial class NetWorkData
    {
        private KeyValuePair<ObjectId, string> _selectedNetworkId;
        private List<KeyValuePair<ObjectId, string>> _allPipes;
        private List<KeyValuePair<ObjectId, string>> _allStructures;
        private KeyValuePair<ObjectId, string>? _startStructureId;
        private KeyValuePair<ObjectId, string>? _endStructureId;
        private KeyValuePair<ObjectId, string>? _selectedPipeId;
        private DataObjectId _dGM_BestandID;
        private DataObjectId _dGM_PlanungID;

        /// <summary>Pipes of the chain between start and end structure.</summary>
        public List<ObjectId> ListNetworkPipIds { get; set; }

        /// <summary>Structures of the chain between start and end structure; null when none were gathered.</summary>
        public List<ObjectId> ListNetworkStructureIds { get; set; }

        /// <summary>Surfaces of the drawing by id and name.</summary>
        public Dictionary<ObjectId, string> AllSurfaces { get; set; }
    }
}
