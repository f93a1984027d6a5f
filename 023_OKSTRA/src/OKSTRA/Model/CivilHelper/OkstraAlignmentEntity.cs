/*
 * Data holder for one alignment element. Type selects the element kind. Stations, length, end
 * points and start direction are common to all kinds, the radii describe arcs, and Parameter
 * describes clothoids.
 */
using Autodesk.AutoCAD.Geometry;
using System;

namespace OKSTRA.Model.CivilHelper;
public class OkstraAlignmentEntity
{
    public OkstraAlignmentEntityType Type { get; set; }

    #region Geometrische Eigenschaften
    //Gemeinsame Eigenschaften
    public double StartStation { get; set; }
    public double EndStation { get; set; }
    public double length { get; set; }
    public Point3d StartPoint { get; set; }
    public Point3d EndPoint { get; set; }
    public double StartDirection { get; set; }

    //Eigenschaften für einen Kreisbogen
    public double StartRadius { get; set; }
    public double EndRadius { get; set; }

    //Eigenschaften für eine Klothoide
    public double Parameter { get; set; }
    #endregion
}
