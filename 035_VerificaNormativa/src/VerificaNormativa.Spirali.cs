/*
 * Checks the spiral elements of a Civil 3D alignment against road design rules and reports each
 * result twice: as lines in a text report through the StreamWriter, and as nodes in a WinForms
 * tree collection. Verifica_Clotoide_Output handles a single clothoid. It writes its header,
 * builds the "Progressive", "Parametri Geometrici" and "Verifica Normativa" subtrees, then runs
 * four checks in a fixed order, each under its own child node. The Not_A_Clothoid overloads mark
 * non-clothoid spirals with a STOP icon and run no checks. The sTs and sCs methods inspect
 * composite spiral groups for an inflection or false oval, a tangent that is too long in an
 * inflection, or a transition with no circular arc. Tree building works by moving one node
 * variable down with Nodes.Add and back up with Parent, so each step down must be paired with a
 * step up.
 */
using System.Windows.Forms;
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using System.Runtime;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.IO;


namespace VerificaNormativa
{
    public partial class VerificaNormativa : IExtensionApplication
    {
        // --- Function to verify a clothoid outside of a larger STS
        private void Verifica_Clotoide_Output(dynamic i, string subelement, double StartStation, double EndStation, double A, double Rin, double Rout, double SegSpeed, Point2d StartPoint, Point2d EndPoint, TreeNodeCollection Tree, StreamWriter writer)
        {
            // The design speed is only copied here; it goes into the report text and is passed
            // unchanged to the rolling and jerk checks.
            double Vproj = SegSpeed;
            // Length comes from the station difference, e.g. start 100.0 and end 160.5 give 60.5
            // m.
            double Long = EndStation - StartStation;
            writer.WriteLine();
            // i is dynamic, so i + 1 is resolved at run time; the string on the left forces
            // concatenation, e.g. i = 4 and subelement "b" give "ID=5b".
            writer.WriteLine("ID=" + (i + 1) + subelement + " Curva a raggio variabile, da progressiva " + ScriviProgressiva(StartStation) + " a " + ScriviProgressiva(EndStation) + " [Lunghezza=" + Math.Round(Long, 3) + "m" + ", A=" + Math.Round(A, 3) + "]");
            writer.WriteLine("       > Velocità impostata = " + Vproj + "Km/h)");
            // The node key is only the element number, while the text also carries subelement,
            // e.g. key "5" and text "5b - Curva a raggio variabile".
            var newNode = Tree.Add(Convert.ToString(i + 1), i + 1 + subelement + " - Curva a raggio variabile");
            // newNode now points to the "Progressive" child, and the next three Adds become its
            // children, including the speed line.
            newNode = newNode.Nodes.Add("Progressive");
            newNode.Nodes.Add("Iniziale = " + ScriviProgressiva(StartStation));
            newNode.Nodes.Add("Finale = " + ScriviProgressiva(EndStation));
            newNode.Nodes.Add("Velocità = " + Convert.ToString(Math.Round(Vproj, 2)) + "Km/h");
            // Returns to the element node, so "Parametri Geometrici" is added as a sibling of
            // "Progressive".
            newNode = newNode.Parent;
            newNode = newNode.Nodes.Add("Parametri Geometrici");
            newNode.Nodes.Add("Lunghezza = " + Convert.ToString(Math.Round(Long, 3)) + "m");
            newNode.Nodes.Add("A = " + Convert.ToString(Math.Round(A, 3)) + "m");
            // The helper receives both the geometry node and the writer, so the start and end
            // points go under "Parametri Geometrici" and into the report.
            ScriviPuntoInizialeFinale(StartPoint, EndPoint, newNode, writer);
            // Going back up again is needed; without it "Verifica Normativa" would be nested
            // inside the geometry group.
            newNode = newNode.Parent;
            newNode = newNode.Nodes.Add("Verifica Normativa");
            // The verification node gets the OK icon before any check runs, so it keeps OK unless
            // one of the calls below changes it.
            IconaNodo(newNode, "OK");
            // --- Verifica limitazione rollio
            newNode = newNode.Nodes.Add("Limitazione del rollio");
            // This check is the only one that gets the element number converted to int; the others
            // receive the dynamic value as it is.
            Check_Criterio_Rollio(StartStation, EndStation, Convert.ToInt32(i + 1), newNode, A, Vproj, Rin, Rout, writer);
            // Each check is followed by a step back to "Verifica Normativa", so the four check
            // nodes end up as siblings in this order.
            newNode = newNode.Parent;
            // --- Verifica limitazione contraccolpo
            newNode = newNode.Nodes.Add("Limitazione del contraccolpo");
            Check_Limitazione_Contraccolpo(StartStation, EndStation, (i + 1), newNode, A, Vproj, Rin, Rout, writer);
            newNode = newNode.Parent;
            // --- Verifica limitazione contraccolpo semplificata
            newNode = newNode.Nodes.Add("Limitazione del contraccolpo semplificata");
            Check_Limitazione_Contraccolpo_semplificata(StartStation, EndStation, (i + 1), newNode, A, Vproj, Rin, Rout, writer);
            newNode = newNode.Parent;
            // --- Verifica limitazione del criterio ottico
            newNode = newNode.Nodes.Add("Criterio Ottico");
            // The optical criterion receives only the parameter A and the two radii, with no
            // stations and no speed.
            Check_Criterio_Ottico(i + 1, newNode, A, Rin, Rout, writer);
            // Leaves newNode at the verification node; the local variable is not used after this.
            newNode = newNode.Parent;
        }

        /// <summary>
        /// Overload for a spiral that is a sub-entity of a composite group, such as an STS or SCS.
        /// It reports the spiral as a non-clothoid and runs no rule checks.
        /// </summary>
        private void Not_A_Clothoid(dynamic i, string subelement, AlignmentSubEntitySpiral oSPiral, TreeNodeCollection Tree, StreamWriter writer)
        {
            // --- Simple Written Spiral
            double Long = oSPiral.EndStation - oSPiral.StartStation;
            writer.WriteLine();
            writer.WriteLine("ID=" + (i + 1) + subelement + " Curva a raggio variabile - NON è una clotoide, da progressiva " + ScriviProgressiva(oSPiral.StartStation) + " a " + ScriviProgressiva(oSPiral.EndStation) + " [Lunghezza=" + Math.Round(Long, 3) + "]");
            writer.WriteLine("**NO** > La curva a raggio variabile non è una clotoide!!!");
            var newnode = Tree.Add(Convert.ToString(i + 1), i + 1 + subelement + " - Curva a raggio variabile NON di tipo CLOTOIDE");
            // The STOP icon is set on the element node itself, so the failure shows without
            // expanding the tree.
            IconaNodo(newnode, "STOP");
            newnode = newnode.Nodes.Add("Progressive");
            newnode.Nodes.Add("Iniziale = " + ScriviProgressiva(oSPiral.StartStation));
            newnode.Nodes.Add("Finale = " + ScriviProgressiva(oSPiral.EndStation));
            newnode = newnode.Parent;
            newnode = newnode.Nodes.Add("Parametri Geometrici");
            newnode.Nodes.Add("Lunghezza = " + Convert.ToString(Math.Round(Long, 3)) + "m");
            // Unlike the clothoid path, no "Verifica Normativa" subtree is built; only stations
            // and geometry are listed.
            ScriviPuntoInizialeFinale(oSPiral.StartPoint, oSPiral.EndPoint, newnode, writer);
        }
        /// <summary>
        /// Overload for a standalone AlignmentSpiral; its output is the same as the sub-entity
        /// overload.
        /// </summary>
        private void Not_A_Clothoid(dynamic i, string subelement, AlignmentSpiral oSPiral, TreeNodeCollection Tree, StreamWriter writer)
        {
            // --- Simple Written Spiral not in an STS
            double Long = oSPiral.EndStation - oSPiral.StartStation;
            writer.WriteLine();
            writer.WriteLine("ID=" + (i + 1) + subelement + " Curva a raggio variabile - NON è una clotoide, da progressiva " + ScriviProgressiva(oSPiral.StartStation) + " a " + ScriviProgressiva(oSPiral.EndStation) + " [Lunghezza=" + Math.Round(Long, 3) + "]");
            writer.WriteLine("**NO** > La curva a raggio variabile non è una clotoide!!!");
            var newnode = Tree.Add(Convert.ToString(i + 1), i + 1 + subelement + " - Curva a raggio variabile NON di tipo CLOTOIDE");
            IconaNodo(newnode, "STOP");
            newnode = newnode.Nodes.Add("Progressive");
            newnode.Nodes.Add("Iniziale = " + ScriviProgressiva(oSPiral.StartStation));
            newnode.Nodes.Add("Finale = " + ScriviProgressiva(oSPiral.EndStation));
            newnode = newnode.Parent;
            newnode = newnode.Nodes.Add("Parametri Geometrici");
            newnode.Nodes.Add("Lunghezza = " + Convert.ToString(Math.Round(Long, 3)) + "m");
            ScriviPuntoInizialeFinale(oSPiral.StartPoint, oSPiral.EndPoint, newnode, writer);
        }
        /// <summary>
        /// Runs two independent try blocks on a spiral-tangent-spiral group, so a failure in the
        /// first still lets the second run.
        /// </summary>
        private void Verifica_sTs(dynamic i, string subelement, AlignmentSTS oSTS, TreeNodeCollection tree, StreamWriter writer)
        {
            // --- Verifica presenza flesso
            try
            {
                // Only groups with exactly three sub-entities are inspected; other counts produce
                // no output from this block.
                if (oSTS.SubEntityCount == 3)
                {
                    // The non-short-circuit & evaluates all four operands, so any property read
                    // that throws goes straight to the catch. The warning needs both inner spiral
                    // ends to have a radius above 1,000,000 and both spirals to be clothoids.
                    if (oSTS.SpiralIn.RadiusOut > 1000000.00 & oSTS.SpiralOut.RadiusIn > 1000000.00 & oSTS.SpiralIn.SpiralDefinition == SpiralType.Clothoid & oSTS.SpiralOut.SpiralDefinition == SpiralType.Clothoid)
                    {
                        writer.WriteLine(" ????? > Verificare presenza di un flesso o di un falso ovale");
                        // The "*" in place of subelement sets this warning node apart from the
                        // element's normal node, which has the same key.
                        var newNode = tree.Add(Convert.ToString(i + 1), i + 1 + "*" + " - Verificare presenza di un flesso o di un falso ovale");
                        IconaNodo(newNode, "BLUE_WARNING");
                        ScriviPuntoInizialeFinale(oSTS.SpiralIn.StartPoint, oSTS.SpiralOut.EndPoint, newNode, writer);
                    }
                }
            }

            catch (System.Exception ex)
            {
                // The error is shown in a modal message box, and execution then continues with the
                // second block.
                Interaction.MsgBox("ERRORE nella lettura del tracciato: STS di 3 elementi sconosciuti", MsgBoxStyle.Critical, "ERRORE");
            }

            // --- Verifica STS con tre elementi e gli elementi di ingresso e uscita curve a raggio variabile
            try
            {
                if (oSTS.SubEntityCount == 3)
                {
                    // Only a Line tangent produces output; the Spiral case and all other types
                    // fall through to an empty break.
                    switch (oSTS.Tangent.SubEntityType)
                    {
                        case (AlignmentSubEntityType.Line):
                            {
                                var oLine = oSTS.Tangent;
                                double Long = oLine.EndStation - oLine.StartStation;
                                writer.WriteLine();
                                writer.WriteLine("ID=" + (i + 1) + subelement + " Rettilineo inserito tra clotoidi, da progressiva " + ScriviProgressiva(oLine.StartStation) + " a " + ScriviProgressiva(oLine.EndStation) + " [Lunghezza=" + Math.Round(Long, 3) + "]");
                                var newnode = tree.Add(Convert.ToString(i + 1), i + 1 + subelement + " - Rettilineo inserito tra clotoidi");
                                newnode = newnode.Nodes.Add("Progressive");
                                newnode.Nodes.Add("Iniziale = " + ScriviProgressiva(oLine.StartStation));
                                newnode.Nodes.Add("Finale = " + ScriviProgressiva(oLine.EndStation));
                                newnode = newnode.Parent;
                                newnode = newnode.Nodes.Add("Parametri Geometrici");
                                newnode.Nodes.Add("Lunghezza = " + Convert.ToString(Math.Round(Long, 3)) + "m");
                                ScriviPuntoInizialeFinale(oLine.StartPoint, oLine.EndPoint, newnode, writer);
                                // Going through Parent makes "Verifica Normativa" a sibling of
                                // "Parametri Geometrici" under the element node.
                                newnode = newnode.Parent.Nodes.Add("Verifica Normativa");
                                // OK in OGNI CASO !!! ... vedi Manuale DM 2001 ...
                                IconaNodo(newnode, "OK");
                                // --- Verifica rettilineo minimo nel flesso
                                newnode = newnode.Nodes.Add("Lunghezza minima rettifilo nel flesso");
                                // The tangent passes when it is no longer than (A1 + A2) / 12.5.
                                // For example, A1 = 200 and A2 = 300 give a limit of 40 m: 35 m
                                // passes, 45 m fails, and exactly 40 m passes because of <=.
                                if (Long <= (oSTS.SpiralIn.A + oSTS.SpiralOut.A) / 12.5)
                                {
                                    // Math.Round with no digit count rounds the limit to a whole
                                    // number in the message, while L keeps three decimals.
                                    writer.WriteLine("       > Lunghezza del rettilineo nel flesso L = " + Convert.ToString(Math.Round(Long, 3)) + " minore di (A1+A2)/12.5 = " + Convert.ToString(Math.Round((oSTS.SpiralIn.A + oSTS.SpiralOut.A) / 12.5)));
                                    IconaNodo(newnode, "OK");
                                }
                                else
                                {
                                    string sErr = "Lunghezza del rettilineo nel flesso L = " + Convert.ToString(Math.Round(Long, 3)) + " maggiore di (A1+A2)/12.5 = " + Convert.ToString(Math.Round((oSTS.SpiralIn.A + oSTS.SpiralOut.A) / 12.5));
                                    writer.WriteLine("**NO** > " + sErr);
                                    // The check node gets WARNING directly through its image keys,
                                    // and its child holds the STOP detail.
                                    newnode.ImageKey = "WARNING";
                                    newnode.SelectedImageKey = "WARNING";
                                    var newnode2 = newnode.Nodes.Add(sErr);
                                    IconaNodo(newnode2, "STOP");
                                    // These calls raise "Verifica Normativa" and then the element
                                    // node to WARNING, replacing the OK icon set above.
                                    IconaNodo(newnode.Parent, "WARNING");
                                    IconaNodo(newnode.Parent.Parent, "WARNING");
                                }

                                break;
                            }

                        case (AlignmentSubEntityType.Spiral):
                        default:
                            {
                                break;
                            }
                    }
                }
            }

            catch (System.Exception ex)
            {
                // Any exception in the second block becomes a single report line; no tree node is
                // added for it.
                writer.WriteLine("**NO** > Due clotoidi in sequenza senza rettifilo/cruva/flesso");
            }
        }

        /// <summary>
        /// Handles an STS with two or more sub-entities. When reading the spiral properties fails,
        /// it falls back to reporting the tangent as a composite object that cannot be verified.
        /// </summary>
        private void Verifica_sTs2(dynamic i, string subelement, AlignmentSTS osTs, TreeNodeCollection tree, StreamWriter writer)
        {
            // flag becomes false only when the spiral property read below throws; with fewer than
            // two sub-entities it stays true and nothing is written.
            bool flag = true;
            // --- Verifica presenza flesso
            if (osTs.SubEntityCount >= 2)
            {
                try
                {
                    // Same inflection test as in Verifica_sTs: both inner radii above 1,000,000
                    // and both spirals clothoids.
                    if (osTs.SpiralIn.RadiusOut > 1000000.00 & osTs.SpiralOut.RadiusIn > 1000000.00 & osTs.SpiralIn.SpiralDefinition == SpiralType.Clothoid & osTs.SpiralOut.SpiralDefinition == SpiralType.Clothoid)
                    {
                        writer.WriteLine(" ????? > Verificare presenza di un flesso o di un falso ovale");
                        var newNode = tree.Add(Convert.ToString(i + 1), i + 1 + "*" + " - Verificare presenza di un flesso o di un falso ovale");
                        IconaNodo(newNode, "BLUE_WARNING");
                        ScriviPuntoInizialeFinale(osTs.SpiralIn.StartPoint, osTs.SpiralOut.EndPoint, newNode, writer);
                    }
                }
                catch (SystemException ex)
                {
                    // Only exceptions derived from SystemException are caught here; other
                    // exception types leave the method.
                    flag = false;
                }
            }

            if (!flag)
            {
                // The fallback reads Tangent, so it depends on that property working even though
                // the spiral properties failed.
                var oLine = osTs.Tangent;
                double Long = oLine.EndStation - oLine.StartStation;
                writer.WriteLine();
                writer.WriteLine("ID=" + (i + 1) + subelement + " Rettifilo combinato con clotoidi, da progressiva " + ScriviProgressiva(oLine.StartStation) + " a " + ScriviProgressiva(oLine.EndStation) + " [Lunghezza=" + Math.Round(Long, 3) + "]");
                var newnode = tree.Add(Convert.ToString(i + 1), i + 1 + subelement + " - Rettifilo combinato con clotoidi");
                newnode = newnode.Nodes.Add("Progressive");
                newnode.Nodes.Add("Iniziale = " + ScriviProgressiva(oLine.StartStation));
                newnode.Nodes.Add("Finale = " + ScriviProgressiva(oLine.EndStation));
                newnode = newnode.Parent;
                newnode = newnode.Nodes.Add("Parametri Geometrici");
                newnode.Nodes.Add("Lunghezza = " + Convert.ToString(Math.Round(Long, 3)) + "m");
                ScriviPuntoInizialeFinale(oLine.StartPoint, oLine.EndPoint, newnode, writer);
                // The node label states that rule verification is not possible on composite
                // objects, so no rule checks run on this path.
                newnode = newnode.Parent.Nodes.Add("Verifica Normativa - Non possibile su oggetti composti");
                // ---- Non verificabile con clothoidi composte, ma sarebbe interessante verificare manualmente
                IconaNodo(newnode, "BLUE_WARNING");
                // Marks the element node and the node above it with the same blue icon.
                IconaNodo(newnode.Parent, "BLUE_WARNING");
                IconaNodo(newnode.Parent.Parent, "BLUE_WARNING");
            }
        }

        private void Verifica_sTs3(dynamic i, string subelement, AlignmentSTS osTs, TreeNodeCollection tree, StreamWriter writer)
        {
        }

        /// <summary>
        /// Same pattern as Verifica_sTs2 for a spiral-curve-spiral group, with an extra branch that
        /// flags two clothoids joined with no arc between them.
        /// </summary>
        private void Verifica_sCs(dynamic i, string subelement, AlignmentSCS osCs, TreeNodeCollection tree, StreamWriter writer)
        {
            bool flag = true;
            // --- Verifica presenza flesso
            if (osCs.SubEntityCount >= 2)
            {
                try
                {
                    // Tested first, so a group that matches the inflection condition never reaches
                    // the no-circle branch.
                    if (osCs.SpiralIn.RadiusOut > 1000000.00 & osCs.SpiralOut.RadiusIn > 1000000.00 & osCs.SpiralIn.SpiralDefinition == SpiralType.Clothoid & osCs.SpiralOut.SpiralDefinition == SpiralType.Clothoid)
                    {
                        writer.WriteLine(" ????? > Verificare presenza di un flesso o di un falso ovale");
                        var newNode = tree.Add(Convert.ToString(i + 1), i + 1 + "*" + " - Verificare presenza di un flesso o di un falso ovale");
                        IconaNodo(newNode, "BLUE_WARNING");
                        ScriviPuntoInizialeFinale(osCs.SpiralIn.StartPoint, osCs.SpiralOut.EndPoint, newNode, writer);
                    }
                    else if (osCs.SubEntityCount == 2 & (osCs.SpiralIn.RadiusOut <= 1000000.00 | osCs.SpiralOut.RadiusIn <= 1000000.00) & osCs.SpiralIn.SpiralDefinition == SpiralType.Clothoid & osCs.SpiralOut.SpiralDefinition == SpiralType.Clothoid)
                    {
                        writer.WriteLine("**NO** > Transizione senza cerchio");
                        var newNode = tree.Add(Convert.ToString(i + 1), i + 1 + "*" + " - Transizione senza cerchio");
                        // This case gets a WARNING icon rather than the blue icon used for the
                        // inflection hint.
                        IconaNodo(newNode, "WARNING");
                        ScriviPuntoInizialeFinale(osCs.SpiralIn.StartPoint, osCs.SpiralOut.EndPoint, newNode, writer);
                    }
                }
                catch (SystemException ex)
                {
                    // flag is false only after an exception, which sends control to the arc
                    // fallback below.
                    flag = false;
                }
            }

            if (!flag)
            {
                // The fallback reports the central arc's stations and geometry in place of the
                // spirals.
                var oArc = osCs.Arc;
                double Long = oArc.EndStation - oArc.StartStation;
                writer.WriteLine();
                writer.WriteLine("ID=" + (i + 1) + subelement + " Curva circolare combinata con clotoidi, da progressiva " + ScriviProgressiva(oArc.StartStation) + " a " + ScriviProgressiva(oArc.EndStation) + " [Lunghezza=" + Math.Round(Long, 3) + "]");
                var newnode = tree.Add(Convert.ToString(i + 1), i + 1 + subelement + " - Curva circolare combinata con clotoidi");
                newnode = newnode.Nodes.Add("Progressive");
                newnode.Nodes.Add("Iniziale = " + ScriviProgressiva(oArc.StartStation));
                newnode.Nodes.Add("Finale = " + ScriviProgressiva(oArc.EndStation));
                newnode = newnode.Parent;
                newnode = newnode.Nodes.Add("Parametri Geometrici");
                newnode.Nodes.Add("Lunghezza = " + Convert.ToString(Math.Round(Long, 3)) + "m");
                ScriviPuntoInizialeFinale(oArc.StartPoint, oArc.EndPoint, newnode, writer);
                newnode = newnode.Parent.Nodes.Add("Verifica Normativa - Non possibile su oggetti composti");
                // ---- Non verificabile con clothoidi composte, ma sarebbe interessante verificare manualmente
                IconaNodo(newnode, "BLUE_WARNING");
                // Marks the element node and the node above it with the same blue icon as the
                // verification node.
                IconaNodo(newnode.Parent, "BLUE_WARNING");
                IconaNodo(newnode.Parent.Parent, "BLUE_WARNING");
            }
        }
    }
}
