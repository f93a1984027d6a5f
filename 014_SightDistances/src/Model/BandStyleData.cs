/*
 * Wraps Civil 3D profile-view profile data band styles in read-only snapshots of name, object id,
 * band height, text box width and the layer of the plan Header display style. Two static factories
 * fill the private fields through object initializers. GetBandStyles reads the active Civil
 * document and sorts by name. GetBandStylesFromDatabase reads another database, exports each style
 * into a destination database and keeps collection order. Both call GetObject on each ObjectId,
 * which needs a transaction open around the call.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;


namespace SightDistances.Model
{
    public partial class BandStyleData
    {
        /// <summary>
        /// These fields are set only by the factory methods below; an instance from the bare
        /// constructor keeps null strings and zero sizes.
        /// </summary>
        private string _bandStyleName;
        private double _bandHeight;
        private double _textBoxWidth;
        private string _layer;

        /// <summary>
        /// Konstruktor for new band style (ProfileDataBandStyle)
        /// </summary>
        public BandStyleData()
        {

        }

        /// <summary>
        /// The properties have no setters, so each snapshot is fixed once a factory creates it.
        /// </summary>
        public ObjectId BandObjectId { get { return _bandStyleId; } }
        public double BandHeight { get { return _bandHeight; } }
        public double TextBoxWidth { get { return _textBoxWidth; } }
        public string Name { get { return _bandStyleName; } }
        public string Layer { get {return _layer; } }

        /// <summary>
        /// Get names and IDs of profileViewProfileDataBandStyles in active document
        /// </summary>
        public static List<BandStyleData> GetBandStyles(Transaction tr)
        {
            // Define band styles.
            return CivilApplication.ActiveDocument.
                Styles.
                BandStyles.
                ProfileViewProfileDataBandStyles
                .Select(e =>
                {
                    // The style is opened read-only, and the cast assumes every id in this
                    // collection is a ProfileDataBandStyle.
                    ProfileDataBandStyle bandStyle = (ProfileDataBandStyle)e.GetObject(OpenMode.ForRead);

                    // The initializer can set private fields because it runs inside the class; the
                    // list built here is then sorted by Name.
                    return new BandStyleData()
                    {
                        _bandStyleName = bandStyle.Name,
                        _bandStyleId = e,
                        _bandHeight = bandStyle.BandHeight,
                        _textBoxWidth = bandStyle.TextBoxWidth,
                        _layer = bandStyle.GetDisplayStylePlan(ProfileDataDisplayStyleType.Header).Layer
                    };
                })
                .ToList()
                .OrderBy(e => e.Name)
                .ToList();
        }

        /// <summary>
        /// Get profileViewProfileDataBandStyle from another database
        /// </summary>
        public static List<BandStyleData> GetBandStylesFromDatabase(Database db,
                                                                    Transaction tr,
                                                                    Database destDb)
        {
            // Define band styles.
            return CivilDocument.GetCivilDocument(db).
                Styles.
                BandStyles.
                ProfileViewProfileDataBandStyles
                .Select(e =>
                {
                    ProfileDataBandStyle bandStyle = (ProfileDataBandStyle)e.GetObject(OpenMode.ForRead);

                    // The style is exported before its values are read. With UseExistingStyle, a
                    // same-named style already in destDb is kept rather than replaced.
                    bandStyle.ExportTo(destDb, Autodesk.Civil.StyleConflictResolverType.UseExistingStyle);

                    // The stored id still refers to the style in the source database, not the
                    // exported copy, and this list is not sorted.
                    return new BandStyleData()
                    {
                        _bandStyleName = bandStyle.Name,
                        _bandStyleId = e,
                        _bandHeight = bandStyle.BandHeight,
                        _textBoxWidth = bandStyle.TextBoxWidth,
                        _layer = bandStyle.GetDisplayStylePlan(ProfileDataDisplayStyleType.Header).Layer
                    };
                })
                .ToList();
        }
    }
}
