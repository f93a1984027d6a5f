namespace TELNERIO.ModifyPipeNetwork
{
    #region

    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.Civil.ApplicationServices;
    using Autodesk.Civil.DatabaseServices;

    using AutoCAD.Extensions.Geometry;

    using TELNERIO.ModifyPipeNetwork.Properties;

    using System;
    using System.Linq;

    #endregion

    public partial class NetWorkData
    {
        /// <summary>
        /// Heights from the slopes: every changed pipe keeps the height at the row before and gets at its own
        /// structure that height minus (in flow direction, RichtungGefaelle) or plus slope × 2D length. After
        /// "abgleichen" each pipe also starts at the height the pipe before ends with. The structures' inverts follow
        /// the pipe as Schachtanpassen says: always, only when lower, or not.
        /// </summary>
        public void SetSchacht()
        {
            if (this.StructureList == null)
            {
                return;
            }

            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                for (int i = 1; i < this.StructureList.Count; i++)
                {
                    StructureData row = this.StructureList[i];
                    if (!row.ChangeSlope || row.PrevPipeId.IsNull || row.IsAbzweig)
                    {
                        continue;
                    }

                    Pipe pipe = (Pipe)ta.GetObject(row.PrevPipeId, OpenMode.ForRead);
                    if (this.IsSetAbgleichen)
                    {
                        row.PrePipeHLast = this.StructureList[i - 1].PrePipeH;
                    }

                    double rise = row.GetAngle() * pipe.StartPoint.Distance2dTo(pipe.EndPoint);
                    row.PrePipeH = this.RichtungGefaelle ? row.PrePipeHLast - rise : row.PrePipeHLast + rise;
                    row.SohlhoehePipe = row.PrePipeH - row.Getdm();
                    if (row.Change_Schacht && (this.Schachtanpassen == Resources.immer
                                               || (this.Schachtanpassen == Resources.kleiner && row.SohlhoehePipe < row.Sohlhoehe)))
                    {
                        row.Sohlhoehe = row.SohlhoehePipe;
                    }
                }

                ta.Commit();
            }
        }

        /// <summary>
        /// Writes the rows' heights into the drawing: both ends of every changed pipe, and the inverts of the
        /// changed structures.
        /// </summary>
        public void SetActSlope()
        {
            this.SetSchacht();
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                for (int i = 1; i < this.StructureList.Count; i++)
                {
                    StructureData row = this.StructureList[i];
                    if (row.ChangeSlope && !row.PrevPipeId.IsNull && !row.IsAbzweig)
                    {
                        this.SetPipeEnds(ta, row, row.PrePipeH, row.PrePipeHLast);
                    }
                }

                this.SetStructureInverts(ta);
                ta.Commit();
            }
        }

        /// <summary>
        /// One slope for the whole chain: the height difference between its first and last pipe end over the sum
        /// of the pipes' 2D lengths, given to every changed pipe.
        /// </summary>
        public void SetAbgleichen()
        {
            var rows = this.StructureList.Skip(1).Where(r => !r.PrevPipeId.IsNull && !r.IsAbzweig).ToList();
            if (rows.Count == 0)
            {
                return;
            }

            double length = 0;
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (StructureData row in rows)
                {
                    Pipe pipe = (Pipe)ta.GetObject(row.PrevPipeId, OpenMode.ForRead);
                    length += pipe.StartPoint.Distance2dTo(pipe.EndPoint);
                }

                ta.Commit();
            }

            double grade = Math.Abs(rows[0].PrePipeHLast - rows[rows.Count - 1].PrePipeH) / length;
            this.IsSetAbgleichen = true;
            foreach (StructureData row in rows.Where(r => r.ChangeSlope))
            {
                switch (row.Slopeunit)
                {
                    case "%":
                        row.Slope = grade * 100.0;
                        break;
                    case "‰":
                        row.Slope = grade * 1000.0;
                        break;
                    default:
                        row.Slope = grade > 0.00001 ? 1.0 / grade : 0.0;
                        break;
                }
            }

            this.SetSchacht();
        }

        /// <summary>
        /// Gives every changed pipe and structure the family and size chosen in its row (catalogue, material,
        /// dimension).
        /// </summary>
        public void ExecuteChangeMaterial()
        {
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (StructureData row in this.StructureList)
                {
                    if (row.ChangeSlope && !row.PrevPipeId.IsNull)
                    {
                        this.SwapPart(ta, row.PrevPipeId, row.Katalog, row.Material, row.Dimension);
                    }

                    if (row.Change_Schacht && !row.StructureId.IsNull)
                    {
                        this.SwapPart(ta, row.StructureId, row.Katalog_Schacht, row.Material_Schacht, row.Dimension_Schacht);
                    }
                }

                ta.Commit();
            }
        }

        /// <summary>
        /// Writes the heights of the Hoehe dialog: each row's pipe end away from its structure, and the inverts of
        /// the changed structures.
        /// </summary>
        public void SetActHeight()
        {
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (StructureData row in this.StructureList.Where(r => !r.PrevPipeId.IsNull))
                {
                    Pipe pipe = (Pipe)ta.GetObject(row.PrevPipeId, OpenMode.ForWrite);
                    Structure structure = (Structure)ta.GetObject(row.StructureId, OpenMode.ForRead);
                    bool endIsFar = structure.Position.Distance2dTo(pipe.EndPoint) > structure.Position.Distance2dTo(pipe.StartPoint);
                    if (endIsFar)
                    {
                        pipe.EndPoint = new Point3d(pipe.EndPoint.X, pipe.EndPoint.Y, row.PrePipeH);
                    }
                    else
                    {
                        pipe.StartPoint = new Point3d(pipe.StartPoint.X, pipe.StartPoint.Y, row.PrePipeH);
                    }
                }

                this.SetStructureInverts(ta);
                ta.Commit();
            }
        }

        /// <summary>
        /// The invert of each structure shown for change becomes the lowest pipe invert the other rows give at it.
        /// </summary>
        public void SetSohlhoehe()
        {
            foreach (StructureData row in this.StructureList.Where(r => r.VisibleSchacht == "Visible"))
            {
                var inverts = this.StructureList.Where(r => r != row && !r.PrevPipeId.IsNull).Select(r => r.SohlhoehePipe).ToList();
                if (inverts.Count > 0)
                {
                    row.Sohlhoehe = inverts.Min();
                }
            }
        }

        /// <summary>
        /// Writes the new cover rotations (degrees) of the changed structures.
        /// </summary>
        public void SetRotateCover()
        {
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (StructureData row in this.StructureList.Where(r => r.Change_Schacht && !r.StructureId.IsNull))
                {
                    ((Structure)ta.GetObject(row.StructureId, OpenMode.ForWrite)).Rotation = row.Newrotation * Math.PI / 180.0;
                }

                ta.Commit();
            }
        }

        /// <summary>
        /// Turns the covers of the changed structures along their pipe (the row's pipe, else the first one at the
        /// structure): the direction from the structure to the pipe's far end, in degrees.
        /// </summary>
        public void NewRotateCover()
        {
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                foreach (StructureData row in this.StructureList.Where(r => r.Change_Schacht))
                {
                    ObjectId pipeId = !row.PrevPipeId.IsNull ? row.PrevPipeId : row.PipeList?.FirstOrDefault() ?? ObjectId.Null;
                    if (pipeId.IsNull)
                    {
                        continue;
                    }

                    Pipe pipe = (Pipe)ta.GetObject(pipeId, OpenMode.ForRead);
                    Point3d at = ((Structure)ta.GetObject(row.StructureId, OpenMode.ForRead)).Position;
                    Point3d far = at.Distance2dTo(pipe.StartPoint) > at.Distance2dTo(pipe.EndPoint) ? pipe.StartPoint : pipe.EndPoint;
                    double degrees = Math.Atan2(far.Y - at.Y, far.X - at.X) * 180.0 / Math.PI;
                    row.Newrotation = Math.Round(degrees < 0 ? degrees + 360.0 : degrees, 3);
                }

                ta.Commit();
            }
        }

        /// <summary>Sets the pipe's end at the row's structure to "near" and its other end to "far".</summary>
        private void SetPipeEnds(Transaction ta, StructureData row, double near, double far)
        {
            Pipe pipe = (Pipe)ta.GetObject(row.PrevPipeId, OpenMode.ForWrite);
            Point3d at = ((Structure)ta.GetObject(row.StructureId, OpenMode.ForRead)).Position;
            bool endIsNear = at.Distance2dTo(pipe.EndPoint) <= at.Distance2dTo(pipe.StartPoint);
            pipe.StartPoint = new Point3d(pipe.StartPoint.X, pipe.StartPoint.Y, endIsNear ? far : near);
            pipe.EndPoint = new Point3d(pipe.EndPoint.X, pipe.EndPoint.Y, endIsNear ? near : far);
        }

        /// <summary>Writes the invert of every structure row marked for change.</summary>
        private void SetStructureInverts(Transaction ta)
        {
            foreach (StructureData row in this.StructureList.Where(r => r.Change_Schacht && !r.StructureId.IsNull))
            {
                Structure structure = (Structure)ta.GetObject(row.StructureId, OpenMode.ForRead);
                if (structure.PartType != PartType.StructInletOutlet && Math.Abs(structure.SumpElevation - row.Sohlhoehe) > 1e-9)
                {
                    structure.UpgradeOpen();
                    structure.SumpElevation = row.Sohlhoehe;
                }
            }
        }

        /// <summary>Gives the part the size named in the family named in the parts list named; nothing when one is missing.</summary>
        private void SwapPart(Transaction ta, ObjectId partId, string katalog, string material, string dimension)
        {
            if (string.IsNullOrEmpty(katalog) || string.IsNullOrEmpty(material) || string.IsNullOrEmpty(dimension))
            {
                return;
            }

            foreach (ObjectId listId in CivilApplication.ActiveDocument.Styles.PartsListSet)
            {
                PartsList partsList = (PartsList)ta.GetObject(listId, OpenMode.ForRead);
                if (partsList.Name != katalog)
                {
                    continue;
                }

                for (int j = 0; j < partsList.PartFamilyCount; j++)
                {
                    PartFamily family = (PartFamily)ta.GetObject(partsList[j], OpenMode.ForRead);
                    if (family.Name != material)
                    {
                        continue;
                    }

                    for (int f = 0; f < family.PartSizeCount; f++)
                    {
                        PartSize size = (PartSize)ta.GetObject(family[f], OpenMode.ForRead);
                        if (size.Name == dimension)
                        {
                            Part part = (Part)ta.GetObject(partId, OpenMode.ForWrite);
                            if (part.PartFamilyId != family.ObjectId || part.PartSizeName != size.Name)
                            {
                                part.SwapPartFamilyAndSize(family.ObjectId, size.ObjectId);
                            }

                            return;
                        }
                    }
                }
            }
        }
    }
}
