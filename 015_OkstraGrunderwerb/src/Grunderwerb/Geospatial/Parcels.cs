/*
 * Builds parcel objects from the flurstueck layer's features that match a filter generated from
 * the current map's selection, and builds LaPart objects the same way from a second, intersected
 * layer. GetAllParcels first loads every lookup list and the LaPart list, then reads the features
 * once and turns each Polygon or CurvePolygon, and each member of a MultiPolygon or
 * MultiCurvePolygon, into one object; other geometry types are skipped. GeometryInformation
 * supplies area, centroid and boundary vertices for each piece. Both methods swallow exceptions
 * and return what they have collected so far, and close their feature reader in a finally block.
 */
using System.Collections.Generic;
using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Gis.Map.Platform;
using Grunderwerb.Geospatial.Data;
using OSGeo.MapGuide;
using Alignment = Autodesk.Civil.DatabaseServices.Alignment;

namespace Grunderwerb.Geospatial
{
    public static class Parcels
    {
        /// <summary>
        /// A null flurstueck layer yields an empty sequence. A null IntersectedLayer does not stop
        /// the method here, because GetAllLaPart then returns an empty list.
        /// </summary>
        public static IEnumerable<Data.Parcel> GetAllParcels(this MgLayerBase FlurstueckLayer, MgLayerBase IntersectedLayer, ObjectId<Alignment> alignmentId, double ArcInterval, bool IsSaGis)
        {
            if (FlurstueckLayer is null)
            {
                return [];
            }

            List<Data.Parcel> parcels = [];
            MgFeatureReader featureReader = null;
            try
            {
                // The Nutzungart list is loaded first because the FSTNUTZUNG loader takes it as
                // input. These lists are read once and shared by every parcel built below, so each
                // parcel is matched against the same data.
                List<Data.Nutzungart> Nutzungarts = Layers.GetNutzungarts(FlurstueckLayer, IsSaGis);
                List<Data.FSTNUTZUNG> fSTNUTZUNGs = Layers.GetListOFFSTNUTZUNG(ArcInterval, Nutzungarts, IsSaGis);

                // GetAllLaPart returns a filled List, so the intersected layer is queried once
                // here rather than once per parcel.
                IEnumerable<Data.LaPart> laPart = GetAllLaPart(IntersectedLayer, alignmentId, ArcInterval);
                List<Data.Buchungsstelle> buchungsstellen = Layers.GetListOFBuchungsstelle(FlurstueckLayer, IsSaGis);
                List<Data.Namensnummer> namensnummers = Layers.GetListOfNamensnummer(FlurstueckLayer, IsSaGis);
                List<Data.PersonAddressRelation> personAddressRelations = Layers.GetListOfPersonAddressr(FlurstueckLayer, IsSaGis);
                List<Data.Owner> owners = Layers.GetListOfOwners(FlurstueckLayer, IsSaGis);
                List<Data.AddressInfo> addressInfos = Layers.GetListOfAddress(FlurstueckLayer, IsSaGis);

                MgAgfReaderWriter agfReader = new();

                string mapPath = FlurstueckLayer.GetFeatureClassName();
                // The filter string comes from a selection object of the current map for this
                // layer and feature class, so the reader below returns only the features that
                // filter matches.
                string filter = ((MgSelectionBase)new AcMapSelection(AcMapMap.GetCurrentMap())).GenerateFilter(FlurstueckLayer, mapPath);
                MgFeatureQueryOptions options = new();
                options.SetFilter(filter);

                MgFeatureService featureService = AcMapServiceFactory.GetService(MgServiceType.FeatureService) as MgFeatureService;

                MgResourceIdentifier layerKey = new(FlurstueckLayer.GetFeatureSourceId());
                featureReader = featureService.SelectFeatures(layerKey, mapPath, options);

                // The class property names are collected once and passed to the constructors and
                // setters, which resolve their column names against this list.
                List<string> allProperties = [.. FlurstueckLayer.GetClassDefinition().GetProperties().Select(p => p.Name)];

                while (featureReader.ReadNext())
                {
                    // Geometry is read as AGF data and parsed into an MgGeometry before its type
                    // can be tested.
                    MgGeometry geometry = agfReader.Read(featureReader.GetGeometry(FlurstueckLayer.GetFeatureGeometryName()));

                    // A single Polygon or CurvePolygon gives exactly one parcel. For a curve
                    // polygon, GeometryInformation breaks each arc into points about ArcInterval
                    // apart along the arc, so a smaller interval gives a denser boundary.
                    if (geometry.GetGeometryType() == (uint)MgGeometryType.Polygon || geometry.GeometryType == (uint)MgGeometryType.CurvePolygon)
                    {
                        GeometryInformation geometryInformation = new(geometry, ArcInterval);

                        // The initializer runs after the constructor, so these four values replace
                        // anything the constructor may have set for them.
                        Data.Parcel aParcel = new(IntersectedLayer, featureReader, true, allProperties, laPart, IsSaGis)
                        {
                            Area = geometryInformation.Area,
                            Centroid = geometryInformation.Centriod,
                            Geometry = geometry,
                            Boundary = geometryInformation.Vertices
                        };
                        // Attributes are set first, then owners are linked from the preloaded
                        // lists, then land-use entries are attached, and finally the station along
                        // the alignment is set with the flag false, whereas LaPart objects use
                        // true.
                        aParcel.SetParcelProperties(featureReader, IsSaGis, allProperties);
                        aParcel.SetOwners(buchungsstellen, namensnummers, owners, addressInfos, personAddressRelations, IsSaGis);

                        aParcel.SetfSTNUTZUNGs(fSTNUTZUNGs);
                        aParcel.SetBauKm(alignmentId, false);

                        parcels.Add(aParcel);
                    }
                    else if (geometry.GeometryType == (uint)MgGeometryType.MultiCurvePolygon)
                    {
                        // Each member polygon becomes its own parcel and reuses the same feature
                        // reader row, so all members share one set of attributes. Area, Centroid
                        // and Boundary are per member, but Geometry holds the whole
                        // multi-geometry. Example: a feature with three member polygons adds three
                        // parcels with identical attributes and three different areas.
                        MgMultiCurvePolygon aMultiCurve = (MgMultiCurvePolygon)geometry;
                        int aMultiCurveCount = aMultiCurve.GetCount();
                        for (int i = 0; i < aMultiCurveCount; i++)
                        {
                            GeometryInformation geometryInformation = new(aMultiCurve.GetCurvePolygon(i), ArcInterval);
                            Data.Parcel aParcel = new(IntersectedLayer, featureReader, true, allProperties, laPart, IsSaGis)
                            {
                                Area = geometryInformation.Area,
                                Centroid = geometryInformation.Centriod,
                                Geometry = geometry,
                                Boundary = geometryInformation.Vertices
                            };
                            aParcel.SetParcelProperties(featureReader, IsSaGis, allProperties);
                            aParcel.SetOwners(buchungsstellen, namensnummers, owners, addressInfos, personAddressRelations, IsSaGis);

                            aParcel.SetfSTNUTZUNGs(fSTNUTZUNGs);
                            aParcel.SetBauKm(alignmentId, false);

                            parcels.Add(aParcel);
                        }
                    }
                    else if (geometry.GeometryType == (uint)MgGeometryType.MultiPolygon)
                    {
                        // The plain multi-polygon case follows the same per-member pattern as the
                        // multi-curve branch above.
                        MgMultiPolygon aMultiPolygon = (MgMultiPolygon)geometry;
                        int aMultiPolygonCount = aMultiPolygon.GetCount();
                        for (int i = 0; i < aMultiPolygonCount; i++)
                        {
                            GeometryInformation geometryInformation = new(aMultiPolygon.GetPolygon(i), ArcInterval);
                            Data.Parcel aParcel = new(IntersectedLayer, featureReader, true, allProperties, laPart, IsSaGis)
                            {
                                Area = geometryInformation.Area,
                                Centroid = geometryInformation.Centriod,
                                Geometry = geometry,
                                Boundary = geometryInformation.Vertices
                            };
                            aParcel.SetParcelProperties(featureReader, IsSaGis, allProperties);
                            aParcel.SetOwners(buchungsstellen, namensnummers, owners, addressInfos, personAddressRelations, IsSaGis);

                            aParcel.SetfSTNUTZUNGs(fSTNUTZUNGs);
                            aParcel.SetBauKm(alignmentId, false);

                            parcels.Add(aParcel);
                        }
                    }
                }
            }
            catch { /* DO NOTHING */ }
            finally
            {
                // Closing sits in its own try so that a failure while closing cannot escape the
                // finally block. The reader is still null when an exception occurred before
                // SelectFeatures returned.
                try { featureReader?.Close(); } catch { /* DO NOTHING */ }
            }
            // Because the outer catch swallows every error, a failure part-way through returns
            // only the parcels added before it, and callers cannot tell a partial result from a
            // complete one.
            return parcels;

        }//function

        /// <summary>
        /// Queries the intersected layer with the same selection filter and builds one LaPart per
        /// polygon piece. A null layer yields an empty sequence.
        /// </summary>
        public static IEnumerable<Data.LaPart> GetAllLaPart(this MgLayerBase IntersectedLayerName, ObjectId<Alignment> alignmentId, double ArcInterval)
        {
            if (IntersectedLayerName is null)
            {
                return [];
            }

            List<Data.LaPart> LaPartAttributes = [];
            MgFeatureReader featureReader = null;
            try
            {
                MgAgfReaderWriter agfReader = new();

                string mapPath = IntersectedLayerName.GetFeatureClassName();
                string filter = ((MgSelectionBase)new AcMapSelection(AcMapMap.GetCurrentMap())).GenerateFilter(IntersectedLayerName, mapPath);
                MgFeatureQueryOptions options = new();
                options.SetFilter(filter);

                MgFeatureService featureService = AcMapServiceFactory.GetService(MgServiceType.FeatureService) as MgFeatureService;

                MgResourceIdentifier layerKey = new(IntersectedLayerName.GetFeatureSourceId());
                featureReader = featureService.SelectFeatures(layerKey, mapPath, options);
                List<string> allProperties = [.. IntersectedLayerName.GetClassDefinition().GetProperties().Select(p => p.Name)];

                while (featureReader.ReadNext())
                {
                    // Unlike GetAllParcels, each feature has its own try, so a feature that fails
                    // is skipped and reading continues with the next one.
                    try
                    {
                        MgGeometry geometry = agfReader.Read(featureReader.GetGeometry(IntersectedLayerName.GetFeatureGeometryName()));

                        if (geometry.GeometryType == (uint)MgGeometryType.CurvePolygon || geometry.GeometryType == (uint)MgGeometryType.Polygon)
                        {
                            GeometryInformation geometryInformation = new(geometry, ArcInterval);
                            // Geometry is taken from GeometryInformation. For a curve polygon
                            // whose arc walk threw, that is the result of a 0.001 buffer of the
                            // input rather than the input itself.
                            Data.LaPart aPart = new()
                            {
                                Area = geometryInformation.Area,
                                Centroid = geometryInformation.Centriod,
                                Geometry = geometryInformation.Geometry,
                                Boundary = geometryInformation.Vertices
                            };

                            aPart.SetPartAttributes(featureReader, allProperties);
                            // The station along the alignment is set with the flag true here,
                            // while parcels use false.
                            aPart.SetBauKm(alignmentId, true);
                            LaPartAttributes.Add(aPart);
                        }
                        else if (geometry.GeometryType == (uint)MgGeometryType.MultiCurvePolygon)
                        {
                            MgMultiCurvePolygon aMultiCurve = (MgMultiCurvePolygon)geometry;
                            int aMultiCurveCount = aMultiCurve.GetCount();
                            for (int i = 0; i < aMultiCurveCount; i++)
                            {
                                // Every member of a multi-curve polygon becomes a separate part
                                // with the same attributes. Here Geometry is the member's own
                                // geometry, not the whole feature.
                                GeometryInformation geometryInformation = new(aMultiCurve.GetCurvePolygon(i), ArcInterval);
                                Data.LaPart aPart = new()
                                {
                                    Area = geometryInformation.Area,
                                    Centroid = geometryInformation.Centriod,
                                    Geometry = geometryInformation.Geometry,
                                    Boundary = geometryInformation.Vertices
                                };
                                aPart.SetPartAttributes(featureReader, allProperties);
                                aPart.SetBauKm(alignmentId, true);
                                LaPartAttributes.Add(aPart);
                            }
                        }
                        else if (geometry.GeometryType == (uint)MgGeometryType.MultiPolygon)
                        {
                            MgMultiPolygon aMultiPolygon = (MgMultiPolygon)geometry;
                            int aMultiPolygonCount = aMultiPolygon.GetCount();
                            for (int i = 0; i < aMultiPolygonCount; i++)
                            {
                                GeometryInformation geometryInformation = new(aMultiPolygon.GetPolygon(i), ArcInterval);
                                Data.LaPart aPart = new()
                                {
                                    Area = geometryInformation.Area,
                                    Centroid = geometryInformation.Centriod,
                                    Geometry = geometryInformation.Geometry,
                                    Boundary = geometryInformation.Vertices
                                };
                                aPart.SetPartAttributes(featureReader, allProperties);

                                aPart.SetBauKm(alignmentId, true);
                                LaPartAttributes.Add(aPart);
                            }
                        }
                    }
                    catch { /* DO NOTHING */ }
                }

            }
            catch { /* DO NOTHING */ }
            finally
            {
                try { featureReader?.Close(); } catch { /* DO NOTHING */ }
            }
            // Parts built before an outer failure, such as a failed query, are still returned.
            return LaPartAttributes;
        }//function
    }//class
}//namespace
