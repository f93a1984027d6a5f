using System.Collections.Generic;
using System.Xml.Serialization;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace SightDistances.Model;

public partial class CreateBandsModel
{
    private ObjectId<Alignment> _alignmentId;
    private ObjectId<Profile> _profileId;

    /// <summary>The chosen alignment.</summary>
    [XmlIgnore]
    public Alignment Alignment => AlignmentId.Object;

    /// <summary>The band styles of the drawing, with those imported from a style drawing.</summary>
    [XmlIgnore]
    public List<BandStyleData> StylesList => BandStyleData.GetAllStyles();
}
