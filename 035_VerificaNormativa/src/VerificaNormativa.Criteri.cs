/*
 * Checks the elements of the Civil 3D alignment held in m_Alignment against road-design criteria.
 * Each verdict is recorded twice: as a line in the StreamWriter report and as icon-marked nodes in
 * a Windows Forms tree. Helpers supply the inputs: calcolaLunMin interpolates a minimum tangent
 * length from the l_min_vel/l_min table, and calcolaVelMax finds the highest design speed over a
 * station range, from the alignment's design speeds or from the m_ProfiloVel speed profile. The
 * Check_ methods test a spiral's parameter A against jerk, roll, optical and ratio limits, and
 * Verifica_Rettifilo_Output reports short tangents. A failed check adds a STOP child and sets
 * WARNING on the node, its parent and its grandparent, so a node handed to such a check needs at
 * least two ancestors.
 */
using Autodesk.Civil;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using System;
using System.IO;
using System.Windows.Forms;
using System.Linq;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Windows;

using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.Civil.Settings;
using Acad = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace VerificaNormativa
{
    public partial class VerificaNormativa : IExtensionApplication
    {
        /// <summary>
        /// Looks up the minimum tangent length for a speed in the parallel tables l_min_vel
        /// (speeds) and l_min (lengths), interpolating linearly between the two bracketing entries.
        /// The tables must be in ascending speed order for the bracket search to work. For example,
        /// with entries 40→30 and 60→50, a speed of 50 gives 40.
        /// </summary>
        public double calcolaLunMin(double speed)
        {
            // Stays 0 when the speed is above every table entry, because the loop then ends
            // without a match or a bracket.
            double lunMin = 0.0;
            for (int i = 0; i <= l_min_vel.Count() - 1; i++)
            {
                // An exact table speed takes its length directly, with no interpolation.
                if (speed == l_min_vel[i]) { lunMin = l_min[i]; break; }
                else if (speed < l_min_vel[i])
                {
                    // Fraction of the way from the previous table speed to this one; in the
                    // example above, (50−40)/(60−40) = 0.5.
                    double vel_int = (speed - l_min_vel[i - 1]) / (double)(l_min_vel[i] - l_min_vel[i - 1]);
                    // The length moves the same fraction between the two table lengths: 30 +
                    // (50−30)·0.5 = 40.
                    lunMin = l_min[i - 1] + (l_min[i] - l_min[i - 1]) * (vel_int);
                    break;
                }
            }
            // Example of the cap on the profile branch: end 123.6 with a profile ending at 120.4
            // gives min(124, 120) = 120.
            return lunMin;
        }

        /// <summary>
        /// Returns the highest design speed in force anywhere between startStation and endStation.
        /// It uses the alignment's DesignSpeeds when no speed profile is set, and the m_ProfiloVel
        /// profile otherwise. The result is 0 when nothing is found in the range.
        /// </summary>
        public double calcolaVelMax(double startStation, double endStation)
        {
            double calcolaVelMax = 0.0;

            if (m_ProfiloVel == null)       //vecchia versione che usa DesignSpeeds
            {
                // A design speed holds from its station until the next one: the speeds whose station falls inside
                // the range count, and so does the one in force at the start.
                for (int i = 0; i <= m_Alignment.DesignSpeeds.Count - 1; i++)
                {
                    // Example: speeds 60 at station 0, 80 at 100 and 70 at 200, with a range of
                    // 150–180. Station 0 is skipped because the next speed starts at 100, which is
                    // not past 150. Station 100 counts, since 100 ≤ 180 and 200 > 150. Station 200
                    // is past the end, so the result is 80. Testing for the last index first keeps
                    // i + 1 in range.
                    if (m_Alignment.DesignSpeeds[i].Station <= endStation & (i == m_Alignment.DesignSpeeds.Count - 1 || m_Alignment.DesignSpeeds[i + 1].Station > startStation)) { if (m_Alignment.DesignSpeeds[i].Value > calcolaVelMax) { calcolaVelMax = m_Alignment.DesignSpeeds[i].Value; } }
                }
            }
            else    //nuova versione che usa il profilo delle velocità
            {
                // The speed profile is sampled at every whole station from the rounded start to
                // the rounded end, but not past the profile's end. The profile's elevation is read
                // as the speed.
                int startStationInt = (int)Math.Round(startStation);
                // The cap keeps ElevationAt inside the profile. If the rounded start is already
                // past this bound, the loop does not run and the result is 0.
                int endStationInt = (int)Math.Min(Math.Round(endStation), Math.Floor(m_ProfiloVel.EndingStation));
                // Only whole stations are sampled, so a speed peak between two integer stations is
                // read at its neighbours.
                for (int i = startStationInt; i <= endStationInt; i++) { if (m_ProfiloVel.ElevationAt(i) > calcolaVelMax) calcolaVelMax = m_ProfiloVel.ElevationAt(i); }
            }
            return calcolaVelMax;
        }

        /// <summary>
        /// Interpolates the design speed linearly at startStation and at endStation from the
        /// surrounding DesignSpeeds entries. It returns the larger of the two once both are known,
        /// and 0 if they never are. The value -1 in speedStart and speedEnd marks "not found yet".
        /// </summary>
        public double calcolaVelMax_OLD(double startStation, double endStation)
        {
            double calcolaVelMax = 0.0;

            double speedStart = -1;
            double speedEnd = -1;
            int loop_Start = 0;
            for (int i = 0; i <= m_Alignment.DesignSpeeds.Count - 1; i++)
            {
                // A start exactly on a design-speed station takes that value and remembers its
                // interval index in loop_Start.
                if (startStation == m_Alignment.DesignSpeeds[i].Station)
                {
                    speedStart = m_Alignment.DesignSpeeds[i].Value;
                    loop_Start = i;
                }
                else
                {
                    if (startStation > m_Alignment.DesignSpeeds[i].Station & startStation < m_Alignment.DesignSpeeds[i + 1].Station)
                    {
                        // Linear interpolation. For example, 60 at station 0 and 80 at 100 give 70
                        // at station 50.
                        speedStart = m_Alignment.DesignSpeeds[i].Value + (m_Alignment.DesignSpeeds[i + 1].Value - m_Alignment.DesignSpeeds[i].Value) * (startStation - m_Alignment.DesignSpeeds[i].Station) / (m_Alignment.DesignSpeeds[i + 1].Station - m_Alignment.DesignSpeeds[i].Station);
                        loop_Start = i;
                    }
                }

                //verifico endStation
                if (endStation == m_Alignment.DesignSpeeds[i].Station) { speedEnd = m_Alignment.DesignSpeeds[i].Value; }
                else if (endStation > m_Alignment.DesignSpeeds[i].Station & endStation < m_Alignment.DesignSpeeds[i + 1].Station)
                {
                    speedEnd = m_Alignment.DesignSpeeds[i].Value + (m_Alignment.DesignSpeeds[i + 1].Value - m_Alignment.DesignSpeeds[i].Value) * (endStation - m_Alignment.DesignSpeeds[i].Station) / (m_Alignment.DesignSpeeds[i + 1].Station - m_Alignment.DesignSpeeds[i].Station);
                    // When the end lies in a later interval than the start, the table speed at the
                    // start of that interval is also a candidate for speedEnd, and the larger of
                    // the two is kept.
                    if (loop_Start != i)
                    {
                        if (m_Alignment.DesignSpeeds[i].Value > speedEnd) { speedEnd = m_Alignment.DesignSpeeds[i].Value; }
                    }
                }

                //verifico se il valore della velocità di progetto
                if (speedStart != -1 & speedEnd != -1)
                {
                    // The larger of the two end speeds becomes the result, and the loop stops at
                    // the first index where both are known.
                    if (speedStart > speedEnd) { calcolaVelMax = speedStart; }
                    else { calcolaVelMax = speedEnd; }
                    break;
                }
            }
            return calcolaVelMax;
        }

        /// <summary>
        /// Adds a child error node to NodoCorrente whose text is chosen by the code tiponodo, with
        /// a generic message for any other code. The new node gets the STOP icon. NodoCorrente, its
        /// parent and its grandparent are marked WARNING, so NodoCorrente must have two ancestors.
        /// </summary>
        private void AggiungiNodoErrore(int tiponodo, System.Windows.Forms.TreeNode NodoCorrente)
        {
            //PRIMA IL PADRE!
            IconaNodo(NodoCorrente, "WARNING");

            System.Windows.Forms.TreeNode newNode;
            switch (tiponodo)
            {
                case N_Rettilineo_Connesso_direttamente_a_Curva:
                    newNode = NodoCorrente.Nodes.Add("Rettilineo connesso direttamente ad una curva circolare senza raccordo a raggio variabile"); break;

                case N_Rettilineo_No_Curva_Prec:
                    newNode = NodoCorrente.Nodes.Add("Non riesco a ricavare il raggio della curva precedente"); break;

                case N_Rettilineo_No_Curva_Succ:
                    newNode = NodoCorrente.Nodes.Add("Non riesco a ricavare il raggio della curva successiva"); break;

                default:
                    newNode = NodoCorrente.Nodes.Add("Errore non specificato (AggiungiNodoErrore)"); break;
            }
            IconaNodo(newNode, "STOP");

            // newNode.Parent is NodoCorrente itself, and the next two calls climb to its parent
            // and grandparent.
            IconaNodo(newNode.Parent, "WARNING");
            IconaNodo(NodoCorrente.Parent, "WARNING");
            IconaNodo(NodoCorrente.Parent.Parent, "WARNING");
        }

        /// <summary>
        /// Sets both keys so the node shows the same icon whether or not it is selected in the
        /// TreeView.
        /// </summary>
        private void IconaNodo(System.Windows.Forms.TreeNode NodoCorrente, string icona)
        {
            NodoCorrente.ImageKey = icona;
            NodoCorrente.SelectedImageKey = icona;
        }

        /// <summary>
        /// Jerk-limit check on a spiral. The full test requires A ≥ Amin = sqrt((V³ −
        /// 9.81·V·R·|qe−qs|)/Jlim), with V in m/s, Jlim = 50.4/speed, R the smaller of the two
        /// radii, and qs, qe the absolute cross slopes at the ends. Any exception in the full test
        /// falls back to the simplified rule A ≥ 0.021·speed². If that throws too, the check is
        /// reported as not verifiable.
        /// </summary>
        private void Check_Limitazione_Contraccolpo(double StartStation, double EndStation, object p1, System.Windows.Forms.TreeNode NodoCorrente, double A1, double speed, double Rin, double Rout, StreamWriter writer)
        {
            Autodesk.AutoCAD.EditorInput.Editor ed = Acad.DocumentManager.MdiActiveDocument.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database dbCor = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;

            Transaction trans = dbCor.TransactionManager.TopTransaction;
            {
                try
                {
                    // Cross slope of the left outside shoulder at each end of the spiral. Taking
                    // absolute values makes only the size of the change matter, not its side.
                    double pendenzaTistart = System.Math.Abs(m_Alignment.GetCrossSlopeAtStation(StartStation, SuperelevationCrossSegmentType.LeftOutShoulderCrossSlope, false));
                    double pendenzaTiend = System.Math.Abs(m_Alignment.GetCrossSlopeAtStation(EndStation, SuperelevationCrossSegmentType.LeftOutShoulderCrossSlope, false));

                    // The limit falls as speed rises; at 90 km/h it is 50.4/90 = 0.56.
                    double Jlim = 50.4 / speed;
                    double R2app = Rin;
                    // The smaller radius is the one used, so an infinite radius at a tangent end
                    // gives way to the finite one.
                    if (Rout < Rin) R2app = Rout;

                    // km/h to m/s; 90 km/h becomes 25.
                    double Vmperc = speed / 3.6;

                    // Example: speed 90, R 500 and a slope difference of 0.05. V³/Jlim =
                    // 15625/0.56 ≈ 27901.8, and the slope term is 9.81·25·500·0.05/0.56 ≈ 10948.7,
                    // so Amin = sqrt(16953.1) ≈ 130.2.
                    double Amin = Math.Sqrt(System.Math.Pow(Vmperc, 3) / Jlim - 9.81 * Vmperc * R2app * System.Math.Abs(pendenzaTiend - pendenzaTistart) / Jlim);

                    // Math.Sqrt of a negative radicand returns NaN. That happens when the slope
                    // term exceeds the speed term, and the case is only flagged with BLUE_WARNING
                    // on the child rather than STOP.
                    if (double.IsNaN(Amin)) //formula completa non applicabile
                    {
                        writer.WriteLine("**NO** > Impossibile utilizzare la formula completa per la verifica del contraccolpo");

                        NodoCorrente.ImageKey = "WARNING";
                        NodoCorrente.SelectedImageKey = "WARNING";
                        System.Windows.Forms.TreeNode newNode = NodoCorrente.Nodes.Add("Impossibile utilizzare la formula completa per la verifica del contraccolpo");
                        newNode.ImageKey = "BLUE_WARNING";
                        newNode.SelectedImageKey = "BLUE_WARNING";

                        NodoCorrente.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.SelectedImageKey = "WARNING";
                        NodoCorrente.Parent.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.Parent.SelectedImageKey = "WARNING";
                    }
                    else  //calcolo completo quando la pendenza trasversale è conosciuta
                    {
                        // Amin is written to the report unrounded, while A is rounded to three
                        // decimals.
                        if (A1 >= Amin)
                        {
                            writer.WriteLine("       > Limitazione contraccolpo verificata: A = " + Math.Round(A1, 3) + " >= " + Amin);
                            NodoCorrente.ImageKey = "OK"; NodoCorrente.SelectedImageKey = "OK";
                        }

                        else
                        {
                            string errorMsg = "Limitazione contraccolpo *NON* verificata: A = " + Math.Round(A1, 3) + " < " + Amin;
                            writer.WriteLine("**NO** > " + errorMsg);
                            NodoCorrente.ImageKey = "WARNING";
                            NodoCorrente.SelectedImageKey = "WARNING";
                            System.Windows.Forms.TreeNode newNode = NodoCorrente.Nodes.Add(errorMsg);
                            newNode.ImageKey = "STOP";
                            newNode.SelectedImageKey = "STOP";
                            NodoCorrente.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.SelectedImageKey = "WARNING";
                            NodoCorrente.Parent.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.Parent.SelectedImageKey = "WARNING";
                        }
                    }
                }
                catch
                {
                    // Reached when the cross-slope lookup or any step of the full test throws. At
                    // 90 km/h the simplified bound is 0.021·8100 = 170.1.
                    try
                    {
                        if (A1 >= (0.021 * speed * speed)) //--> provo quella semplificata
                        {
                            writer.WriteLine("       > Limitazione contraccolpo verificata: A = " + Math.Round(A1, 3) + " >= 0,021 x V^2 = " + Math.Round(0.021 * speed * speed, 3));
                            NodoCorrente.ImageKey = "OK"; NodoCorrente.SelectedImageKey = "OK";
                        }
                        else
                        {
                            string errorMsg = "Limitazione contraccolpo *NON* verificata: A = " + Math.Round(A1, 3) + " < 0,021 x V^2 = " + Math.Round(0.021 * speed * speed, 3);
                            writer.WriteLine("**NO** > " + errorMsg);
                            NodoCorrente.ImageKey = "WARNING";
                            NodoCorrente.SelectedImageKey = "WARNING";
                            System.Windows.Forms.TreeNode newNode = NodoCorrente.Nodes.Add(errorMsg);
                            newNode.ImageKey = "STOP";
                            newNode.SelectedImageKey = "STOP";
                            NodoCorrente.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.SelectedImageKey = "WARNING";
                            NodoCorrente.Parent.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.Parent.SelectedImageKey = "WARNING";
                        }
                    }
                    catch
                    {
                        // Only reached if the simplified comparison or its report and tree writes
                        // throw.
                        string errorMsg = "Limitazione contraccolpo *NON* verificabile senza Calcolo sopraelevazione in curva";
                        writer.WriteLine("**NO** > " + errorMsg);
                        NodoCorrente.ImageKey = "WARNING";
                        NodoCorrente.SelectedImageKey = "WARNING";
                        System.Windows.Forms.TreeNode newNode = NodoCorrente.Nodes.Add(errorMsg);
                        newNode.ImageKey = "STOP";
                        newNode.SelectedImageKey = "STOP";
                        NodoCorrente.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.SelectedImageKey = "WARNING";
                        NodoCorrente.Parent.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.Parent.SelectedImageKey = "WARNING";
                    }
                }
            }
        }


        /// <summary>
        /// Jerk-limit check that decides on the simplified rule A ≥ 0.021·speed² alone. The
        /// cross-slope reads and the Amin formula still run first, inside the try. If they throw,
        /// the catch repeats the same simplified test. If that throws too, the check is reported as
        /// not verified with the same message.
        /// </summary>
        private void Check_Limitazione_Contraccolpo_semplificata(double StartStation, double EndStation, object p1, System.Windows.Forms.TreeNode NodoCorrente, double A1, double speed, double Rin, double Rout, StreamWriter writer)
        {
            Autodesk.AutoCAD.EditorInput.Editor ed = Acad.DocumentManager.MdiActiveDocument.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database dbCor = HostApplicationServices.WorkingDatabase;

            Transaction trans = dbCor.TransactionManager.TopTransaction;
            {
                try
                {
                    // An exception from these lookups sends control to the catch below, which runs
                    // the same simplified comparison.
                    double pendenzaTistart = System.Math.Abs(m_Alignment.GetCrossSlopeAtStation(StartStation, SuperelevationCrossSegmentType.LeftOutShoulderCrossSlope, false));
                    double pendenzaTiend = System.Math.Abs(m_Alignment.GetCrossSlopeAtStation(EndStation, SuperelevationCrossSegmentType.LeftOutShoulderCrossSlope, false));

                    double Jlim = 50.4 / speed;
                    double R2app = Rin;
                    if (Rout < Rin) R2app = Rout;

                    double Vmperc = speed / 3.6;

                    double Amin = System.Math.Sqrt(System.Math.Pow(Vmperc, 3) / Jlim - 9.81 * Vmperc * R2app * System.Math.Abs(pendenzaTiend - pendenzaTistart) / Jlim);

                    // For example, A = 180 at 90 km/h passes, since the bound is 170.1.
                    if (A1 >= (0.021 * speed * speed)) //--> provo quella semplificata
                    {
                        writer.WriteLine("       > Limitazione contraccolpo semplificata verificata: A = " + Math.Round(A1, 3) + " >= 0,021 x V^2 = " + Math.Round(0.021 * speed * speed, 3));
                        NodoCorrente.ImageKey = "OK"; NodoCorrente.SelectedImageKey = "OK";
                    }
                    else
                    {
                        string errorMsg = "Limitazione contraccolpo semplificata *NON* verificata: A = " + Math.Round(A1, 3) + " < 0,021 x V^2 = " + Math.Round(0.021 * speed * speed, 3);
                        writer.WriteLine("**NO** > " + errorMsg);

                        NodoCorrente.ImageKey = "WARNING"; NodoCorrente.SelectedImageKey = "WARNING";
                        System.Windows.Forms.TreeNode newNode = NodoCorrente.Nodes.Add(errorMsg);
                        newNode.ImageKey = "STOP"; newNode.SelectedImageKey = "STOP";
                        NodoCorrente.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.SelectedImageKey = "WARNING";
                        NodoCorrente.Parent.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.Parent.SelectedImageKey = "WARNING";
                    }
                }
                catch
                {
                    try
                    {
                        if (A1 >= (0.021 * speed * speed)) //--> provo quella semplificata
                        {
                            writer.WriteLine("       > Limitazione contraccolpo semplificata verificata: A = " + Math.Round(A1, 3) + " >= 0,021 x V^2 = " + Math.Round(0.021 * speed * speed, 3));
                            NodoCorrente.ImageKey = "OK"; NodoCorrente.SelectedImageKey = "OK";
                        }
                        else
                        {
                            string errorMsg = "Limitazione contraccolpo semplificata *NON* verificata: A = " + Math.Round(A1, 3) + " < 0,021 x V^2 = " + Math.Round(0.021 * speed * speed, 3);
                            writer.WriteLine("**NO** > " + errorMsg);
                            NodoCorrente.ImageKey = "WARNING"; NodoCorrente.SelectedImageKey = "WARNING";
                            System.Windows.Forms.TreeNode newNode = NodoCorrente.Nodes.Add(errorMsg);
                            newNode.ImageKey = "STOP"; newNode.SelectedImageKey = "STOP";
                            NodoCorrente.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.SelectedImageKey = "WARNING";
                            NodoCorrente.Parent.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.Parent.SelectedImageKey = "WARNING";
                        }
                    }
                    catch
                    {
                        // The same failure text is written here whatever A was, because the
                        // comparison above could not complete.
                        string errorMsg = "Limitazione contraccolpo semplificata *NON* verificata: A = " + Math.Round(A1, 3) + " < 0,021 x V^2 = " + Math.Round(0.021 * speed * speed, 3);
                        writer.WriteLine("**NO** > " + errorMsg);
                        NodoCorrente.ImageKey = "WARNING"; NodoCorrente.SelectedImageKey = "WARNING";
                        System.Windows.Forms.TreeNode newNode = NodoCorrente.Nodes.Add(errorMsg);
                        newNode.ImageKey = "STOP"; newNode.SelectedImageKey = "STOP";
                        NodoCorrente.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.SelectedImageKey = "WARNING";
                        NodoCorrente.Parent.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.Parent.SelectedImageKey = "WARNING";
                    }
                }
            }
        }

        /// <summary>
        /// Roll check on a spiral: A must be at least a limit built from the reference distance d,
        /// the speed, the radii, and the sum of the absolute end cross slopes. Jlim is 18·d/speed.
        /// When no distance can be found, nothing is written and the node is left unchanged. Any
        /// exception is reported as the roll check being unverifiable without a superelevation
        /// calculation.
        /// </summary>
        private void Check_Criterio_Rollio(double StartStation, double EndStation, int i, System.Windows.Forms.TreeNode NodoCorrente, double A1, double speed, double Rin, double Rout, StreamWriter writer)
        {
            Autodesk.AutoCAD.EditorInput.Editor ed = Acad.DocumentManager.MdiActiveDocument.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database dbCor = HostApplicationServices.WorkingDatabase;
            Transaction trans = dbCor.TransactionManager.TopTransaction;
            {
                try
                {
                    // These lookups are the likeliest source of the exception handled by the
                    // catch, which reports the check as unverifiable.
                    double pendenzaTistart = System.Math.Abs(m_Alignment.GetCrossSlopeAtStation(StartStation, SuperelevationCrossSegmentType.LeftOutShoulderCrossSlope, false));
                    double pendenzaTiend = System.Math.Abs(m_Alignment.GetCrossSlopeAtStation(EndStation, SuperelevationCrossSegmentType.LeftOutShoulderCrossSlope, false));

                    double distRif = 0;
                    // A lane width of 0 means it is not known yet. The text of m_DistAsseCiglio is
                    // parsed into m_LargCorsia, so later calls reuse it. A failed parse leaves it
                    // at 0 and skips the check.
                    if (m_LargCorsia == 0)
                    {
                        if (double.TryParse(m_DistAsseCiglio.ToString(), out m_LargCorsia)) distRif = m_LargCorsia;
                        else { m_LargCorsia = 0; }
                    }
                    else
                    {
                        distRif = m_LargCorsia;
                    }
                    if (distRif != 0)
                    {
                        // For example, d = 3.5 at 90 km/h gives Jlim = 18·3.5/90 = 0.7.
                        double Jlim = 18 * distRif / speed;
                        double R2App = 0;
                        if (!double.IsInfinity(Rin) & !double.IsInfinity(Rout))
                        {
                            // With both radii finite, the limit is sqrt(d·(qs+qe)/(|1/Rin −
                            // 1/Rout|·Jlim/100)), the same whether the spiral runs to the smaller
                            // or to the larger radius.
                            R2App = System.Math.Sqrt(distRif * (pendenzaTistart + pendenzaTiend) / (System.Math.Abs(1 / Rin - 1 / Rout) * Jlim / 100));
                        }
                        else
                        {
                            // With one radius infinite, the finite one is used. If both are
                            // infinite, R is Rout, the limit is infinite and the check fails.
                            double R;
                            if (!double.IsInfinity(Rin)) R = Rin; else { R = Rout; }
                            // Example: R 500, d 3.5, Jlim 0.7 and a slope sum of 0.095 give
                            // sqrt(500/0.7·100·3.5·0.095) = sqrt(23750) ≈ 154.1.
                            R2App = System.Math.Sqrt(R / Jlim * 100 * distRif * (pendenzaTistart + pendenzaTiend));
                        }

                        // The computed limit is reported unrounded next to A rounded to three
                        // decimals.
                        if (A1 >= R2App)
                        {
                            writer.WriteLine("       > Limitazione rollio verificata: A = " + Math.Round(A1, 3) + " >= " + R2App);
                            NodoCorrente.ImageKey = "OK"; NodoCorrente.SelectedImageKey = "OK";
                        }
                        else
                        {
                            string errorMsg = "Limitazione rollio *NON* verificata: A = " + Math.Round(A1, 3) + " < " + R2App;
                            writer.WriteLine("**NO** > " + errorMsg);
                            NodoCorrente.ImageKey = "WARNING";
                            NodoCorrente.SelectedImageKey = "WARNING";
                            System.Windows.Forms.TreeNode newNode = NodoCorrente.Nodes.Add(errorMsg);
                            newNode.ImageKey = "STOP";
                            newNode.SelectedImageKey = "STOP";
                            NodoCorrente.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.SelectedImageKey = "WARNING";
                            NodoCorrente.Parent.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.Parent.SelectedImageKey = "WARNING";
                        }
                    }
                }
                catch
                {
                    string errorMsg = "Limitazione rollio *NON* verificabile senza Calcolo sopraelevazione in curva";
                    writer.WriteLine("**NO** > " + errorMsg);
                    NodoCorrente.ImageKey = "WARNING";
                    NodoCorrente.SelectedImageKey = "WARNING";
                    System.Windows.Forms.TreeNode newNode = NodoCorrente.Nodes.Add(errorMsg);
                    newNode.ImageKey = "STOP";
                    newNode.SelectedImageKey = "STOP";
                    NodoCorrente.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.SelectedImageKey = "WARNING";
                    NodoCorrente.Parent.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.Parent.SelectedImageKey = "WARNING";
                }
            }
        }

        /// <summary>
        /// Optical check on a spiral. A must lie between the larger radius divided by 3 and the
        /// smaller radius; radii of 1,000,000 or more count as a straight end. Despite their names,
        /// Rmax holds the smaller radius (the upper bound) and Rmin the larger (the lower bound,
        /// before dividing by 3).
        /// </summary>
        private void Check_Criterio_Ottico(object p1, System.Windows.Forms.TreeNode NodoCorrente, double A, double Rin, double Rout, StreamWriter writer)
        {
            double Rmax = 1000000;
            double Rmin = 0;
            if (Rin < 1000000)
            {
                if (Rout < 1000000)
                {
                    // Example: Rin 300 and Rout 600 give bounds 600/3 = 200 and 300, so A must be
                    // in [200, 300].
                    Rmax = Math.Min(Rin, Rout);
                    Rmin = Math.Max(Rin, Rout);
                }
                else
                {
                    // With one finite radius both bounds come from it; R = 450 allows A in [150,
                    // 450].
                    Rmax = Rin;
                    Rmin = Rin;
                }
            }
            else if (Rout < 1000000)
            {
                Rmax = Rout;
                Rmin = Rout;
            }
            else
            {
                // Both ends straight: no bound can be formed, so the check fails and the method
                // returns early.
                string errorMsg = "Criterio ottico *NON* verificato: i valori dei raggi in ingresso/uscita non sono validi";
                writer.WriteLine("**NO** > " + errorMsg);
                NodoCorrente.ImageKey = "WARNING"; NodoCorrente.SelectedImageKey = "WARNING";
                System.Windows.Forms.TreeNode newNode = NodoCorrente.Nodes.Add(errorMsg);
                newNode.ImageKey = "STOP";
                newNode.SelectedImageKey = "STOP";
                NodoCorrente.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.SelectedImageKey = "WARNING";
                NodoCorrente.Parent.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.Parent.SelectedImageKey = "WARNING";
                return;
            }

            if (A >= (Rmin / 3) & A <= (Rmax))
            {
                writer.WriteLine("       > Criterio ottico verificato: A = " + Math.Round(A, 3) + " compreso in tra " + Math.Round(Rmin / 3, 3) + " e " + Math.Round(Rmax, 3));
                NodoCorrente.ImageKey = "OK"; NodoCorrente.SelectedImageKey = "OK";
            }

            else
            {
                string errorMsg = "Criterio ottico *NON* verificato: A = " + Math.Round(A, 3) + ", Rin = " + Math.Round(Rin, 3) + ", Rout = " + Math.Round(Rout, 3);
                writer.WriteLine("**NO** > " + errorMsg);
                NodoCorrente.ImageKey = "WARNING"; NodoCorrente.SelectedImageKey = "WARNING";
                System.Windows.Forms.TreeNode newNode = NodoCorrente.Nodes.Add(errorMsg);
                newNode.ImageKey = "STOP"; newNode.SelectedImageKey = "STOP";
                NodoCorrente.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.SelectedImageKey = "WARNING";
                NodoCorrente.Parent.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.Parent.SelectedImageKey = "WARNING";
            }
        }

        /// <summary>
        /// Requires the ratio of two spiral parameters A1/A2 to lie within [2/3, 3/2]. For example,
        /// 200/250 = 0.8 passes and 100/200 = 0.5 fails. An A2 of 0 makes the ratio infinite or
        /// NaN, and both fail the comparison.
        /// </summary>
        private void Check_Uso_Clotoidi(object p1, System.Windows.Forms.TreeNode NodoCorrente, double A1, double A2, StreamWriter writer)
        {
            if ((2.0 / 3) <= (A1 / A2) & (A1 / A2) <= (3.0 / 2))
            {
                writer.WriteLine("       > Campo di utilizzo clotoidi verificato: A1/A2 = " + Math.Round(A1, 3) + "/" + Math.Round(A2, 3) + " = " + Math.Round(A1 / A2, 3) + " conpreso tra 2/3 e 3/2");
                NodoCorrente.ImageKey = "OK"; NodoCorrente.SelectedImageKey = "OK";
            }

            else
            {
                string errorMsg = "Campo di utilizzo clotoidi *NON* verificato: A1/A2 = " + Math.Round(A1, 3) + "/" + Math.Round(A2, 3) + " = " + Math.Round(A1 / A2, 3) + " *NON* conpreso tra 2/3 e 3/2";
                writer.WriteLine("**NO** > " + errorMsg);
                NodoCorrente.ImageKey = "WARNING"; NodoCorrente.SelectedImageKey = "WARNING";
                System.Windows.Forms.TreeNode newNode = NodoCorrente.Nodes.Add(errorMsg);
                newNode.ImageKey = "STOP"; newNode.SelectedImageKey = "STOP";
                NodoCorrente.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.SelectedImageKey = "WARNING";
                NodoCorrente.Parent.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.Parent.SelectedImageKey = "WARNING";
            }
        }

        /// <summary>
        /// Writes the element's start and end coordinates, rounded to three decimals, to the
        /// report. It adds two child nodes keyed "P1" and "P2" whose Tag holds the unrounded
        /// Point2d.
        /// </summary>
        private void ScriviPuntoInizialeFinale(Point2d StartPoint, Point2d EndPoint, System.Windows.Forms.TreeNode NodoCorrente, StreamWriter writer)
        {
            string StartPointMEX = "Punto Iniziale = (" + Math.Round(StartPoint.X, 3) + "," + Math.Round(StartPoint.Y, 3) + ")";
            string EndPointMEX = "Punto Finale = (" + Math.Round(EndPoint.X, 3) + "," + Math.Round(EndPoint.Y, 3) + ")";
            writer.WriteLine("       > " + StartPointMEX + ", " + EndPointMEX);
            System.Windows.Forms.TreeNode newNode = NodoCorrente.Nodes.Add("P1", StartPointMEX);
            newNode.Tag = StartPoint;
            newNode = NodoCorrente.Nodes.Add("P2", EndPointMEX);
            newNode.Tag = EndPoint;
        }

        /// <summary>
        /// Overload for a whole spiral entity. It reads A, the two radii, the stations and the end
        /// points, then passes them with the given speed as the highest design speed to
        /// Verifica_Clotoide_Output.
        /// </summary>
        private void Verifica_Clotoide(int i, string subelement, AlignmentSpiral oSPiral, System.Windows.Forms.TreeNodeCollection Tree, StreamWriter writer, double speed)
        {
            double A1 = oSPiral.A;
            double Rin = oSPiral.RadiusIn;
            double Rout = oSPiral.RadiusOut;

            double endStation = oSPiral.EndStation;
            double startStation = oSPiral.StartStation;
            Point2d StartPoint = oSPiral.StartPoint;
            Point2d EndPoint = oSPiral.EndPoint;

            double HighestDesignSpeed = speed;

            Verifica_Clotoide_Output(i, subelement, startStation, endStation, A1, Rin, Rout, HighestDesignSpeed, StartPoint, EndPoint, Tree, writer);
        }

        /// <summary>
        /// Overload for a spiral sub-entity of a compound entity. It takes the highest design speed
        /// from the caller and forwards the same values to Verifica_Clotoide_Output.
        /// </summary>
        private void Verifica_Clotoide(object i, string subelement, AlignmentSubEntitySpiral oSPiral, double HighestDesignSpeed, System.Windows.Forms.TreeNodeCollection Tree, StreamWriter writer)
        {
            double A1 = oSPiral.A;
            double Rin = oSPiral.RadiusIn;
            double Rout = oSPiral.RadiusOut;

            double endStation = oSPiral.EndStation;
            double startStation = oSPiral.StartStation;
            Point2d StartPoint = oSPiral.StartPoint;
            Point2d EndPoint = oSPiral.EndPoint;

            Verifica_Clotoide_Output(i, subelement, startStation, endStation, A1, Rin, Rout, HighestDesignSpeed, StartPoint, EndPoint, Tree, writer);
        }

        /// <summary>
        /// Reports a tangent whose length l is below the minimum l_min for the speed. The one
        /// exception is a tangent between two spirals turning opposite ways: it passes when l ≤ (A1
        /// + A2)/12.5, and otherwise fails with a combined message. An exception at any step ends
        /// the method silently, with no further line or node.
        /// </summary>
        private void Verifica_Rettifilo_Output(int i, double l, System.Windows.Forms.TreeNode NodoCorrente, int l_min, double speed, StreamWriter writer)
        {
            bool passato = false;

            try
            {
                Autodesk.AutoCAD.EditorInput.Editor ed = Acad.DocumentManager.MdiActiveDocument.Editor;
                Autodesk.AutoCAD.DatabaseServices.Database dbCor = HostApplicationServices.WorkingDatabase;
                Transaction trans = dbCor.TransactionManager.TopTransaction;
                {
                    // Only an entity with one neighbour on each side can be such an inflection
                    // tangent; the first and last entities go straight to the generic report.
                    if (i > 0 & i < (m_Alignment.Entities.Count - 1))
                    {
                        AlignmentEntity testEntityBack = m_Alignment.Entities.GetEntityByOrder(i - 1);
                        AlignmentEntity testEntityForward = m_Alignment.Entities.GetEntityByOrder(i + 1);
                        // A neighbour counts as a spiral when it is a spiral entity, or a compound
                        // entity whose sub-entity next to the tangent (the last of the one behind,
                        // the first of the one ahead) is a spiral.
                        if ((testEntityBack.EntityType == AlignmentEntityType.Spiral | (testEntityBack.SubEntityCount > 1 & testEntityBack[testEntityBack.SubEntityCount - 1].SubEntityType == AlignmentSubEntityType.Spiral)) &
                        (testEntityForward.EntityType == AlignmentEntityType.Spiral | (testEntityForward.SubEntityCount > 1 & testEntityForward[0].SubEntityType == AlignmentSubEntityType.Spiral)))
                        {
                            double testEntityBackParam_A;
                            double testEntityForwardParam_A;
                            SpiralDirectionType testEntityBackParam_sSx;
                            SpiralDirectionType testEntityForwardParam_sSx;

                            if (testEntityBack.EntityType == AlignmentEntityType.Spiral)
                            {
                                // The spiral's direction is kept so the two neighbours' turning
                                // senses can be compared.
                                AlignmentSpiral oSpiral = (AlignmentSpiral)testEntityBack; testEntityBackParam_A = oSpiral.A; testEntityBackParam_sSx = oSpiral.Direction;
                            }
                            else
                            {
                                AlignmentSubEntitySpiral oSpiral = (AlignmentSubEntitySpiral)testEntityBack[testEntityBack.SubEntityCount - 1]; testEntityBackParam_A = oSpiral.A; testEntityBackParam_sSx = oSpiral.Direction;
                            }

                            if (testEntityForward.EntityType == AlignmentEntityType.Spiral)
                            {
                                AlignmentSpiral oSpiral = (AlignmentSpiral)testEntityForward; testEntityForwardParam_A = oSpiral.A; testEntityForwardParam_sSx = oSpiral.Direction;
                            }
                            else
                            {
                                AlignmentSubEntitySpiral oSpiral = (AlignmentSubEntitySpiral)testEntityForward[0]; testEntityForwardParam_A = oSpiral.A; testEntityForwardParam_sSx = oSpiral.Direction;
                            }

                            // Opposite directions mark an inflection between reverse curves; the
                            // same direction falls through to the generic short-tangent report.
                            if (testEntityBackParam_sSx != testEntityForwardParam_sSx)
                            {
                                // Example: A values of 200 and 250 give (200 + 250)/12.5 = 36, so
                                // a 30 m tangent passes and a 40 m one fails.
                                double A1p2 = (testEntityBackParam_A + testEntityForwardParam_A) / 12.5;

                                if (l <= A1p2)
                                {
                                    writer.WriteLine("       > rettilineo di flesso massimo consentito ((A1+A2)/12,5)");
                                    NodoCorrente.ImageKey = "OK"; NodoCorrente.SelectedImageKey = "OK";
                                }
                                else
                                {
                                    writer.WriteLine("**NO** > Lunghezza MIN del rettifilo non raggiunta (" + l_min + "m MIN a " + speed + "Km/h) e rettilineo di flesso di lunghezza maggiore al massimo consentito ((A1+A2)/12,5)");
                                    NodoCorrente.ImageKey = "WARNING"; NodoCorrente.SelectedImageKey = "WARNING";
                                    System.Windows.Forms.TreeNode newNode = NodoCorrente.Nodes.Add("Lunghezza MIN del rettifilo non raggiunta (" + l_min + "m MIN a " + speed + "Km/h) e rettilineo di flesso di lunghezza maggiore al massimo consentito ((A1+A2)/12,5)");
                                    newNode.ImageKey = "STOP"; newNode.SelectedImageKey = "STOP";
                                    NodoCorrente.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.SelectedImageKey = "WARNING";
                                    NodoCorrente.Parent.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.Parent.SelectedImageKey = "WARNING";
                                }
                                // Set for both outcomes, so the generic short-tangent message
                                // below is not added as well.
                                passato = true;
                            }
                        }
                    }
                }

                // Reached for a tangent at either end of the alignment, one without a spiral on
                // both sides, or one whose spirals turn the same way.
                if (passato == false)
                {
                    writer.WriteLine("**NO** > Lunghezza MIN del rettifilo non raggiunta (" + l_min + "m MIN a " + speed + "Km/h)");
                    NodoCorrente.ImageKey = "WARNING";
                    NodoCorrente.SelectedImageKey = "WARNING";
                    System.Windows.Forms.TreeNode newNode = NodoCorrente.Nodes.Add("Lunghezza MIN del rettifilo non raggiunta (" + l_min + "m MIN a " + speed + "Km/h)");
                    newNode.ImageKey = "STOP";
                    newNode.SelectedImageKey = "STOP";
                    NodoCorrente.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.SelectedImageKey = "WARNING";
                    NodoCorrente.Parent.Parent.ImageKey = "WARNING"; NodoCorrente.Parent.Parent.SelectedImageKey = "WARNING";
                }
            }
            catch
            {
            }
        }
    }
}
