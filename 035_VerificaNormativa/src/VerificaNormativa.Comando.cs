/*
 * Runs the VerificaNormativa command, which checks one alignment's geometry against limits taken
 * from its criteria XML. The steps run in a fixed order: version check, alignment choice,
 * criteria-file check, report file, parsing of road types and speed/radius pairs into
 * FormTipodiStrada, XDATA defaults, the dialog, storing the inputs, then one pass over the
 * entities by order. Each entity is sent, by EntityType, to tangent, arc, spiral or spiral-group
 * checks that write their findings to the text report and to a tree in the results palette. One
 * transaction spans the run, and V_progetto carries the last known design speed from entity to
 * entity.
 */
using System;
using Autodesk.AutoCAD;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.EditorInput;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Autodesk.Civil;
using Autodesk.Aec;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using Exception = System.Exception;

namespace VerificaNormativa
{
    public partial class VerificaNormativa : IExtensionApplication
    {
        /// <summary>
        /// Registered as the VerificaNormativa command. Every return statement after the report
        /// writer is created closes it first, so whatever step ends the run, the partial report on
        /// disk is flushed.
        /// </summary>
        [CommandMethod("VerificaNormativa")]
        public void AvviaVerifica()
        {
            // The lane width is reset at the start of every run so a value from an earlier run
            // cannot leak into this one.
            m_LargCorsia = 0d;

            // Only Civil 3D releases whose version id is above 7.5 are accepted; anything at or
            // below this stops the command before any document access.
            if (Autodesk.Aec.ProductInformation.VersionIdAsDouble <= 7.5d)
            {
                // With an unsupported version only this message is written. No transaction, file
                // or dialog is created, and the method ends after the if/else.
                ScriviMsgRigaComando("Versione di C3D non supportata");
            }
            else
            {
                // The version shown is the executing assembly's own version, so the command line
                // always names the build that ran.
                ScriviMsgRigaComando($"Verifica Normativa CK IT v.{System.Reflection.Assembly.GetExecutingAssembly().GetName().Version}");
                // GetCivilObject must run before the transaction is opened, because the
                // transaction is started from m_Database.
                GetCivilObject();
                // m_Alignment is cleared so the null check further down only sees an alignment
                // picked in this run.
                m_Alignment = null;
                // Exceptions not handled by an inner catch are shown in the ERRORE [998] box below
                // instead of leaving the method.
                try
                {
                    // The alignments and the chosen profile are opened through this transaction,
                    // so m_Alignment and m_ProfiloVel stay usable until the using block ends.
                    using (Transaction tr = m_Database.TransactionManager.StartTransaction())
                    {
                        // An empty drawing ends the command. Exactly one alignment is taken
                        // without asking. Several alignments open the selection dialog.
                        ObjectIdCollection Alignmentids2 = m_doc.GetAlignmentIds();
                        if (Alignmentids2.Count == 0)
                        {
                            // The bracketed code in each caption, here ST003, names the exit
                            // point. The same code is used again later when no alignment ends up
                            // selected.
                            Interaction.MsgBox("Non è presente nessun tracciato da analizzare!", MsgBoxStyle.Exclamation, "SELEZIONE TRACCIATO [ST003]");
                            // Nothing has been created yet, so returning only disposes the
                            // transaction.
                            return;
                        }
                        else if ((Alignmentids2.Count > 1))
                        {
                            // The alignment dialog is only built when there is a real choice
                            // between two or more alignments.
                            FormSelezioneTracciato ucc;
                            ucc = new FormSelezioneTracciato();
                            // Each alignment is opened read-only so its name can go into the
                            // combo. m_Alignment temporarily holds each one and is reassigned
                            // after the dialog closes.
                            foreach (var alignmentId in Alignmentids2)
                            {
                                // Opening each alignment ForRead is enough to read its name.
                                // Nothing in this loop changes the drawing.
                                m_Alignment = (Autodesk.Civil.DatabaseServices.Alignment)tr.GetObject((Autodesk.AutoCAD.DatabaseServices.ObjectId)alignmentId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                                // The Alignment object itself is handed to the form. The matching
                                // loop further down depends on the combo text being comparable
                                // with Alignment.Name.
                                ucc.FormPopulateCombo(m_Alignment);
                            }
                            // Preselecting index 0 gives the dialog a valid default. This assumes
                            // the combo got at least one item, which holds because this branch
                            // needs more than one alignment.
                            ucc.ComboTracciato.SelectedIndex = 0;
                            // This try wraps only the showing and checking of the dialog, so a
                            // failure here gets its own ST002 caption instead of the generic
                            // ERRORE [998].
                            try
                            {
                                // A dialog that closes with anything other than OK, or that
                                // throws, ends the command before any file or tree output is made.
                                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(ucc);
                                if ((ucc.DialogResult != System.Windows.Forms.DialogResult.OK))
                                {
                                    // ST001 marks a cancelled choice. No report file exists yet,
                                    // so there is nothing to close.
                                    Interaction.MsgBox("Selezione del tracciato annullata", MsgBoxStyle.Exclamation, "SELEZIONE TRACCIATO [ST001]");
                                    return;
                                }
                            }
                            catch (Exception ex)
                            {
                                // Only the exception message is shown, and the command ends
                                // without touching the drawing.
                                Interaction.MsgBox("Selezione tracciato - " + ex.Message, MsgBoxStyle.Critical, "ERRORE [ST002]");
                                return;
                            }
                            // The alignment is found again by matching its name against the combo
                            // text. If no name matches, the loop ends with m_Alignment still
                            // holding the last alignment in the collection.
                            foreach (var alignmentId in Alignmentids2)
                            {
                                //Deve prendere il tracciato!
                                m_Alignment = (Autodesk.Civil.DatabaseServices.Alignment)tr.GetObject((Autodesk.AutoCAD.DatabaseServices.ObjectId)alignmentId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                                // The comparison is case-sensitive because the last argument is
                                // false, so names that differ only in case do not match.
                                if (Operators.CompareString(m_Alignment.Name, ucc.ComboTracciato.Text, false) == 0)
                                {
                                    // Without this break the loop would go on and leave
                                    // m_Alignment on the last alignment in the collection rather
                                    // than on the match.
                                    break;
                                }
                            }
                            //Altrimenti legge il primo
                        }
                        else
                        {
                            // With a single alignment the dialog is skipped and index 0 is read
                            // directly.
                            m_Alignment = (Autodesk.Civil.DatabaseServices.Alignment)tr.GetObject(Alignmentids2[0], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                        }

                        // When m_Alignment is null, the else branch at the end shows only ERRORE
                        // [ST003], and the transaction is still committed after it.
                        if ((m_Alignment != null))
                        {
                            // The check accepts only criteria files whose upper-cased name
                            // contains the Italian DM 05.11.2001 key. Any other criteria file
                            // stops the run before the report file is created.
                            if (m_Alignment.CriteriaFileName.ToUpper().Contains("IT_DM-STRADE_05.11.2001") == false)
                            {
                                // The message repeats the criteria file now assigned, in brackets,
                                // so the user sees which file was rejected. The caption code is
                                // 110.
                                Interaction.MsgBox("ERRORE: per la verifica della normativa si deve assegnare al tracciato un file di parametri IT_DM-Strade_05.11.2001-(v.*).XML\r\n[" + m_Alignment.CriteriaFileName + "]", MsgBoxStyle.Critical, "ERRORE [110]");
                                return;
                            }

                            // Open output file for writing
                            fs = System.IO.Path.GetTempPath() + "Verifica_Normativa.txt";

                            // fs points to Verifica_Normativa.txt in the user's temp folder.
                            // StreamWriter on a path overwrites an existing file, so each run
                            // replaces the last report. The writer is declared outside the try so
                            // every later step can write to it or close it.
                            System.IO.StreamWriter fileSw;
                            try
                            {
                                // If the report file cannot be created, the command stops here.
                                // Nothing has been written to the tree or to XDATA at this point.
                                fileSw = new System.IO.StreamWriter(fs);
                            }
                            catch (Exception)
                            {
                                // ERRORE [111] includes the full path that could not be opened.
                                Interaction.MsgBox("ERRORE: non riesco a creare il file di output '" + fs + "'", MsgBoxStyle.Critical, "ERRORE [111]");
                                return;
                            }

                            // The report opens with a banner naming the criteria file, so each
                            // report records which configuration produced it.
                            fileSw.WriteLine("=============================================");
                            fileSw.WriteLine("Lettura file di configurazione:");
                            fileSw.WriteLine(m_Alignment.CriteriaFileName);
                            fileSw.WriteLine("=============================================");

                            // The results palette is prepared before the road-type form is filled,
                            // so the tree is ready to receive nodes when the entity loop starts.
                            FormRisultatiAnalisi_Prepara();
                            // A new FormTipodiStrada is built on every run, so combo entries and a
                            // speed diagram picked in an earlier run cannot carry over.
                            FormTipodiStrada FTDS;
                            FTDS = new FormTipodiStrada();
                            // Reset default
                            FTDS.FormReset();

                            // Load the XML to retrive the Type of road
                            try
                            {
                                // Parsing, combo filling and the XDATA defaults all run inside
                                // this try. Only the XDATA reading has its own inner handler.
                                XmlDocument xmlDoc = new XmlDocument();
                                // With a null resolver the criteria XML is loaded without
                                // resolving external DTDs or entities, so only the local file is
                                // read.
                                xmlDoc.XmlResolver = null;
                                // The path is the alignment's CriteriaFileName, already checked
                                // for the standard's key. A missing or malformed file throws into
                                // the ERRORE [222] handler.
                                xmlDoc.Load(m_Alignment.CriteriaFileName);

                                // Each MinimumRadiusTable element is one road type. Its "name"
                                // attribute becomes a combo entry and a line in the report.
                                XmlNodeList elemList = xmlDoc.GetElementsByTagName("MinimumRadiusTable");

                                // ridar and riimin index the rows of the first speed and its
                                // radius, ridmax and rimax those of the second. The swap below
                                // moves whole pairs between these rows.
                                int ridar = 0;
                                int ridmax = 2; // rows
                                int riimin = 1;
                                int rimax = 3; // rows
                                // Layout of ridi, one column per road type: row 0 is the first
                                // speed, row 1 its radius, row 2 the second speed, row 3 its
                                // radius. The column index matches ridd.
                                double[,] ridi = new double[5, elemList.Count + 1];
                                // ridd holds the road-type names by column, in the same order as
                                // the combo entries. Both arrays have one more column than there
                                // are tables.
                                string[] ridd = new string[elemList.Count + 1];

                                // loopTo is fixed at Count - 1 when the loop starts. With no
                                // MinimumRadiusTable element the body never runs, and the combo
                                // stays empty.
                                for (int i = 0, loopTo = elemList.Count - 1; i <= loopTo; i++)
                                {
                                    // A MinimumRadiusTable without a "name" attribute throws here.
                                    // That exception is caught below as an XML read error and ends
                                    // the command.
                                    ridd[i] = elemList[i].Attributes["name"].InnerText;
                                    // The name goes into the report before its speed/radius lines,
                                    // so the report lists each type followed by its pairs.
                                    fileSw.WriteLine(ridd[i]);
                                    // The combo entry is added before the child-count check, so a
                                    // type rejected just below is already in the combo when the
                                    // run stops.
                                    FTDS.FormPopulateCombo(ridd[i]);
                                    // Road types with no child nodes still go into the combo but
                                    // get no speed/radius pair.
                                    if (elemList[i].HasChildNodes)
                                    {
                                        // Check how many children the node have
                                        if (elemList[i].ChildNodes.Count > 2)
                                            Interaction.MsgBox("ATTENZIONE: solo i primi due valori di velocità/raggio verranno considerati dal file XML per il tipo di strada '" + ridd[i] + "'", MsgBoxStyle.Exclamation, "Verifica raggi minimi");
                                        else if (elemList[i].ChildNodes.Count < 2)
                                        {
                                            // Fewer than two speed entries cannot give a MAX/MIN
                                            // pair, so the run stops and closes the report file.
                                            // More than two entries only produce a warning, and
                                            // the extras are ignored.
                                            Interaction.MsgBox("ERRORE: sono necessari due valori di velocità (MAX/MIN) nel file XML per il tipo di strada '" + ridd[i] + "'", MsgBoxStyle.Critical, "Verifica raggi minimi");
                                            // The report is closed so the lines already written,
                                            // including this type's name, are flushed before
                                            // returning.
                                            fileSw.Close();
                                            return;
                                        }
                                        // loopTo1 fixes the upper bound at 1, so exactly the first
                                        // two children are read however many there are.
                                        var loopTo1 = 1;
                                        // Only children 0 and 1 are read. Child g goes into rows
                                        // 2g (speed) and 2g+1 (radius).
                                        for (int g = 0; g <= loopTo1; g++)
                                        {
                                            // The raw attribute text is written to the report
                                            // before it is parsed, so a value that fails to parse
                                            // still shows in the file.
                                            fileSw.WriteLine("   speed={0} min_radius={1}", elemList[i].ChildNodes[g].Attributes["speed"].InnerText, elemList[i].ChildNodes[g].Attributes["radius"].InnerText);
                                            // Parsing uses the invariant culture, so values need a
                                            // dot as decimal separator whatever the Windows
                                            // locale. A missing speed or radius attribute throws
                                            // into the ERRORE [222] handler.
                                            ridi[2 * g + 0, i] = Convert.ToDouble(elemList[i].ChildNodes[g].Attributes["speed"].InnerText, System.Globalization.CultureInfo.InvariantCulture);
                                            ridi[2 * g + 1, i] = Convert.ToDouble(elemList[i].ChildNodes[g].Attributes["radius"].InnerText, System.Globalization.CultureInfo.InvariantCulture);
                                        }
                                        // Sorting values
                                        if (ridi[ridar, i] > ridi[ridmax, i])
                                        {
                                            // The pair with the lower speed moves to rows 0 and 1
                                            // and takes its radius with it. Example: children
                                            // speed 100/radius 440 then speed 60/radius 120 end as
                                            // 60/120 in rows 0-1 and 100/440 in rows 2-3. Equal
                                            // speeds keep their order in the file.
                                            var sscp = ridi[ridar, i];
                                            ridi[ridar, i] = ridi[ridmax, i];
                                            ridi[ridmax, i] = sscp;
                                            sscp = ridi[riimin, i];
                                            ridi[riimin, i] = ridi[rimax, i];
                                            ridi[rimax, i] = sscp;
                                        }
                                        // Populate the combo
                                        FTDS.FormPopulateSpeedRadius(ridi[ridar, i], ridi[riimin, i], ridi[ridmax, i], ridi[rimax, i]);
                                    }
                                }

                                // Selected type of road
                                FTDS.FormSetSpeed("");
                                // An empty type is not a combo item, so no road type is selected.
                                // These blanks stay unless the XDATA below supplies values.
                                FTDS.FormSetType("");

                                // Retrive the default value from XDATA of the alignment somethign similar to:
                                // T=Strade extraurbane principali e secondarie di III cat, strade urbane di scorrimento
                                // V=100.000000

                                ResultBuffer rbb;
                                // XDATA under the application name C3DCKIT holds the type and
                                // speed saved by an earlier run. A null buffer means the alignment
                                // was never checked before, and the form keeps blank defaults.
                                rbb = m_Alignment.GetXDataForApplication("C3DCKIT");
                                // When the alignment has XDATA for C3DCKIT, the stored entries can
                                // replace the blank type and speed set just above.
                                if ((rbb != null))
                                {
                                    // This inner catch keeps an unreadable buffer from reaching
                                    // the ERRORE [222] handler, which would end the command.
                                    try
                                    {
                                        // AsArray returns the buffer's TypedValue entries. The
                                        // first XDATA entry names the application and has a
                                        // different type code from the ASCII strings, so the
                                        // filter below skips it.
                                        var valk = rbb.AsArray();
                                        foreach (var valk1 in valk)
                                        {
                                            // vallog is only another name for the current entry.
                                            var vallog = valk1;
                                            // Only ASCII-string entries are looked at. "T="
                                            // prefills the road type and "V=" the speed, each with
                                            // the two-character prefix removed and trimmed. Other
                                            // strings only raise an information box.
                                            if (vallog.TypeCode == ((int)(DxfCode.ExtendedDataAsciiString)))
                                                if (vallog.Value.ToString().StartsWith("T="))
                                                    FTDS.FormSetType(vallog.Value.ToString().Substring(2).Trim());
                                                else if (vallog.Value.ToString().StartsWith("V="))
                                                    FTDS.FormSetSpeed(vallog.Value.ToString().Substring(2).Trim());
                                                else
                                                {
                                                    // An unexpected string only raises an information
                                                    // box, and the loop goes on to the next entry.
                                                    Interaction.MsgBox("Lettura XDATA - valore non atteso: '" + vallog.Value.ToString() + "'", MsgBoxStyle.Information, "XDATA [XD015]");
                                                }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A bad XDATA buffer is reported only as information. The
                                        // command goes on with whatever was prefilled before the
                                        // failure.
                                        Interaction.MsgBox("Lettura XDATA - " + ex.Message, MsgBoxStyle.Information, "ERRORE [XD012]");
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure while reading the criteria XML, including a missing
                                // name attribute or a number that will not parse, ends the command
                                // and closes the report file.
                                Interaction.MsgBox("Lettura file XML - " + ex.Message, MsgBoxStyle.Critical, "ERRORE [222]");
                                // Closing the writer flushes what was written before the failure,
                                // such as the type names and pairs already read.
                                fileSw.Close();
                                return;
                            }
                            // Load the Form Tipo di strada
                            try
                            {
                                // Position the dialog form in the middle of the main screen
                                FTDS.DesktopLocation = new System.Drawing.Point((int)Math.Round((Screen.PrimaryScreen.Bounds.Width - FTDS.Width) / 2d), (int)Math.Round((Screen.PrimaryScreen.Bounds.Height - FTDS.Height) / 2d));
                                // The form is shown modally over the AutoCAD window. The position
                                // set above takes effect because the form's StartPosition is
                                // Manual.
                                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(FTDS);
                                // Cancelling the road-type form ends the command. The report file
                                // is closed but keeps only the configuration header.
                                if ((FTDS.DialogResult != System.Windows.Forms.DialogResult.OK))
                                {
                                    // FTS001 marks a cancelled road-type dialog. The report keeps
                                    // the configuration header and the list of types.
                                    Interaction.MsgBox("Procedura di analisi annullata", MsgBoxStyle.Exclamation, "ANALISI TRACCIATO [FTS001]");
                                    fileSw.Close();
                                    return;
                                }
                            }
                            catch (Exception ex)
                            {
                                // FTS002 shows the raw exception message with no prefix.
                                Interaction.MsgBox(ex.Message, MsgBoxStyle.Critical, "ERRORE [FTS002]");
                                fileSw.Close();
                                return;
                            }
                            // From here on Input_tipo_strada is the key used for both the minimum
                            // radius and the maximum radius lookups. It must match a name read
                            // from the XML.
                            Input_tipo_strada = FTDS.ComboTipoStrada.Text;
                            Input_max_speed = Math.Round(Convert.ToDouble((FTDS.TB_speed.Text)), 3);
                            // Only the picked profile's id is used. The profile is opened again
                            // through tr, so m_ProfiloVel belongs to this run's transaction. A
                            // null selVel leaves m_ProfiloVel null.
                            m_ProfiloVel = FTDS.selVel == null ? null : (Profile)tr.GetObject(FTDS.selVel.Id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                            m_DistAsseCiglio = Conversions.ToDouble(FTDS.txtDistAsseCiglio.Text);
                            // m_RMax is read for the chosen road type before the entity loop, so
                            // all entities are checked against the same value.
                            m_RMax = leggeXMLRMax(Input_tipo_strada);
                            // Save Input Data to XDATA
                            if (WriteObjectXDATA(m_Alignment.Id, Input_tipo_strada, Input_max_speed) == false)
                                Interaction.MsgBox("Impossibile salvare le informazioni relative al tipo e velocità del tracciato", MsgBoxStyle.Information, "PROPRIETA' TRACCIATO [XD001]");

                            // This banner ends the input section and names the road type that
                            // every radius check below uses.
                            fileSw.WriteLine("=============================================");
                            fileSw.WriteLine("Selezionato il tipo di strada '{0}'", Input_tipo_strada);
                            fileSw.WriteLine("=============================================");
                            // dm5118r tracks the zero-based index of the entity being processed.
                            // The catch at the end of the loop puts it in its error message.
                            int dm5118r = 0;
                            // This try spans the whole entity loop. A failure that no case handles
                            // reaches ERRORE [999], which closes the report, so the palette is not
                            // shown.
                            try
                            {
                                // A blank line and a banner separate the input section from the
                                // analysis of each entity.
                                fileSw.WriteLine();
                                fileSw.WriteLine("=============================================");
                                fileSw.WriteLine("Analisi del tracciato secondo il DM 5.11.2001");
                                fileSw.WriteLine("=============================================");
                                fileSw.WriteLine("Nome del tracciato: " + m_Alignment.Name);
                                fileSw.WriteLine("=============================================");
                                // V_progetto is declared outside the loop, so each entity starts
                                // with the speed left by the one before. A failed lookup reuses
                                // that value, and before any success it is 0.
                                double V_progetto = 0d;
                                // lunElemento is assigned in every case that reads it, before the
                                // first read.
                                double lunElemento;
                                // loopTo2 is the last valid entity order. The neighbour checks
                                // below compare against it to avoid reading past either end.
                                int loopTo2 = m_Alignment.Entities.Count - 1;
                                // ord runs over entity orders 0 to Count - 1. An alignment with no
                                // entities skips the loop, and the report holds only its headers.
                                for (int ord = 0; ord <= loopTo2; ord++)
                                {
                                    // This is set first in each pass, so an exception anywhere in
                                    // the pass reports this entity.
                                    dm5118r = ord;
                                    // Entities are taken by order, not by id, so the report and
                                    // tree follow the alignment from start to end.
                                    AlignmentEntity eii = m_Alignment.Entities.GetEntityByOrder(ord);
                                    // des1 is read again for every entity. The STS and ST cases
                                    // also use it for a second lookup at the same station.
                                    var des1 = m_Alignment.DesignSpeeds;
                                    // The design speed lookup uses the start station of the
                                    // entity's first sub-entity.
                                    double sqz = eii[0].StartStation;
                                    // If no design speed is defined at this station, the empty
                                    // catch keeps V_progetto from the previous entity, or 0 for
                                    // the first one.
                                    try
                                    {
                                        var des = des1.GetDesignSpeed(sqz);
                                        V_progetto = des.Value;
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    // tN is a cursor through the tree: each case adds a root node,
                                    // goes down into child groups and comes back up with Parent.
                                    System.Windows.Forms.TreeNode tN;
                                    // Only EntityType picks the branch. Most cases then cast eii
                                    // directly to the matching class, so a class that does not
                                    // match throws to ERRORE [999].
                                    switch (eii.EntityType)
                                    {
                                        // Rettifilo
                                        case AlignmentEntityType.Line:
                                            {
                                                AlignmentLine aLine;
                                                // The cast is direct because EntityType has already
                                                // marked this entity as a tangent.
                                                aLine = (AlignmentLine)eii;
                                                // Length is the station difference, so it is in
                                                // drawing units along the alignment.
                                                lunElemento = aLine.EndStation - aLine.StartStation;
                                                try
                                                {
                                                    // calcolaVelMax over the whole tangent replaces the
                                                    // point lookup. If it throws, the value from
                                                    // GetDesignSpeed above stays.
                                                    V_progetto = calcolaVelMax(aLine.StartStation, aLine.EndStation);
                                                }
                                                catch (Exception)
                                                {
                                                }

                                                fileSw.WriteLine();
                                                // Report IDs are one-based (ord + 1), and stations
                                                // are formatted by ScriviProgressiva, as in the
                                                // tree.
                                                fileSw.WriteLine("ID=" + Conversions.ToString(ord + 1) + " Rettifilo, da progressiva " + ScriviProgressiva(aLine.StartStation) + " a " + ScriviProgressiva(aLine.EndStation) + " [Lunghezza=" + Conversions.ToString(Math.Round(lunElemento, 3)) + "m]");
                                                // HighestDesignSpeed is printed only for reference.
                                                // Every check below uses V_progetto.
                                                fileSw.WriteLine("       > Velocità = " + Conversions.ToString(Math.Round(V_progetto, 2)) + ", Velocità massima = " + Conversions.ToString(aLine.HighestDesignSpeed) + "Km/h");
                                                // Top-level tree nodes are keyed by the one-based
                                                // entity number as text. The spiral branch later
                                                // finds a node by this same key.
                                                tN = myPalette.TreeView1.Nodes.Add(Convert.ToString(ord + 1), Convert.ToString(ord + 1) + " - Rettifilo");
                                                // The Progressive group lists the start and end
                                                // stations and the speed the checks use.
                                                tN = tN.Nodes.Add("Progressive");
                                                tN.Nodes.Add("Iniziale = " + ScriviProgressiva(aLine.StartStation));
                                                tN.Nodes.Add("Finale = " + ScriviProgressiva(aLine.EndStation));
                                                tN.Nodes.Add("Velocità = " + Conversions.ToString(Math.Round(V_progetto, 2)) + "Km/h");
                                                // Going back to the entity's root makes the next
                                                // group a sibling of Progressive.
                                                tN = tN.Parent;
                                                tN = tN.Nodes.Add("Parametri Geometrici");
                                                tN.Nodes.Add("Lunghezza = " + Conversions.ToString(Math.Round(lunElemento, 3)) + "m");
                                                // The start and end points are passed along with
                                                // both the geometry node and the report writer.
                                                ScriviPuntoInizialeFinale(aLine.StartPoint, aLine.EndPoint, tN, fileSw);
                                                tN = tN.Parent;
                                                tN = tN.Nodes.Add("Verifica Normativa");
                                                // The check node starts as OK and turns to WARNING
                                                // only when a check below it fails.
                                                IconaNodo(tN, "OK");
                                                // Check_Adjacent_Entity adds its results under the
                                                // "Verifica Normativa" node before the length checks
                                                // are appended to the same node.
                                                Check_Adjacent_Entity(ord, m_Alignment.Entities, Entita_Succ, tN, fileSw);
                                                // Each check gets its own child of Verifica
                                                // Normativa. tN goes into it here and comes back out
                                                // with Parent after the check.
                                                tN = tN.Nodes.Add("Lunghezza minima rettifilo");
                                                // The minimum-length table is only used for speeds
                                                // from 40 to 140 km/h inclusive. Outside that range
                                                // the check is reported as not verifiable instead.
                                                if (V_progetto >= 40d & V_progetto <= 140d)
                                                {
                                                    // The computed minimum is compared unrounded with
                                                    // the tangent length, and an equal length passes.
                                                    double lunghezzaMinima = calcolaLunMin(V_progetto);

                                                    if (lunElemento >= lunghezzaMinima)
                                                    {
                                                        fileSw.WriteLine("       > Lunghezza MIN del rettifilo OK (maggiore di " + Conversions.ToString(lunghezzaMinima) + "m a " + Conversions.ToString(V_progetto) + "Km/h)");
                                                        IconaNodo(tN, "OK");
                                                    }
                                                    else
                                                    {
                                                        // The minimum length is rounded to whole metres only
                                                        // for the failure message. The comparison above uses
                                                        // the unrounded value.
                                                        Verifica_Rettifilo_Output(ord, lunElemento, tN, (int)Math.Round(lunghezzaMinima), V_progetto, fileSw);
                                                    }
                                                }
                                                else
                                                {
                                                    // This branch also catches V_progetto 0, which is
                                                    // left when no design speed has been found so far.
                                                    fileSw.WriteLine("**NO** > La velocità di progetto è " + Conversions.ToString(V_progetto) + "Km/h e non compresa tra 40 e 140 Km/h");
                                                    // The check node is set to WARNING directly.
                                                    // IconaNodo then marks the new message node STOP and
                                                    // the two ancestors WARNING.
                                                    tN.ImageKey = "WARNING";
                                                    tN.SelectedImageKey = "WARNING";
                                                    TreeNode tmpTNA = tN.Nodes.Add("La velocità di progetto è " + Conversions.ToString(V_progetto) + "Km/h e non compresa tra 40 e 140 Km/h");
                                                    IconaNodo(tmpTNA, "STOP");
                                                    IconaNodo(tN.Parent, "WARNING");
                                                    IconaNodo(tN.Parent.Parent, "WARNING");
                                                }
                                                // Going back to Verifica Normativa makes the
                                                // maximum-length check a sibling of the minimum one.
                                                tN = tN.Parent;
                                                tN = tN.Nodes.Add("Lunghezza massima rettifilo");
                                                // The maximum tangent length is 22 times the speed
                                                // in km/h, in metres. Example: V=100 gives 2200 m.
                                                // With V_progetto still 0 this limit is 0, and any
                                                // real tangent fails.
                                                double li = 22d * V_progetto;
                                                // A tangent exactly at 22*V passes. Example: 2200 m
                                                // at 100 km/h passes, 2200.1 m fails.
                                                if (lunElemento <= li)
                                                {
                                                    fileSw.WriteLine("       > Lunghezza MAX del rettifilo OK (minore di 22*V=" + Conversions.ToString(li) + "m con V=" + Conversions.ToString(V_progetto) + "Km/h)");
                                                    tN.SelectedImageKey = "OK";
                                                    tN.ImageKey = "OK";
                                                }
                                                else
                                                {
                                                    fileSw.WriteLine("**NO** > Lunghezza MAX del rettifilo superata (" + Conversions.ToString(li) + "m MAX a " + Conversions.ToString(V_progetto) + "Km/h)");
                                                    tN.ImageKey = "WARNING";
                                                    tN.SelectedImageKey = "WARNING";
                                                    TreeNode tmpTN = tN.Nodes.Add("Lunghezza MAX del rettifilo superata (" + Conversions.ToString(li) + "m MAX a " + Conversions.ToString(V_progetto) + "Km/h)");
                                                    IconaNodo(tmpTN, "STOP");
                                                    IconaNodo(tN.Parent, "WARNING");
                                                    IconaNodo(tN.Parent.Parent, "WARNING");
                                                }
                                                // tN returns to Verifica Normativa before the
                                                // relation check adds its own node.
                                                tN = tN.Parent;

                                                // Check if curves are adiacent
                                                double prevR, nextR;
                                                // Only the neighbour lookups are guarded here. A
                                                // failing GetEntityByOrder is treated as a break in
                                                // the alignment and ends the run.
                                                try
                                                {
                                                    // The relation node starts OK and gets an error
                                                    // child for each side whose radius cannot be found.
                                                    tN = tN.Nodes.Add("Relazione rettifilo <-> curve");
                                                    IconaNodo(tN, "OK");
                                                    // Infinity marks "no curve on this side". A tangent
                                                    // at the start or end of the alignment then takes
                                                    // its radius only from the other neighbour.
                                                    prevR = double.PositiveInfinity;
                                                    nextR = double.PositiveInfinity;
                                                    // ord 0 has no previous entity, so the else branch
                                                    // keeps prevR at infinity.
                                                    if (ord > 0)
                                                    {
                                                        // eii is reused for the neighbour. It no longer
                                                        // refers to the current entity after this point in
                                                        // the case.
                                                        eii = m_Alignment.Entities.GetEntityByOrder(ord - 1);
                                                        // A plain arc gives its radius directly.
                                                        if (eii.EntityType == AlignmentEntityType.Arc)
                                                        {
                                                            AlignmentArc IC = (AlignmentArc)eii;
                                                            prevR = IC.Radius;
                                                        }
                                                        else if (eii.EntityType == AlignmentEntityType.SpiralCurveSpiral | eii.EntityType == AlignmentEntityType.SpiralCurve)
                                                        {
                                                            // For a SpiralCurveSpiral or SpiralCurve neighbour
                                                            // the radius of its arc is used. A CurveSpiral
                                                            // neighbour does not match here and goes on to the
                                                            // two-step lookup.
                                                            AlignmentSCS IC = (AlignmentSCS)eii;
                                                            prevR = IC.Arc.Radius;
                                                        }
                                                        else if (ord - 1 > 0)
                                                        {
                                                            // When the previous entity is neither kind, for
                                                            // example a lone spiral, the entity two orders back
                                                            // is tried, and there only a plain arc is accepted.
                                                            // Example: arc, spiral, tangent takes the arc's
                                                            // radius.
                                                            eii = m_Alignment.Entities.GetEntityByOrder(ord - 2);
                                                            if (eii.EntityType == AlignmentEntityType.Arc)
                                                            {
                                                                AlignmentArc IC = (AlignmentArc)eii;
                                                                prevR = IC.Radius;
                                                            }
                                                            else
                                                            {
                                                                // Codice 001 means the entity two orders back is not
                                                                // a plain arc.
                                                                fileSw.WriteLine("**NO** > Non riesco a ricavare il raggio della curva precedente (Codice 001)");
                                                                // Failing to find the previous radius leaves prevR
                                                                // at infinity, so only the next curve can drive the
                                                                // relation check.
                                                                AggiungiNodoErrore(N_Rettilineo_No_Curva_Prec, tN);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Codice 002 means the tangent is at order 1 and the
                                                            // entity before it is not a curve, so there is no
                                                            // second step to try.
                                                            fileSw.WriteLine("**NO** > Non riesco a ricavare il raggio della curva precedente (Codice 002)");
                                                            AggiungiNodoErrore(N_Rettilineo_No_Curva_Prec, tN);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // The first entity keeps prevR at infinity.
                                                        prevR = double.PositiveInfinity;
                                                    }

                                                    // ord < loopTo2 means a following entity exists. The
                                                    // last entity keeps nextR at infinity.
                                                    if (ord < loopTo2)
                                                    {
                                                        // The following entity is read by order, and the
                                                        // same outcomes as on the previous side apply.
                                                        eii = m_Alignment.Entities.GetEntityByOrder(ord + 1);
                                                        if (eii.EntityType == AlignmentEntityType.Arc)
                                                        {
                                                            AlignmentArc IC = (AlignmentArc)eii;
                                                            nextR = IC.Radius;
                                                        }
                                                        else if (eii.EntityType == AlignmentEntityType.SpiralCurveSpiral | eii.EntityType == AlignmentEntityType.SpiralCurve)
                                                        {
                                                            AlignmentSCS IC = (AlignmentSCS)eii;
                                                            nextR = IC.Arc.Radius;
                                                        }
                                                        else if (ord + 1 < loopTo2)
                                                        {
                                                            // ord + 1 < loopTo2 makes sure ord + 2 is a valid
                                                            // order. Example: with 5 entities loopTo2 is 4, so a
                                                            // tangent at ord 2 may read order 4.
                                                            eii = m_Alignment.Entities.GetEntityByOrder(ord + 2);
                                                            if (eii.EntityType == AlignmentEntityType.Arc)
                                                            {
                                                                AlignmentArc IC = (AlignmentArc)eii;
                                                                nextR = IC.Radius;
                                                            }
                                                            else
                                                            {
                                                                // Codice 003 means the entity two orders ahead is
                                                                // not a plain arc.
                                                                fileSw.WriteLine("**NO** > Non riesco a ricavare il raggio della curva successiva (Codice 003)");
                                                                AggiungiNodoErrore(N_Rettilineo_No_Curva_Succ, tN);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Codice 004 means the next entity is the last one
                                                            // and is not a curve.
                                                            fileSw.WriteLine("**NO** > Non riesco a ricavare il raggio della curva successiva (Codice 004)");
                                                            AggiungiNodoErrore(N_Rettilineo_No_Curva_Succ, tN);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // The last entity has no successor, so nextR stays
                                                        // at infinity.
                                                        nextR = double.PositiveInfinity;
                                                    }
                                                }
                                                catch (Autodesk.Civil.EntityNotFoundException)
                                                {
                                                    // ST009 ends the run: the report is closed, the
                                                    // palette is not shown and the transaction is not
                                                    // committed.
                                                    Interaction.MsgBox("ERRORE: il tracciato presenta interruzioni / non è continuo", MsgBoxStyle.Critical, "ERRORE [ST009]");
                                                    fileSw.Close();
                                                    return;
                                                }
                                                catch (Exception ex12)
                                                {
                                                    // This HResult is handled as the same discontinuity
                                                    // case as EntityNotFoundException. Any other failure
                                                    // is shown with its HResult in the caption.
                                                    if ((ex12.HResult == -2147024809))
                                                    {
                                                        Interaction.MsgBox("ERRORE: il tracciato presenta interruzioni / non è continuo", MsgBoxStyle.Critical, "ERRORE [ST009]");
                                                    }
                                                    else
                                                    {
                                                        // Any other exception shows its message, with its
                                                        // HResult number as the caption code.
                                                        Interaction.MsgBox("Errore di sistema - " + ex12.Message, MsgBoxStyle.Critical, "ERRORE [" + Conversions.ToString(ex12.HResult) + "]");
                                                    }
                                                    fileSw.Close();
                                                    return;
                                                }
                                                // MinRaggio is an object, so the comparisons below
                                                // go through the VB Operators late-bound helpers
                                                // rather than plain double operators.
                                                object MinRaggio;
                                                // The smaller radius is kept. Example: prevR 500
                                                // with nextR infinity gives 500, and prevR 600 with
                                                // nextR 350 gives 350.
                                                if (prevR > nextR)
                                                {
                                                    MinRaggio = nextR;
                                                }
                                                else
                                                {
                                                    // When the radii are equal, either branch gives the
                                                    // same value.
                                                    MinRaggio = prevR;
                                                }

                                                // A smaller radius of 1,000,000 or more, including
                                                // infinity when neither neighbour gave a radius, is
                                                // treated as "no adjacent curve". The relation is
                                                // then reported as not verifiable.
                                                if (Operators.ConditionalCompareObjectLess(MinRaggio, 1000000, false))
                                                {
                                                    // Tangents shorter than 300 m need the smaller
                                                    // adjacent radius to exceed the tangent length.
                                                    // Example: L=250 needs R>250. Longer tangents need R
                                                    // of at least 400 m.
                                                    if (lunElemento < 300d)
                                                    {
                                                        // The test is strict, so R equal to L fails.
                                                        // Example: L=250 passes with R=260 and fails with
                                                        // R=250.
                                                        if (Operators.ConditionalCompareObjectGreater(MinRaggio, lunElemento, false))
                                                        {
                                                            // A passing case writes only to the report. The tree
                                                            // node keeps the OK icon set when it was created.
                                                            fileSw.WriteLine("       > Raggio minore delle due curve collegate maggiore della lunghezza del rettifilo (R=" + Conversions.ToString(Math.Round(Conversions.ToDouble(MinRaggio), 3)) + " > L=" + Conversions.ToString(Math.Round(lunElemento, 3)) + ")");
                                                        }
                                                        else
                                                        {
                                                            // A failure marks the relation node WARNING and adds
                                                            // a STOP child with the same text as the report
                                                            // line.
                                                            fileSw.WriteLine("**NO** > MIN(R1,R2) delle due curve collegate *NON* è maggiore della lunghezza del rettifilo (R=" + Conversions.ToString(Math.Round(Conversions.ToDouble(MinRaggio), 3)) + " <= L=" + Conversions.ToString(Math.Round(lunElemento, 3)) + ")");
                                                            IconaNodo(tN, "WARNING");
                                                            IconaNodo(tN.Nodes.Add("MIN(R1,R2) delle due curve collegate *NON* è maggiore della lunghezza del rettifilo (R=" + Conversions.ToString(Math.Round(Conversions.ToDouble(MinRaggio), 3)) + " <= L=" + Conversions.ToString(Math.Round(lunElemento, 3)) + ")"), "STOP");
                                                            // A failure sets WARNING on the check node, its
                                                            // "Verifica Normativa" parent and the entity's root
                                                            // node, so the problem shows when the tree is
                                                            // collapsed.
                                                            IconaNodo(tN.Parent, "WARNING");
                                                            IconaNodo(tN.Parent.Parent, "WARNING");
                                                        }
                                                    }
                                                    else if (Operators.ConditionalCompareObjectGreaterEqual(MinRaggio, 400, false))
                                                    {
                                                        // Example: L=350 with R=420 passes and writes only
                                                        // the report line. R=380 goes to the branch below.
                                                        fileSw.WriteLine("       > MIN(R1,R2) delle due curve collegate maggiore di 400m per rettilineo di lunghezza maggiore di 300m (R=" + Conversions.ToString(Math.Round(Conversions.ToDouble(MinRaggio), 3)) + ", L=" + Conversions.ToString(Math.Round(lunElemento, 3)) + ")");
                                                    }
                                                    else
                                                    {
                                                        // For tangents of 300 m or more, a smaller radius
                                                        // under 400 fails.
                                                        fileSw.WriteLine("**NO** > MIN(R1,R2) delle due curve collegate minore di 400m per rettilineo di lunghezza maggiore di 300m  (R=" + Conversions.ToString(Math.Round(Conversions.ToDouble(MinRaggio), 3)) + ", L=" + Conversions.ToString(Math.Round(lunElemento, 3)) + ")");
                                                        IconaNodo(tN, "WARNING");
                                                        IconaNodo(tN.Nodes.Add("MIN(R1,R2) delle due curve collegate minore di 400m per rettilineo di lunghezza maggiore di 300m  (R=" + Conversions.ToString(Math.Round(Conversions.ToDouble(MinRaggio), 3)) + ", L=" + Conversions.ToString(Math.Round(lunElemento, 3)) + ")"), "STOP");
                                                        IconaNodo(tN.Parent, "WARNING");
                                                        IconaNodo(tN.Parent.Parent, "WARNING");
                                                    }
                                                }
                                                else
                                                {
                                                    // This is reached when neither side gave a radius
                                                    // under 1,000,000, for example when both lookups
                                                    // failed.
                                                    fileSw.WriteLine("**NO** > Impossibile verificare la relazione tra rettilineo e raggi curve collegate");
                                                    IconaNodo(tN, "WARNING");
                                                    TreeNode tmpTNF = tN.Nodes.Add("Impossibile verificare la relazione tra rettilineo e raggi curve collegate");
                                                    IconaNodo(tmpTNF, "STOP");
                                                    IconaNodo(tN.Parent, "WARNING");
                                                    IconaNodo(tN.Parent.Parent, "WARNING");
                                                }
                                                // tN steps back to "Verifica Normativa" before the
                                                // case ends. The next entity starts a new root node
                                                // anyway.
                                                tN = tN.Parent;
                                                // break ends the tangent case, and the next pass
                                                // starts a new root node.
                                                break;
                                            }

                                        // Curva circolare
                                        case AlignmentEntityType.Arc:
                                            {
                                                AlignmentArc aArc;
                                                // The cast is direct because EntityType is Arc.
                                                aArc = (AlignmentArc)eii;
                                                // Arc length is the station difference, the same
                                                // measure used for tangents.
                                                lunElemento = aArc.EndStation - aArc.StartStation;
                                                // R is kept separately because the radius checks
                                                // below compare against it after other calls have
                                                // run.
                                                double R = aArc.Radius;
                                                try
                                                {
                                                    // curV is fixed after this lookup. Later changes to
                                                    // V_progetto inside this case do not change the
                                                    // checks.
                                                    V_progetto = calcolaVelMax(aArc.StartStation, aArc.EndStation);
                                                }
                                                catch (Exception)
                                                {
                                                }
                                                double curV = V_progetto;
                                                // The minimum radius depends only on the road type
                                                // chosen in the form, not on the speed of this
                                                // curve.
                                                object MinRaggio = RaggioMinimo(Input_tipo_strada);
                                                fileSw.WriteLine();
                                                // The radius is printed rounded to three decimals.
                                                // The checks compare the unrounded R.
                                                fileSw.WriteLine("ID=" + Conversions.ToString(ord + 1) + " Curva circolare, da progressiva " + ScriviProgressiva(aArc.StartStation) + " a " + ScriviProgressiva(aArc.EndStation) + " [Lunghezza=" + Conversions.ToString(Math.Round(lunElemento, 3)) + "m, Raggio=" + Conversions.ToString(Math.Round(R, 3)) + "]");
                                                // curV, the value the checks use, is printed next to
                                                // the arc's HighestDesignSpeed.
                                                fileSw.WriteLine("       > Velocità = " + Conversions.ToString(Math.Round(curV, 2)) + ", Velocità massima = " + Conversions.ToString(aArc.HighestDesignSpeed) + "Km/h)");
                                                // The root key is ord + 1, as for tangents, so Find
                                                // with that key locates this arc's node.
                                                tN = myPalette.TreeView1.Nodes.Add(Convert.ToString(ord + 1), Convert.ToString(ord + 1) + " - Curva circolare");
                                                tN = tN.Nodes.Add("Progressive");
                                                tN.Nodes.Add("Iniziale = " + ScriviProgressiva(aArc.StartStation));
                                                tN.Nodes.Add("Finale = " + ScriviProgressiva(aArc.EndStation));
                                                tN.Nodes.Add("Velocità = " + Conversions.ToString(Math.Round(curV, 2)) + "Km/h");
                                                tN = tN.Parent;
                                                tN = tN.Nodes.Add("Parametri Geometrici");
                                                tN.Nodes.Add("Lunghezza = " + Conversions.ToString(Math.Round(lunElemento, 3)) + "m");
                                                // For an arc, Parametri Geometrici also lists the
                                                // radius.
                                                tN.Nodes.Add("Raggio = " + Conversions.ToString(Math.Round(aArc.Radius, 3)) + "m");
                                                ScriviPuntoInizialeFinale(aArc.StartPoint, aArc.EndPoint, tN, fileSw);
                                                tN = tN.Parent;
                                                tN = tN.Nodes.Add("Verifica Normativa");
                                                // It starts as OK, like the tangent node, and
                                                // failures below switch it.
                                                IconaNodo(tN, "OK");
                                                // Widening is checked first, so its nodes appear
                                                // before the length and radius checks under
                                                // "Verifica Normativa".
                                                Verifica_Allargamento(ord, "", aArc.Radius, tN, fileSw);
                                                // Results for the neighbouring entities are added
                                                // after the widening results and before the
                                                // development check.
                                                Check_Adjacent_Entity(ord, m_Alignment.Entities, Entita_Succ, tN, fileSw);
                                                tN = tN.Nodes.Add("Sviluppo minimo curva");
                                                // Minimum arc length is the distance travelled in
                                                // 2.5 s at the speed in km/h, converted to m/s by
                                                // dividing by 3.6. Example: 90 km/h gives 90*2.5/3.6
                                                // = 62.5 m.
                                                if (lunElemento >= curV * 2.5d / 3.6d)
                                                {
                                                    // Example: curV 60 gives 60*2.5/3.6 = 41.667 m, so a
                                                    // 45 m arc passes.
                                                    fileSw.WriteLine("       > Sviluppo della curva OK (maggiore di " + Conversions.ToString(Math.Round(curV * 2.5d / 3.6d, 3)) + "m - spazio percorso in 2.5s a " + Conversions.ToString(curV) + "Km/h)");
                                                    tN.ImageKey = "OK";
                                                    tN.SelectedImageKey = "OK";
                                                }
                                                else
                                                {
                                                    // A curV of 0 gives a 0 m limit, so any arc passes
                                                    // this check in that case.
                                                    fileSw.WriteLine("**NO** > Sviluppo della curva minore di " + Conversions.ToString(Math.Round(curV * 2.5d / 3.6d, 3)) + "m - spazio percorso in 2.5s a " + Conversions.ToString(curV) + "Km/h");
                                                    tN.ImageKey = "WARNING";
                                                    tN.SelectedImageKey = "WARNING";
                                                    TreeNode tmpTN = tN.Nodes.Add("Sviluppo della curva minore di " + Conversions.ToString(Math.Round(curV * 2.5d / 3.6d, 3)) + "m - spazio percorso in 2.5s a " + Conversions.ToString(curV) + "Km/h");
                                                    IconaNodo(tmpTN, "STOP");
                                                    IconaNodo(tN.Parent, "WARNING");
                                                    IconaNodo(tN.Parent.Parent, "WARNING");
                                                }
                                                tN = tN.Parent;
                                                // The minimum-radius node follows the development
                                                // node under Verifica Normativa.
                                                tN = tN.Nodes.Add("Raggio minimo curva");
                                                // Equal radius counts as a pass.
                                                if (Operators.ConditionalCompareObjectGreaterEqual(R, MinRaggio, false))
                                                {
                                                    // Example: R 450 against R_min 400 passes, and the
                                                    // report rounds both values to three decimals.
                                                    fileSw.WriteLine("       > Raggio MIN della curva OK (R=" + Conversions.ToString(Math.Round(R, 3)) + "m maggiore di R_min=" + Conversions.ToString(Math.Round(Conversions.ToDouble(MinRaggio), 3)) + "m per tipo strada='" + Input_tipo_strada + "')");
                                                    tN.ImageKey = "OK";
                                                    tN.SelectedImageKey = "OK";
                                                }
                                                else
                                                {
                                                    // Example: R 300 against R_min 400 fails, and the
                                                    // STOP child repeats the report text.
                                                    fileSw.WriteLine("**NO** > Raggio della curva inferiore al minimo (R=" + Conversions.ToString(Math.Round(R, 3)) + "m minore di R_min=" + Conversions.ToString(Math.Round(Conversions.ToDouble(MinRaggio), 3)) + "m per tipo strada='" + Input_tipo_strada + "')");
                                                    tN.ImageKey = "WARNING";
                                                    tN.SelectedImageKey = "WARNING";
                                                    System.Windows.Forms.TreeNode tmpTNA = tN.Nodes.Add("Raggio della curva inferiore al minimo (R=" + Conversions.ToString(Math.Round(R, 3)) + "m minore di R_min=" + Conversions.ToString(Math.Round(Conversions.ToDouble(MinRaggio), 3)) + "m per tipo strada='" + Input_tipo_strada + "')");
                                                    IconaNodo(tmpTNA, "STOP");
                                                    IconaNodo(tN.Parent, "WARNING");
                                                    IconaNodo(tN.Parent.Parent, "WARNING");
                                                }
                                                tN = tN.Parent;
                                                // break ends the arc case. tN is back at Verifica
                                                // Normativa.
                                                break;
                                            }

                                        // Clotoide/Spirale
                                        case AlignmentEntityType.Spiral:
                                            {
                                                // curClothoid starts at -1. It is set to the
                                                // spiral's A before any later use by
                                                // Check_Uso_Clotoidi.
                                                double curClothoid = -1d;
                                                // curV is the speed found at this entity's start by
                                                // the lookup at the top of the pass, or the previous
                                                // entity's speed if that lookup failed. The
                                                // AlignmentSpiral path does not change it.
                                                double curV = V_progetto;
                                                try
                                                {
                                                    // The cast to AlignmentSpiral is tried first. If it
                                                    // fails, the catch treats the entity as an
                                                    // AlignmentSCS and checks only its incoming spiral
                                                    // with suffix ".1".
                                                    AlignmentSpiral aSpiral;
                                                    // The direct cast works for a standalone spiral
                                                    // entity. Any exception in this try, not only a
                                                    // failed cast, moves control to the catch.
                                                    aSpiral = (AlignmentSpiral)eii;
                                                    // A is stored before the definition test, so the
                                                    // consecutive-spiral comparison below can use it for
                                                    // any spiral type.
                                                    curClothoid = aSpiral.A;
                                                    // Only clothoids get the full check. This
                                                    // Verifica_Clotoide call passes curV last, while the
                                                    // sub-entity calls pass it before the node
                                                    // collection.
                                                    if (aSpiral.SpiralDefinition == Autodesk.Civil.SpiralType.Clothoid)
                                                    {
                                                        // A lone spiral is checked with the speed carried
                                                        // over from the previous entity. No calcolaVelMax
                                                        // call is made for it on this path.
                                                        Verifica_Clotoide(ord, "", aSpiral, myPalette.TreeView1.Nodes, fileSw, curV);
                                                    }
                                                    else
                                                    {
                                                        // Any other spiral definition goes to
                                                        // Not_A_Clothoid, which gets no speed. The empty
                                                        // suffix keeps the plain entity number.
                                                        Not_A_Clothoid(ord, "", aSpiral, myPalette.TreeView1.Nodes, fileSw);
                                                    }
                                                }
                                                catch (Exception)
                                                {
                                                    // If this second cast also fails, the exception
                                                    // leaves the case and reaches the catch around the
                                                    // whole loop (ERRORE 999).
                                                    var sjSpiral = (AlignmentSCS)eii;
                                                    // Only the incoming spiral of the SCS is checked on
                                                    // this path.
                                                    var SSPS = sjSpiral.SpiralIn;
                                                    // curClothoid takes the incoming spiral's A for the
                                                    // consecutive-spiral test below.
                                                    curClothoid = SSPS.A;
                                                    try
                                                    {
                                                        // The speed lookup covers the whole SCS entity, from
                                                        // its start station to its end station.
                                                        V_progetto = calcolaVelMax(sjSpiral.StartStation, sjSpiral.EndStation);
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                    curV = V_progetto;
                                                    // The incoming spiral's definition picks either the
                                                    // full clothoid check or Not_A_Clothoid.
                                                    if (sjSpiral.SpiralIn.SpiralDefinition == Autodesk.Civil.SpiralType.Clothoid)
                                                    {
                                                        Verifica_Clotoide(ord, ".1", sjSpiral.SpiralIn, curV, myPalette.TreeView1.Nodes, fileSw);
                                                    }
                                                    else
                                                    {
                                                        Not_A_Clothoid(ord, ".1", sjSpiral.SpiralIn, myPalette.TreeView1.Nodes, fileSw);
                                                    }
                                                }

                                                // entSucc stays null when this spiral is the last
                                                // entity.
                                                AlignmentEntity entSucc = null;
                                                // When the next entity also starts with a spiral and
                                                // has sub-entities, the two consecutive spirals are
                                                // checked together against the next entity's tree
                                                // node.
                                                if (ord + 1 < m_Alignment.Entities.Count)
                                                {
                                                    // The next entity is read by order. Nothing else
                                                    // happens unless it is one of the spiral-starting
                                                    // types.
                                                    entSucc = m_Alignment.Entities.GetEntityByOrder(ord + 1);
                                                    // The single | and & evaluate every operand. The
                                                    // test needs one of four spiral-starting types and
                                                    // at least one sub-entity.
                                                    if ((entSucc.EntityType == AlignmentEntityType.Spiral | entSucc.EntityType == AlignmentEntityType.SpiralCurveSpiral | entSucc.EntityType == AlignmentEntityType.SpiralLineSpiral | entSucc.EntityType == AlignmentEntityType.SpiralCurve) & entSucc.SubEntityCount > 0)
                                                    {
                                                        // The node found is keyed by the one-based number
                                                        // ord+1. Nothing is added if no such node exists.
                                                        if (myPalette.TreeView1.Nodes.Find(Conversions.ToString(ord + 1), false).Length > 0)
                                                        {
                                                            System.Windows.Forms.TreeNode hdh;
                                                            // [0] takes the first node with that key when
                                                            // several share it. Find with false searches only
                                                            // the top-level nodes.
                                                            hdh = myPalette.TreeView1.Nodes.Find(Conversions.ToString(ord + 1), false)[0];
                                                            System.Windows.Forms.TreeNode cmF;
                                                            // Child index 2 is taken as "Verifica Normativa"
                                                            // because nodes are added in the order Progressive,
                                                            // Parametri Geometrici, Verifica Normativa. With
                                                            // fewer than three children a new one is created.
                                                            if (hdh.Nodes.Count < 3)
                                                                cmF = hdh.Nodes.Add("Verifica Normativa");
                                                            else
                                                            {
                                                                cmF = hdh.Nodes[2];
                                                            }
                                                            // An information node records that two spirals
                                                            // follow each other.
                                                            cmF.Nodes.Add("Rilevate 2 clotoidi consecutive");
                                                            // cmF moves into the new check node, where
                                                            // Check_Uso_Clotoidi adds its results.
                                                            cmF = cmF.Nodes.Add("Campo di utilizzazione clotoidi");
                                                            // swwL is only another name for entSucc.
                                                            var swwL = entSucc;
                                                            switch (swwL.EntityType)
                                                            {
                                                                // Only Spiral and SpiralCurveSpiral successors are
                                                                // compared, using the A of their first sub-entity.
                                                                // SpiralLineSpiral and SpiralCurve successors get
                                                                // the header node but no comparison.
                                                                case AlignmentEntityType.Spiral:
                                                                    {
                                                                        // The first sub-entity is cast directly to a spiral
                                                                        // sub-entity, so a first sub-entity of another kind
                                                                        // throws to ERRORE [999].
                                                                        var ssP = (AlignmentSubEntitySpiral)swwL[0];
                                                                        // The current spiral's A (curClothoid) is compared
                                                                        // with the successor's first A under the one-based
                                                                        // number ord + 1.
                                                                        Check_Uso_Clotoidi(ord + 1, cmF, curClothoid, ssP.A, fileSw);
                                                                        break;
                                                                    }
                                                                case AlignmentEntityType.SpiralCurveSpiral:
                                                                    {
                                                                        var ssP = (AlignmentSubEntitySpiral)swwL[0];
                                                                        // The same comparison for a SpiralCurveSpiral
                                                                        // successor.
                                                                        Check_Uso_Clotoidi(ord + 1, cmF, curClothoid, ssP.A, fileSw);
                                                                        break;
                                                                    }
                                                                case AlignmentEntityType.SpiralLineSpiral:
                                                                    {
                                                                        break;
                                                                    }
                                                                case AlignmentEntityType.SpiralCurve:
                                                                    {
                                                                        break;
                                                                    }
                                                            }
                                                        }
                                                    }
                                                }

                                                // break ends the spiral case without touching tN.
                                                break;
                                            }

                                        // SCS
                                        case AlignmentEntityType.SpiralCurveSpiral:
                                        // SpiralCurveSpiral, SpiralCurve and CurveSpiral share
                                        // this branch. The tests below choose which spirals exist.
                                        case AlignmentEntityType.SpiralCurve:
                                        case AlignmentEntityType.CurveSpiral:
                                            {
                                                // All three types are read through AlignmentSCS.
                                                // SpiralIn and SpiralOut are used only when the type
                                                // has them.
                                                AlignmentSCS sAlign = (AlignmentSCS)eii;
                                                // subE numbers the sub-elements in the report and
                                                // tree keys. It starts at 1 and advances only past
                                                // parts that exist for this entity type.
                                                int subE = 1;
                                                // This first value of curV is replaced right after
                                                // the lookup below.
                                                double curV = V_progetto;
                                                try
                                                {
                                                    // The lookup spans the whole group and gives the
                                                    // speed for the incoming spiral's check.
                                                    V_progetto = calcolaVelMax(sAlign.StartStation, sAlign.EndStation);
                                                }
                                                catch (Exception)
                                                {
                                                }
                                                curV = V_progetto;
                                                // Only SpiralCurveSpiral and SpiralCurve start with
                                                // a spiral. For CurveSpiral the arc is sub-element
                                                // 1.
                                                if ((eii.EntityType == AlignmentEntityType.SpiralCurveSpiral | eii.EntityType == AlignmentEntityType.SpiralCurve))
                                                {
                                                    if (sAlign.SpiralIn.SpiralDefinition == Autodesk.Civil.SpiralType.Clothoid)
                                                    {
                                                        // The incoming spiral takes the suffix ".1".
                                                        Verifica_Clotoide(ord, "." + Conversions.ToString(subE), sAlign.SpiralIn, curV, myPalette.TreeView1.Nodes, fileSw);
                                                    }
                                                    else
                                                    {
                                                        Not_A_Clothoid(ord, "." + Conversions.ToString(subE), sAlign.SpiralIn, myPalette.TreeView1.Nodes, fileSw);
                                                    }

                                                    // subE moves to 2 only when there was an incoming
                                                    // spiral.
                                                    subE = subE + 1;
                                                }

                                                // The arc of the group has its own speed lookup over
                                                // its own stations, so the curve checks use the
                                                // speed of the arc rather than of the whole group.
                                                AlignmentSubEntityArc aArc = sAlign.Arc;
                                                // The arc length comes from stations again, now for
                                                // the arc inside the group.
                                                lunElemento = aArc.EndStation - aArc.StartStation;
                                                try
                                                {
                                                    V_progetto = calcolaVelMax(aArc.StartStation, aArc.EndStation);
                                                }
                                                catch (Exception)
                                                {
                                                }
                                                curV = V_progetto;
                                                fileSw.WriteLine();
                                                // Example: for SpiralCurveSpiral the arc is reported
                                                // as ID=n.2, and for CurveSpiral as ID=n.1.
                                                fileSw.WriteLine("ID=" + Conversions.ToString(ord + 1) + "." + Conversions.ToString(subE) + " Curva circolare, da progressiva " + ScriviProgressiva(aArc.StartStation) + " a " + ScriviProgressiva(aArc.EndStation) + " [Lunghezza=" + Conversions.ToString(Math.Round(lunElemento, 3)) + "m, Raggio=" + Conversions.ToString(Math.Round(aArc.Radius, 3)) + "]");
                                                // Sub-element keys take the form "entity.sub", for
                                                // example "3.2", so they never clash with the plain
                                                // keys of whole entities.
                                                tN = myPalette.TreeView1.Nodes.Add(Convert.ToString(ord + 1) + "." + Conversions.ToString(subE), Convert.ToString(ord + 1) + "." + Conversions.ToString(subE) + " - Curva circolare");
                                                // The arc gets the same three groups as a plain arc:
                                                // Progressive, Parametri Geometrici and Verifica
                                                // Normativa.
                                                tN = tN.Nodes.Add("Progressive");
                                                tN.Nodes.Add("Iniziale = " + ScriviProgressiva(aArc.StartStation));
                                                tN.Nodes.Add("Finale = " + ScriviProgressiva(aArc.EndStation));
                                                tN.Nodes.Add("Velocità = " + Conversions.ToString(Math.Round(curV, 2)) + "Km/h");
                                                tN = tN.Parent;
                                                tN = tN.Nodes.Add("Parametri Geometrici");
                                                tN.Nodes.Add("Lunghezza = " + Conversions.ToString(Math.Round(lunElemento, 3)) + "m");
                                                tN.Nodes.Add("Raggio = " + Conversions.ToString(Math.Round(aArc.Radius, 3)) + "m");
                                                ScriviPuntoInizialeFinale(aArc.StartPoint, aArc.EndPoint, tN, fileSw);
                                                tN = tN.Parent;
                                                tN = tN.Nodes.Add("Verifica Normativa");
                                                // The OK icons are set directly here, not through
                                                // IconaNodo.
                                                tN.ImageKey = "OK";
                                                tN.SelectedImageKey = "OK";
                                                // Unlike the plain Arc case, adjacent-entity checks
                                                // are not run for the arc inside a spiral group.
                                                Verifica_Allargamento(ord, "." + Conversions.ToString(subE), aArc.Radius, tN, fileSw);
                                                tN = tN.Nodes.Add("Sviluppo minimo curva");
                                                // This is the same 2.5 s rule as for a plain arc.
                                                // Example: curV 100 gives 69.444 m.
                                                if (lunElemento >= curV * 2.5d / 3.6d)
                                                {
                                                    fileSw.WriteLine("       > Sviluppo della curva OK (maggiore di " + Conversions.ToString(Math.Round(curV * 2.5d / 3.6d, 3)) + "m - spazio percorso in 2.5s a " + Conversions.ToString(curV) + "Km/h)");
                                                    tN.ImageKey = "OK";
                                                    tN.SelectedImageKey = "OK";
                                                }
                                                else
                                                {
                                                    fileSw.WriteLine("**NO** > Sviluppo della curva minore di " + Conversions.ToString(Math.Round(curV * 2.5d / 3.6d, 3)) + "m - spazio percorso in 2.5s a " + Conversions.ToString(curV) + "Km/h");
                                                    tN.ImageKey = "WARNING";
                                                    // The STOP child repeats the report text for the
                                                    // failed development check.
                                                    TreeNode tmpTN = tN.Nodes.Add("Sviluppo della curva minore di " + Conversions.ToString(Math.Round(curV * 2.5d / 3.6d, 3)) + "m - spazio percorso in 2.5s a " + Conversions.ToString(curV) + "Km/h");
                                                    IconaNodo(tmpTN, "STOP");
                                                    // Here the WARNING icons are set directly on the
                                                    // parents instead of through IconaNodo. The result
                                                    // in the tree is meant to match the other branches.
                                                    tN.Parent.SelectedImageKey = "WARNING";
                                                    tN.Parent.ImageKey = "WARNING";
                                                    tN.Parent.Parent.SelectedImageKey = "WARNING";
                                                    tN.Parent.Parent.ImageKey = "WARNING";
                                                }
                                                tN = tN.Parent;
                                                tN = tN.Nodes.Add("Raggio minimo curva");
                                                // R and MinRaggio are local to this case block, so
                                                // they do not clash with the same names in other
                                                // cases.
                                                double R = aArc.Radius;
                                                // As for a plain arc, the minimum depends only on
                                                // Input_tipo_strada.
                                                object MinRaggio = RaggioMinimo(Input_tipo_strada);
                                                if (Operators.ConditionalCompareObjectGreaterEqual(R, MinRaggio, false))
                                                {
                                                    // Here R_min is printed through Conversions.ToString
                                                    // without rounding, while the plain arc case rounds
                                                    // it to three decimals.
                                                    fileSw.WriteLine("       > Raggio MIN della curva OK (R=" + Conversions.ToString(Math.Round(R, 3)) + "m maggiore di R_min=" + Conversions.ToString(MinRaggio) + "m per tipo strada='" + Input_tipo_strada + "')");
                                                    tN.ImageKey = "OK";
                                                    tN.SelectedImageKey = "OK";
                                                }
                                                else
                                                {
                                                    fileSw.WriteLine("**NO** > Raggio della curva inferiore al minimo (R=" + Conversions.ToString(Math.Round(R, 3)) + "m minore di R_min=" + Conversions.ToString(MinRaggio) + "m per tipo strada='" + Input_tipo_strada + "')");
                                                    tN.ImageKey = "WARNING";
                                                    tN.SelectedImageKey = "WARNING";
                                                    System.Windows.Forms.TreeNode tmpTNA = tN.Nodes.Add("Raggio della curva inferiore al minimo (R=" + Conversions.ToString(Math.Round(R, 3)) + "m minore di R_min=" + Conversions.ToString(MinRaggio) + "m per tipo strada='" + Input_tipo_strada + "')");
                                                    IconaNodo(tmpTNA, "STOP");
                                                    tN.Parent.SelectedImageKey = "WARNING";
                                                    tN.Parent.ImageKey = "WARNING";
                                                    tN.Parent.Parent.SelectedImageKey = "WARNING";
                                                    tN.Parent.Parent.ImageKey = "WARNING";
                                                }
                                                tN = tN.Parent;
                                                // The two spirals of the group are only compared
                                                // when both exist, which is the SpiralCurveSpiral
                                                // case. They are compared by their A parameters.
                                                if (eii.EntityType == AlignmentEntityType.SpiralCurveSpiral)
                                                {
                                                    // The clothoid-use node is added under the arc's
                                                    // Verifica Normativa.
                                                    tN = tN.Nodes.Add("Campo di utilizzazione clotoidi");
                                                    // The A values of the group's incoming and outgoing
                                                    // spirals are compared under the one-based number
                                                    // ord + 1.
                                                    Check_Uso_Clotoidi(ord + 1, tN, sAlign.SpiralIn.A, sAlign.SpiralOut.A, fileSw);
                                                    tN = tN.Parent;
                                                }
                                                // subE advances past the arc even when no outgoing
                                                // spiral follows, so an outgoing spiral always gets
                                                // the next number.
                                                subE = subE + 1;
                                                // Only SpiralCurveSpiral and CurveSpiral end with a
                                                // spiral. The outgoing spiral gets its own speed
                                                // lookup only when it is a clothoid.
                                                if (eii.EntityType == AlignmentEntityType.SpiralCurveSpiral | eii.EntityType == AlignmentEntityType.CurveSpiral)
                                                {
                                                    // Only a clothoid outgoing spiral gets the full
                                                    // check. Any other definition goes to Not_A_Clothoid
                                                    // with no speed lookup.
                                                    if (sAlign.SpiralOut.SpiralDefinition == Autodesk.Civil.SpiralType.Clothoid)
                                                    {
                                                        try
                                                        {
                                                            // The outgoing spiral's own stations give its speed.
                                                            V_progetto = calcolaVelMax(sAlign.SpiralOut.StartStation, sAlign.SpiralOut.EndStation);
                                                        }
                                                        catch (Exception)
                                                        {
                                                        }
                                                        curV = V_progetto;
                                                        // Example: for SpiralCurveSpiral the outgoing spiral
                                                        // gets ".3", and for CurveSpiral ".2".
                                                        Verifica_Clotoide(ord, "." + Conversions.ToString(subE), sAlign.SpiralOut, curV, myPalette.TreeView1.Nodes, fileSw);
                                                    }
                                                    else
                                                    {
                                                        Not_A_Clothoid(ord, "." + Conversions.ToString(subE), sAlign.SpiralOut, myPalette.TreeView1.Nodes, fileSw);
                                                    }
                                                }

                                                // break ends the group. The tree holds one node for
                                                // each part that was checked.
                                                break;
                                            }

                                        // SCSSCS
                                        case AlignmentEntityType.SpiralCurveSpiralSpiralCurveSpiral:
                                            {
                                                // The compound curve is handled as six numbered
                                                // sub-elements in order: spiral 1, arc 1, spiral 2,
                                                // spiral 3, arc 2, spiral 4.
                                                AlignmentSCSSCS sAlign2 = (AlignmentSCSSCS)eii;
                                                // subE2 numbers the six parts from 1 to 6 as the
                                                // code moves through them.
                                                int subE2 = 1;
                                                double curV = V_progetto;
                                                try
                                                {
                                                    // The lookup over the whole compound entity sets the
                                                    // speed used for spiral 1.
                                                    V_progetto = calcolaVelMax(sAlign2.StartStation, sAlign2.EndStation);
                                                }
                                                catch (Exception)
                                                {
                                                }
                                                curV = V_progetto;
                                                // Spiral1
                                                AlignmentSubEntitySpiral spiralAlign = sAlign2.Spiral1;
                                                // Spiral 1 uses the speed over the whole compound
                                                // entity. The later parts each get their own lookup.
                                                if (spiralAlign.SpiralDefinition == Autodesk.Civil.SpiralType.Clothoid)
                                                {
                                                    // Spiral 1 takes the suffix ".1".
                                                    Verifica_Clotoide(ord, "." + Conversions.ToString(subE2), sAlign2.Spiral1, curV, myPalette.TreeView1.Nodes, fileSw);
                                                }
                                                else
                                                {
                                                    // A non-clothoid spiral 1 is checked without a
                                                    // speed.
                                                    Not_A_Clothoid(ord, "." + Conversions.ToString(subE2), sAlign2.Spiral1, myPalette.TreeView1.Nodes, fileSw);
                                                }

                                                // subE2 becomes 2 for arc 1.
                                                subE2 = subE2 + 1;
                                                // Arc 1
                                                AlignmentSubEntityArc aArc = sAlign2.Arc1;
                                                // Arc 1's length comes from its own stations.
                                                lunElemento = aArc.EndStation - aArc.StartStation;
                                                try
                                                {
                                                    // Arc 1's speed comes from its own stations, not
                                                    // from the whole entity.
                                                    V_progetto = calcolaVelMax(aArc.StartStation, aArc.EndStation);
                                                }
                                                catch (Exception)
                                                {
                                                }
                                                curV = V_progetto;
                                                fileSw.WriteLine();
                                                // Arc 1 is reported as ID=n.2.
                                                fileSw.WriteLine("ID=" + Conversions.ToString(ord + 1) + "." + Conversions.ToString(subE2) + " Curva circolare, da progressiva " + ScriviProgressiva(aArc.StartStation) + " a " + ScriviProgressiva(aArc.EndStation) + " [Lunghezza=" + Conversions.ToString(Math.Round(lunElemento, 3)) + "m, Raggio=" + Conversions.ToString(Math.Round(aArc.Radius, 3)) + "]");
                                                // The key "n.2" marks arc 1's root node.
                                                tN = myPalette.TreeView1.Nodes.Add(Convert.ToString(ord + 1) + "." + Conversions.ToString(subE2), Convert.ToString(ord + 1) + "." + Conversions.ToString(subE2) + " - Curva circolare");
                                                tN = tN.Nodes.Add("Progressive");
                                                tN.Nodes.Add("Iniziale = " + ScriviProgressiva(aArc.StartStation));
                                                tN.Nodes.Add("Finale = " + ScriviProgressiva(aArc.EndStation));
                                                tN.Nodes.Add("Velocità = " + Conversions.ToString(Math.Round(curV, 2)) + "Km/h");
                                                tN = tN.Parent;
                                                tN = tN.Nodes.Add("Parametri Geometrici");
                                                tN.Nodes.Add("Lunghezza = " + Conversions.ToString(Math.Round(lunElemento, 3)) + "m");
                                                tN.Nodes.Add("Raggio = " + Conversions.ToString(Math.Round(aArc.Radius, 3)) + "m");
                                                ScriviPuntoInizialeFinale(aArc.StartPoint, aArc.EndPoint, tN, fileSw);
                                                tN = tN.Parent;
                                                tN = tN.Nodes.Add("Verifica Normativa");
                                                tN.ImageKey = "OK";
                                                tN.SelectedImageKey = "OK";
                                                // Widening for arc 1 is checked before its
                                                // development and radius.
                                                Verifica_Allargamento(ord, "." + Conversions.ToString(subE2), aArc.Radius, tN, fileSw);
                                                tN = tN.Nodes.Add("Sviluppo minimo curva");
                                                // The same 2.5 s rule applies. Example: curV 80
                                                // gives 55.556 m.
                                                if (lunElemento >= curV * 2.5d / 3.6d)
                                                {
                                                    fileSw.WriteLine("       > Sviluppo della curva OK (maggiore di " + Conversions.ToString(Math.Round(curV * 2.5d / 3.6d, 3)) + "m - spazio percorso in 2.5s a " + Conversions.ToString(curV) + "Km/h)");
                                                    tN.ImageKey = "OK";
                                                    tN.SelectedImageKey = "OK";
                                                }
                                                else
                                                {
                                                    fileSw.WriteLine("**NO** > Sviluppo della curva minore di " + Conversions.ToString(Math.Round(curV * 2.5d / 3.6d, 3)) + "m - spazio percorso in 2.5s a " + Conversions.ToString(curV) + "Km/h");
                                                    tN.ImageKey = "WARNING";
                                                    TreeNode tmpTN = tN.Nodes.Add("Sviluppo della curva minore di " + Conversions.ToString(Math.Round(curV * 2.5d / 3.6d, 3)) + "m - spazio percorso in 2.5s a " + Conversions.ToString(curV) + "Km/h");
                                                    IconaNodo(tmpTN, "STOP");
                                                    tN.Parent.SelectedImageKey = "WARNING";
                                                    tN.Parent.ImageKey = "WARNING";
                                                    tN.Parent.Parent.SelectedImageKey = "WARNING";
                                                    tN.Parent.Parent.ImageKey = "WARNING";
                                                }
                                                tN = tN.Parent;
                                                tN = tN.Nodes.Add("Raggio minimo curva");
                                                double R = aArc.Radius;
                                                object MinRaggio = RaggioMinimo(Input_tipo_strada);
                                                // Same rule as for a plain arc: equal or larger
                                                // radius passes.
                                                if (Operators.ConditionalCompareObjectGreaterEqual(R, MinRaggio, false))
                                                {
                                                    fileSw.WriteLine("       > Raggio MIN della curva OK (R=" + Conversions.ToString(Math.Round(R, 3)) + "m maggiore di R_min=" + Conversions.ToString(MinRaggio) + "m per tipo strada='" + Input_tipo_strada + "')");
                                                    tN.ImageKey = "OK";
                                                    tN.SelectedImageKey = "OK";
                                                }
                                                else
                                                {
                                                    fileSw.WriteLine("**NO** > Raggio della curva inferiore al minimo (R=" + Conversions.ToString(Math.Round(R, 3)) + "m minore di R_min=" + Conversions.ToString(MinRaggio) + "m per tipo strada='" + Input_tipo_strada + "')");
                                                    tN.ImageKey = "WARNING";
                                                    tN.SelectedImageKey = "WARNING";
                                                    System.Windows.Forms.TreeNode tmpTNA = tN.Nodes.Add("Raggio della curva inferiore al minimo (R=" + Conversions.ToString(Math.Round(R, 3)) + "m minore di R_min=" + Conversions.ToString(MinRaggio) + "m per tipo strada='" + Input_tipo_strada + "')");
                                                    IconaNodo(tmpTNA, "STOP");
                                                    tN.Parent.SelectedImageKey = "WARNING";
                                                    tN.Parent.ImageKey = "WARNING";
                                                    tN.Parent.Parent.SelectedImageKey = "WARNING";
                                                    tN.Parent.Parent.ImageKey = "WARNING";
                                                }
                                                tN = tN.Parent;
                                                // The clothoid-use node for arc 1 follows its radius
                                                // check.
                                                tN = tN.Nodes.Add("Campo di utilizzazione clotoidi");
                                                // Arc 1 is flanked by spirals 1 and 2, so their A
                                                // values are compared here.
                                                Check_Uso_Clotoidi(ord + 1, tN, sAlign2.Spiral1.A, sAlign2.Spiral2.A, fileSw);
                                                tN = tN.Parent;
                                                // subE2 becomes 3 for spiral 2.
                                                subE2 = subE2 + 1;
                                                // Spiral 2
                                                if (sAlign2.Spiral2.SpiralDefinition == Autodesk.Civil.SpiralType.Clothoid)
                                                {
                                                    try
                                                    {
                                                        // Spiral 2 gets its own speed lookup only when it is
                                                        // a clothoid.
                                                        V_progetto = calcolaVelMax(sAlign2.Spiral2.StartStation, sAlign2.Spiral2.EndStation);
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                    curV = V_progetto;
                                                    // Spiral 2 takes the suffix ".3".
                                                    Verifica_Clotoide(ord, "." + Conversions.ToString(subE2), sAlign2.Spiral2, curV, myPalette.TreeView1.Nodes, fileSw);
                                                }
                                                else
                                                {
                                                    // A non-clothoid spiral 2 keeps curV from arc 1,
                                                    // which spiral 3 then reuses.
                                                    Not_A_Clothoid(ord, "." + Conversions.ToString(subE2), sAlign2.Spiral2, myPalette.TreeView1.Nodes, fileSw);
                                                }

                                                // flesso
                                                double Rflesso = sAlign2.Spiral2.A / sAlign2.Spiral3.A;
                                                // Both IDs of the pair are written, and the ratio is
                                                // printed unrounded in the report but rounded to 2
                                                // places in the tree.
                                                fileSw.WriteLine("ID=" + Conversions.ToString(ord + 1) + "." + Conversions.ToString(subE2) + "-" + "ID=" + Conversions.ToString(ord + 1) + "." + Conversions.ToString(subE2 + 1) + " Rapporto parametro A flesso = " + Rflesso.ToString());
                                                // The reverse-curve node gets a key with the
                                                // "Flesso" prefix, so it cannot collide with numeric
                                                // entity keys.
                                                tN = myPalette.TreeView1.Nodes.Add("Flesso" + (ord + 1).ToString(), "Flesso" + (ord + 1).ToString() + " - Rapporto parametro A flesso");
                                                // Spirals 2 and 3 are listed as n.3 and n.4 with
                                                // their A values.
                                                tN.Nodes.Add(Convert.ToString(ord + 1) + "." + Conversions.ToString(subE2) + " A = " + Conversions.ToString(sAlign2.Spiral2.A));
                                                tN.Nodes.Add(Convert.ToString(ord + 1) + "." + Conversions.ToString(subE2 + 1) + " A = " + Conversions.ToString(sAlign2.Spiral3.A));
                                                // The tree shows the ratio rounded to two decimals.
                                                tN.Nodes.Add("Rapporto = " + Conversions.ToString(Math.Round(Rflesso, 2)));
                                                tN = tN.Nodes.Add("Verifica Normativa");
                                                // The ratio A2/A3 must lie in [2/3, 3/2], bounds
                                                // included. Example: A2=200, A3=250 gives 0.8 and
                                                // passes; A2=100, A3=200 gives 0.5 and fails.
                                                if (Rflesso >= 2d / 3d & Rflesso <= 3d / 2d)
                                                {
                                                    fileSw.WriteLine("       > Rapporto parametro A flesso OK (maggiore uguale a 2/3 e minore uguale a 3/2)");
                                                    tN.ImageKey = "OK";
                                                    tN.SelectedImageKey = "OK";
                                                }
                                                else
                                                {
                                                    // A failing ratio writes the report line and adds a
                                                    // STOP child.
                                                    fileSw.WriteLine("**NO** > Rapporto parametro A flesso non verificato (minore a 2/3 o maggiore a 3/2)");
                                                    tN.ImageKey = "WARNING";
                                                    TreeNode tmpTN = tN.Nodes.Add("Rapporto parametro A flesso non verificato (minore a 2/3 o maggiore a 3/2)");
                                                    IconaNodo(tmpTN, "STOP");
                                                    tN.Parent.SelectedImageKey = "WARNING";
                                                    tN.Parent.ImageKey = "WARNING";
                                                    tN.Parent.Parent.SelectedImageKey = "WARNING";
                                                    tN.Parent.Parent.ImageKey = "WARNING";
                                                }
                                                // subE2 becomes 4 for spiral 3.
                                                subE2 = subE2 + 1;
                                                // Spiral3
                                                spiralAlign = sAlign2.Spiral3;
                                                // The definition of spiral 3 picks either the
                                                // clothoid check or Not_A_Clothoid.
                                                if (spiralAlign.SpiralDefinition == Autodesk.Civil.SpiralType.Clothoid)
                                                {
                                                    // Spiral 3 reuses curV from the spiral 2 lookup. It
                                                    // has no speed lookup of its own.
                                                    Verifica_Clotoide(ord, "." + Conversions.ToString(subE2), sAlign2.Spiral3, curV, myPalette.TreeView1.Nodes, fileSw);
                                                }
                                                else
                                                {
                                                    // A non-clothoid spiral 3 is checked without a
                                                    // speed.
                                                    Not_A_Clothoid(ord, "." + Conversions.ToString(subE2), sAlign2.Spiral3, myPalette.TreeView1.Nodes, fileSw);
                                                }

                                                // subE2 becomes 5 for arc 2.
                                                subE2 = subE2 + 1;
                                                // Arc 2
                                                aArc = sAlign2.Arc2;
                                                // Arc 2's length comes from its own stations.
                                                lunElemento = aArc.EndStation - aArc.StartStation;
                                                try
                                                {
                                                    // Arc 2's speed comes from its own stations.
                                                    V_progetto = calcolaVelMax(aArc.StartStation, aArc.EndStation);
                                                }
                                                catch (Exception)
                                                {
                                                }
                                                curV = V_progetto;
                                                fileSw.WriteLine();
                                                // Arc 2 is reported as ID=n.5.
                                                fileSw.WriteLine("ID=" + Conversions.ToString(ord + 1) + "." + Conversions.ToString(subE2) + " Curva circolare, da progressiva " + ScriviProgressiva(aArc.StartStation) + " a " + ScriviProgressiva(aArc.EndStation) + " [Lunghezza=" + Conversions.ToString(Math.Round(lunElemento, 3)) + "m, Raggio=" + Conversions.ToString(Math.Round(aArc.Radius, 3)) + "]");
                                                // The key "n.5" marks arc 2's root node.
                                                tN = myPalette.TreeView1.Nodes.Add(Convert.ToString(ord + 1) + "." + Conversions.ToString(subE2), Convert.ToString(ord + 1) + "." + Conversions.ToString(subE2) + " - Curva circolare");
                                                tN = tN.Nodes.Add("Progressive");
                                                tN.Nodes.Add("Iniziale = " + ScriviProgressiva(aArc.StartStation));
                                                tN.Nodes.Add("Finale = " + ScriviProgressiva(aArc.EndStation));
                                                tN.Nodes.Add("Velocità = " + Conversions.ToString(Math.Round(curV, 2)) + "Km/h");
                                                tN = tN.Parent;
                                                tN = tN.Nodes.Add("Parametri Geometrici");
                                                tN.Nodes.Add("Lunghezza = " + Conversions.ToString(Math.Round(lunElemento, 3)) + "m");
                                                tN.Nodes.Add("Raggio = " + Conversions.ToString(Math.Round(aArc.Radius, 3)) + "m");
                                                ScriviPuntoInizialeFinale(aArc.StartPoint, aArc.EndPoint, tN, fileSw);
                                                tN = tN.Parent;
                                                tN = tN.Nodes.Add("Verifica Normativa");
                                                tN.ImageKey = "OK";
                                                tN.SelectedImageKey = "OK";
                                                // Widening for arc 2 is checked first, as for arc 1.
                                                Verifica_Allargamento(ord, "." + Conversions.ToString(subE2), aArc.Radius, tN, fileSw);
                                                tN = tN.Nodes.Add("Sviluppo minimo curva");
                                                // The same 2.5 s rule as for arc 1.
                                                if (lunElemento >= curV * 2.5d / 3.6d)
                                                {
                                                    fileSw.WriteLine("       > Sviluppo della curva OK (maggiore di " + Conversions.ToString(Math.Round(curV * 2.5d / 3.6d, 3)) + "m - spazio percorso in 2.5s a " + Conversions.ToString(curV) + "Km/h)");
                                                    tN.ImageKey = "OK";
                                                    tN.SelectedImageKey = "OK";
                                                }
                                                else
                                                {
                                                    fileSw.WriteLine("**NO** > Sviluppo della curva minore di " + Conversions.ToString(Math.Round(curV * 2.5d / 3.6d, 3)) + "m - spazio percorso in 2.5s a " + Conversions.ToString(curV) + "Km/h");
                                                    tN.ImageKey = "WARNING";
                                                    TreeNode tmpTN = tN.Nodes.Add("Sviluppo della curva minore di " + Conversions.ToString(Math.Round(curV * 2.5d / 3.6d, 3)) + "m - spazio percorso in 2.5s a " + Conversions.ToString(curV) + "Km/h");
                                                    IconaNodo(tmpTN, "STOP");
                                                    tN.Parent.SelectedImageKey = "WARNING";
                                                    tN.Parent.ImageKey = "WARNING";
                                                    tN.Parent.Parent.SelectedImageKey = "WARNING";
                                                    tN.Parent.Parent.ImageKey = "WARNING";
                                                }
                                                tN = tN.Parent;
                                                tN = tN.Nodes.Add("Raggio minimo curva");
                                                // R and MinRaggio are reassigned, not declared
                                                // again, because they are still in scope from arc 1.
                                                R = aArc.Radius;
                                                MinRaggio = RaggioMinimo(Input_tipo_strada);
                                                // Equal radius passes here too.
                                                if (Operators.ConditionalCompareObjectGreaterEqual(R, MinRaggio, false))
                                                {
                                                    fileSw.WriteLine("       > Raggio MIN della curva OK (R=" + Conversions.ToString(Math.Round(R, 3)) + "m maggiore di R_min=" + Conversions.ToString(MinRaggio) + "m per tipo strada='" + Input_tipo_strada + "')");
                                                    tN.ImageKey = "OK";
                                                    tN.SelectedImageKey = "OK";
                                                }
                                                else
                                                {
                                                    fileSw.WriteLine("**NO** > Raggio della curva inferiore al minimo (R=" + Conversions.ToString(Math.Round(R, 3)) + "m minore di R_min=" + Conversions.ToString(MinRaggio) + "m per tipo strada='" + Input_tipo_strada + "')");
                                                    tN.ImageKey = "WARNING";
                                                    tN.SelectedImageKey = "WARNING";
                                                    System.Windows.Forms.TreeNode tmpTNA = tN.Nodes.Add("Raggio della curva inferiore al minimo (R=" + Conversions.ToString(Math.Round(R, 3)) + "m minore di R_min=" + Conversions.ToString(MinRaggio) + "m per tipo strada='" + Input_tipo_strada + "')");
                                                    IconaNodo(tmpTNA, "STOP");
                                                    tN.Parent.SelectedImageKey = "WARNING";
                                                    tN.Parent.ImageKey = "WARNING";
                                                    tN.Parent.Parent.SelectedImageKey = "WARNING";
                                                    tN.Parent.Parent.ImageKey = "WARNING";
                                                }
                                                tN = tN.Parent;
                                                tN = tN.Nodes.Add("Campo di utilizzazione clotoidi");
                                                // Arc 2 is flanked by spirals 3 and 4, so their A
                                                // values are compared here.
                                                Check_Uso_Clotoidi(ord + 1, tN, sAlign2.Spiral3.A, sAlign2.Spiral4.A, fileSw);
                                                tN = tN.Parent;
                                                // subE2 becomes 6 for spiral 4.
                                                subE2 = subE2 + 1;
                                                // Spiral 4
                                                if (sAlign2.Spiral4.SpiralDefinition == Autodesk.Civil.SpiralType.Clothoid)
                                                {
                                                    try
                                                    {
                                                        // Spiral 4's speed comes from its own stations.
                                                        V_progetto = calcolaVelMax(sAlign2.Spiral4.StartStation, sAlign2.Spiral4.EndStation);
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                    curV = V_progetto;
                                                    // Spiral 4 takes the suffix ".6".
                                                    Verifica_Clotoide(ord, "." + Conversions.ToString(subE2), sAlign2.Spiral4, curV, myPalette.TreeView1.Nodes, fileSw);
                                                }
                                                else
                                                {
                                                    // A non-clothoid spiral 4 is checked without a
                                                    // speed.
                                                    Not_A_Clothoid(ord, "." + Conversions.ToString(subE2), sAlign2.Spiral4, myPalette.TreeView1.Nodes, fileSw);
                                                }

                                                // break ends the compound curve. Six part nodes and
                                                // one Flesso node were added.
                                                break;
                                            }

                                        // STS
                                        case AlignmentEntityType.SpiralLineSpiral:
                                        // SpiralLineSpiral and SpiralCurveSpiralCurveSpiral both
                                        // enter here.
                                        case AlignmentEntityType.SpiralCurveSpiralCurveSpiral:
                                            {
                                                // Both types of this case share one path. The code
                                                // first tries to read the entity as AlignmentSTS and
                                                // falls back to AlignmentSCS when the cast throws.
                                                AlignmentSTS sAlign = null;
                                                // Only one of sAlign and asc is set, and isSTS tells
                                                // which one.
                                                AlignmentSCS asc = null;
                                                AlignmentSubEntitySpiral SSPin;
                                                AlignmentSubEntitySpiral SSPout;
                                                // isSTS picks the middle-part check below.
                                                bool isSTS = true;
                                                // lco and curV are assigned on both paths before
                                                // they are read.
                                                int lco;
                                                double curV;
                                                try
                                                {
                                                    // Any exception in this try, including the property
                                                    // reads, sends control to the SCS path.
                                                    sAlign = (AlignmentSTS)eii;
                                                    SSPin = sAlign.SpiralIn;
                                                    SSPout = sAlign.SpiralOut;
                                                    // lco is the number of sub-entities, used as the
                                                    // suffix of the outgoing spiral so it is numbered
                                                    // last. Example: three sub-entities give ".3".
                                                    lco = sAlign.SubEntityCount;
                                                    // The nested try guards only the speed lookup, so a
                                                    // missing design speed does not trigger the SCS
                                                    // path.
                                                    try
                                                    {
                                                        // The speed is read again at the start station of
                                                        // the entity's first sub-entity.
                                                        var des = des1.GetDesignSpeed(sqz);
                                                        V_progetto = des.Value;
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                    // curV is the point speed at sqz, or the previous
                                                    // value if the lookup failed.
                                                    curV = V_progetto;
                                                    isSTS = true;
                                                }
                                                catch (Exception)
                                                {
                                                    // If this cast also fails, the exception leaves the
                                                    // case and reaches ERRORE [999].
                                                    asc = (AlignmentSCS)eii;
                                                    SSPin = asc.SpiralIn;
                                                    SSPout = asc.SpiralOut;
                                                    // lco is taken from the SCS too, so the outgoing
                                                    // suffix still follows the sub-entity count.
                                                    lco = asc.SubEntityCount;
                                                    try
                                                    {
                                                        var des = des1.GetDesignSpeed(sqz);
                                                        V_progetto = des.Value;
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                    curV = V_progetto;
                                                    // isSTS false sends the middle part to Verifica_sCs.
                                                    isSTS = false;
                                                }

                                                // The incoming spiral's definition picks either the
                                                // full check or Not_A_Clothoid.
                                                if (SSPin.SpiralDefinition == Autodesk.Civil.SpiralType.Clothoid)
                                                {
                                                    try
                                                    {
                                                        // For a clothoid the speed over its own stations
                                                        // replaces the point lookup. A non-clothoid is
                                                        // checked without any speed.
                                                        V_progetto = calcolaVelMax(SSPin.StartStation, SSPin.EndStation);
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                    curV = V_progetto;
                                                    // The incoming spiral takes the suffix ".1".
                                                    Verifica_Clotoide(ord, ".1", SSPin, curV, myPalette.TreeView1.Nodes, fileSw);
                                                }
                                                else
                                                {
                                                    Not_A_Clothoid(ord, ".1", SSPin, myPalette.TreeView1.Nodes, fileSw);
                                                }

                                                // The middle part is always numbered ".2": a tangent
                                                // check for STS, a curve check for SCS.
                                                if (isSTS)
                                                    Verifica_sTs2(ord, ".2", sAlign, myPalette.TreeView1.Nodes, fileSw);
                                                else
                                                {
                                                    // asc holds the SCS reading of the entity.
                                                    Verifica_sCs(ord, ".2", asc, myPalette.TreeView1.Nodes, fileSw);
                                                }

                                                // The outgoing spiral's definition picks either the
                                                // full check or Not_A_Clothoid.
                                                if (SSPout.SpiralDefinition == Autodesk.Civil.SpiralType.Clothoid)
                                                {
                                                    try
                                                    {
                                                        // The outgoing spiral's speed comes from its own
                                                        // stations.
                                                        V_progetto = calcolaVelMax(SSPout.StartStation, SSPout.EndStation);
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                    curV = V_progetto;
                                                    // Example: three sub-entities give the suffix ".3".
                                                    Verifica_Clotoide(ord, "." + Conversions.ToString(lco), SSPout, curV, myPalette.TreeView1.Nodes, fileSw);
                                                }
                                                else
                                                {
                                                    Not_A_Clothoid(ord, "." + Conversions.ToString(lco), SSPout, myPalette.TreeView1.Nodes, fileSw);
                                                }

                                                // break ends the group after its three parts.
                                                break;
                                            }

                                        // ST
                                        case AlignmentEntityType.SpiralLine:
                                            {
                                                // A spiral followed by a tangent is first read as
                                                // AlignmentSTS. If that cast throws, it is treated
                                                // as AlignmentSCS and its middle part goes to
                                                // Verifica_sCs.
                                                AlignmentSTS stAlign = null;
                                                // scAlign is set only on the SCS path.
                                                AlignmentSCS scAlign = null;
                                                AlignmentSubEntitySpiral SSPin;
                                                // isSTS picks between the tangent checks and
                                                // Verifica_sCs.
                                                bool isSTS = true;
                                                double curV;
                                                try
                                                {
                                                    // Any exception in this try sends control to the SCS
                                                    // path.
                                                    stAlign = (AlignmentSTS)eii;
                                                    SSPin = stAlign.SpiralIn;
                                                    // This inner try only guards the speed lookup.
                                                    try
                                                    {
                                                        var des = des1.GetDesignSpeed(sqz);
                                                        V_progetto = des.Value;
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                    curV = V_progetto;
                                                    // isSTS true leads to the tangent checks below.
                                                    isSTS = true;
                                                }
                                                catch (Exception)
                                                {
                                                    // If this cast also fails, the exception reaches
                                                    // ERRORE [999].
                                                    scAlign = (AlignmentSCS)eii;
                                                    SSPin = scAlign.SpiralIn;
                                                    try
                                                    {
                                                        var des = des1.GetDesignSpeed(sqz);
                                                        V_progetto = des.Value;
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                    curV = V_progetto;
                                                    // isSTS false sends the middle part to Verifica_sCs.
                                                    isSTS = false;
                                                }

                                                // The incoming spiral's definition picks either the
                                                // full check or Not_A_Clothoid.
                                                if (SSPin.SpiralDefinition == Autodesk.Civil.SpiralType.Clothoid)
                                                {
                                                    try
                                                    {
                                                        // The clothoid's own stations give its speed.
                                                        V_progetto = calcolaVelMax(SSPin.StartStation, SSPin.EndStation);
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                    curV = V_progetto;
                                                    // The incoming spiral takes the suffix ".1".
                                                    Verifica_Clotoide(ord, ".1", SSPin, curV, myPalette.TreeView1.Nodes, fileSw);
                                                }
                                                else
                                                {
                                                    // A non-clothoid spiral is checked without a speed.
                                                    Not_A_Clothoid(ord, ".1", SSPin, myPalette.TreeView1.Nodes, fileSw);
                                                }

                                                if (isSTS)
                                                {
                                                    // The tangent of the group repeats the checks of a
                                                    // plain tangent: minimum and maximum length, then
                                                    // the relation with the nearby curves, all using
                                                    // curV.
                                                    AlignmentSubEntityLine aLine = stAlign.Tangent;
                                                    // The tangent's length comes from its own stations.
                                                    lunElemento = aLine.EndStation - aLine.StartStation;
                                                    try
                                                    {
                                                        // The tangent's speed comes from its own stations
                                                        // and feeds every check below.
                                                        V_progetto = calcolaVelMax(aLine.StartStation, aLine.EndStation);
                                                    }
                                                    catch (Exception)
                                                    {
                                                    }
                                                    curV = V_progetto;

                                                    fileSw.WriteLine();
                                                    // The tangent is reported under the plain entity
                                                    // number, without a sub-element suffix.
                                                    fileSw.WriteLine("ID=" + Conversions.ToString(ord + 1) + " Rettifilo, da progressiva " + ScriviProgressiva(aLine.StartStation) + " a " + ScriviProgressiva(aLine.EndStation) + " [Lunghezza=" + Conversions.ToString(Math.Round(lunElemento, 3)) + "m]");
                                                    // HighestDesignSpeed here is that of the whole
                                                    // group, not just the tangent.
                                                    fileSw.WriteLine("       > Velocità = " + Conversions.ToString(Math.Round(curV, 2)) + ", Velocità massima = " + Conversions.ToString(stAlign.HighestDesignSpeed) + "Km/h");
                                                    // The root key is ord + 1, the same as for a plain
                                                    // tangent.
                                                    tN = myPalette.TreeView1.Nodes.Add(Convert.ToString(ord + 1), Convert.ToString(ord + 1) + " - Rettifilo");
                                                    tN = tN.Nodes.Add("Progressive");
                                                    tN.Nodes.Add("Iniziale = " + ScriviProgressiva(aLine.StartStation));
                                                    tN.Nodes.Add("Finale = " + ScriviProgressiva(aLine.EndStation));
                                                    tN.Nodes.Add("Velocità = " + Conversions.ToString(Math.Round(curV, 2)) + "Km/h");
                                                    tN = tN.Parent;
                                                    tN = tN.Nodes.Add("Parametri Geometrici");
                                                    tN.Nodes.Add("Lunghezza = " + Conversions.ToString(Math.Round(lunElemento, 3)) + "m");
                                                    ScriviPuntoInizialeFinale(aLine.StartPoint, aLine.EndPoint, tN, fileSw);
                                                    tN = tN.Parent;
                                                    tN = tN.Nodes.Add("Verifica Normativa");
                                                    // The check node starts as OK.
                                                    IconaNodo(tN, "OK");
                                                    // Results for the neighbouring entities come before
                                                    // the length checks, as for a plain tangent.
                                                    Check_Adjacent_Entity(ord, m_Alignment.Entities, Entita_Succ, tN, fileSw);
                                                    tN = tN.Nodes.Add("Lunghezza minima rettifilo");
                                                    // The minimum-length check again only applies from
                                                    // 40 to 140 km/h. Outside that range it is flagged
                                                    // as not verifiable.
                                                    if (curV >= 40d & curV <= 140d)
                                                    {
                                                        // The computed minimum is compared unrounded, and an
                                                        // equal length passes.
                                                        double lunghezzaMinima = calcolaLunMin(curV);

                                                        if (lunElemento >= lunghezzaMinima)
                                                        {
                                                            fileSw.WriteLine("       > Lunghezza MIN del rettifilo OK (maggiore di " + Conversions.ToString(lunghezzaMinima) + "m a " + Conversions.ToString(curV) + "Km/h)");
                                                            IconaNodo(tN, "OK");
                                                        }
                                                        else
                                                        {
                                                            // The minimum is rounded to whole metres only for
                                                            // the message.
                                                            Verifica_Rettifilo_Output(ord, lunElemento, tN, (int)Math.Round(lunghezzaMinima), curV, fileSw);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // This includes curV 0 when no speed was found.
                                                        fileSw.WriteLine("**NO** > La velocità di progetto è " + Conversions.ToString(curV) + "Km/h e non compresa tra 40 e 140 Km/h");
                                                        tN.ImageKey = "WARNING";
                                                        tN.SelectedImageKey = "WARNING";
                                                        TreeNode tmpTNA = tN.Nodes.Add("La velocità di progetto è " + Conversions.ToString(curV) + "Km/h e non compresa tra 40 e 140 Km/h");
                                                        IconaNodo(tmpTNA, "STOP");
                                                        IconaNodo(tN.Parent, "WARNING");
                                                        IconaNodo(tN.Parent.Parent, "WARNING");
                                                    }
                                                    tN = tN.Parent;
                                                    tN = tN.Nodes.Add("Lunghezza massima rettifilo");
                                                    // Same 22*V limit as for a plain tangent. Example:
                                                    // 80 km/h gives 1760 m.
                                                    double li = 22d * curV;
                                                    // A tangent exactly at 22*V passes.
                                                    if (lunElemento <= li)
                                                    {
                                                        fileSw.WriteLine("       > Lunghezza MAX del rettifilo OK (minore di 22*V=" + Conversions.ToString(li) + "m con V=" + Conversions.ToString(curV) + "Km/h)");
                                                        tN.SelectedImageKey = "OK";
                                                        tN.ImageKey = "OK";
                                                    }
                                                    else
                                                    {
                                                        fileSw.WriteLine("**NO** > Lunghezza MAX del rettifilo superata (" + Conversions.ToString(li) + "m MAX a " + Conversions.ToString(curV) + "Km/h)");
                                                        tN.ImageKey = "WARNING";
                                                        tN.SelectedImageKey = "WARNING";
                                                        TreeNode tmpTN = tN.Nodes.Add("Lunghezza MAX del rettifilo superata (" + Conversions.ToString(li) + "m MAX a " + Conversions.ToString(curV) + "Km/h)");
                                                        IconaNodo(tmpTN, "STOP");
                                                        IconaNodo(tN.Parent, "WARNING");
                                                        IconaNodo(tN.Parent.Parent, "WARNING");
                                                    }
                                                    tN = tN.Parent;

                                                    // Check if curves are adiacent
                                                    double prevR, nextR;
                                                    // The neighbours are read by order around this
                                                    // group, just as for a plain tangent.
                                                    try
                                                    {
                                                        tN = tN.Nodes.Add("Relazione rettifilo <-> curve");
                                                        IconaNodo(tN, "OK");
                                                        // Infinity marks a side with no curve found.
                                                        prevR = double.PositiveInfinity;
                                                        nextR = double.PositiveInfinity;
                                                        // Neighbours are taken by entity order around this
                                                        // group. eii is reused and stops referring to the
                                                        // current entity.
                                                        if (ord > 0)
                                                        {
                                                            // The previous entity is read by order, and eii
                                                            // stops pointing at the current group.
                                                            eii = m_Alignment.Entities.GetEntityByOrder(ord - 1);
                                                            if (eii.EntityType == AlignmentEntityType.Arc)
                                                            {
                                                                AlignmentArc IC = (AlignmentArc)eii;
                                                                prevR = IC.Radius;
                                                            }
                                                            else if (eii.EntityType == AlignmentEntityType.SpiralCurveSpiral | eii.EntityType == AlignmentEntityType.SpiralCurve)
                                                            {
                                                                // For an SCS neighbour the radius of its arc is
                                                                // used.
                                                                AlignmentSCS IC = (AlignmentSCS)eii;
                                                                prevR = IC.Arc.Radius;
                                                            }
                                                            else if (ord - 1 > 0)
                                                            {
                                                                // The two-step lookup accepts only a plain arc.
                                                                eii = m_Alignment.Entities.GetEntityByOrder(ord - 2);
                                                                if (eii.EntityType == AlignmentEntityType.Arc)
                                                                {
                                                                    AlignmentArc IC = (AlignmentArc)eii;
                                                                    prevR = IC.Radius;
                                                                }
                                                                else
                                                                {
                                                                    // Codice 001 is the same as for a plain tangent.
                                                                    fileSw.WriteLine("**NO** > Non riesco a ricavare il raggio della curva precedente (Codice 001)");
                                                                    AggiungiNodoErrore(N_Rettilineo_No_Curva_Prec, tN);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Codice 002: the group is at order 1 and the entity
                                                                // before it is not a curve.
                                                                fileSw.WriteLine("**NO** > Non riesco a ricavare il raggio della curva precedente (Codice 002)");
                                                                AggiungiNodoErrore(N_Rettilineo_No_Curva_Prec, tN);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            prevR = double.PositiveInfinity;
                                                        }

                                                        if (ord < loopTo2)
                                                        {
                                                            // The following entity is read by order.
                                                            eii = m_Alignment.Entities.GetEntityByOrder(ord + 1);
                                                            if (eii.EntityType == AlignmentEntityType.Arc)
                                                            {
                                                                AlignmentArc IC = (AlignmentArc)eii;
                                                                nextR = IC.Radius;
                                                            }
                                                            else if (eii.EntityType == AlignmentEntityType.SpiralCurveSpiral | eii.EntityType == AlignmentEntityType.SpiralCurve)
                                                            {
                                                                AlignmentSCS IC = (AlignmentSCS)eii;
                                                                nextR = IC.Arc.Radius;
                                                            }
                                                            else if (ord + 1 < loopTo2)
                                                            {
                                                                // ord + 2 is a valid order here, as for a plain
                                                                // tangent.
                                                                eii = m_Alignment.Entities.GetEntityByOrder(ord + 2);
                                                                if (eii.EntityType == AlignmentEntityType.Arc)
                                                                {
                                                                    AlignmentArc IC = (AlignmentArc)eii;
                                                                    nextR = IC.Radius;
                                                                }
                                                                else
                                                                {
                                                                    // Codice 003: the entity two orders ahead is not a
                                                                    // plain arc.
                                                                    fileSw.WriteLine("**NO** > Non riesco a ricavare il raggio della curva successiva (Codice 003)");
                                                                    AggiungiNodoErrore(N_Rettilineo_No_Curva_Succ, tN);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // Codice 004: the next entity is the last one and is
                                                                // not a curve.
                                                                fileSw.WriteLine("**NO** > Non riesco a ricavare il raggio della curva successiva (Codice 004)");
                                                                AggiungiNodoErrore(N_Rettilineo_No_Curva_Succ, tN);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            nextR = double.PositiveInfinity;
                                                        }
                                                    }
                                                    catch (Autodesk.Civil.EntityNotFoundException)
                                                    {
                                                        // ST009 ends the run without committing or showing
                                                        // the palette.
                                                        Interaction.MsgBox("ERRORE: il tracciato presenta interruzioni / non è continuo", MsgBoxStyle.Critical, "ERRORE [ST009]");
                                                        fileSw.Close();
                                                        return;
                                                    }
                                                    catch (Exception ex12)
                                                    {
                                                        if ((ex12.HResult == -2147024809))
                                                        {
                                                            Interaction.MsgBox("ERRORE: il tracciato presenta interruzioni / non è continuo", MsgBoxStyle.Critical, "ERRORE [ST009]");
                                                        }
                                                        else
                                                        {
                                                            // Any other exception shows its HResult as the
                                                            // caption code.
                                                            Interaction.MsgBox("Errore di sistema - " + ex12.Message, MsgBoxStyle.Critical, "ERRORE [" + Conversions.ToString(ex12.HResult) + "]");
                                                        }
                                                        fileSw.Close();
                                                        return;
                                                    }
                                                    object MinRaggio;
                                                    // The smaller radius is kept. Example: 500 and 350
                                                    // give 350.
                                                    if (prevR > nextR)
                                                    {
                                                        MinRaggio = nextR;
                                                    }
                                                    else
                                                    {
                                                        MinRaggio = prevR;
                                                    }

                                                    // As for a plain tangent, 1,000,000 or more means no
                                                    // usable adjacent radius was found.
                                                    if (Operators.ConditionalCompareObjectLess(MinRaggio, 1000000, false))
                                                    {
                                                        // Tangents under 300 m need R strictly greater than
                                                        // L.
                                                        if (lunElemento < 300d)
                                                        {
                                                            // Example: L=200 passes with R=210 and fails with
                                                            // R=200.
                                                            if (Operators.ConditionalCompareObjectGreater(MinRaggio, lunElemento, false))
                                                            {
                                                                fileSw.WriteLine("       > Raggio minore delle due curve collegate maggiore della lunghezza del rettifilo (R=" + Conversions.ToString(Math.Round(Conversions.ToDouble(MinRaggio), 3)) + " > L=" + Conversions.ToString(Math.Round(lunElemento, 3)) + ")");
                                                            }
                                                            else
                                                            {
                                                                fileSw.WriteLine("**NO** > MIN(R1,R2) delle due curve collegate *NON* è maggiore della lunghezza del rettifilo (R=" + Conversions.ToString(Math.Round(Conversions.ToDouble(MinRaggio), 3)) + " <= L=" + Conversions.ToString(Math.Round(lunElemento, 3)) + ")");
                                                                IconaNodo(tN, "WARNING");
                                                                IconaNodo(tN.Nodes.Add("MIN(R1,R2) delle due curve collegate *NON* è maggiore della lunghezza del rettifilo (R=" + Conversions.ToString(Math.Round(Conversions.ToDouble(MinRaggio), 3)) + " <= L=" + Conversions.ToString(Math.Round(lunElemento, 3)) + ")"), "STOP");
                                                                IconaNodo(tN.Parent, "WARNING");
                                                                IconaNodo(tN.Parent.Parent, "WARNING");
                                                            }
                                                        }
                                                        else if (Operators.ConditionalCompareObjectGreaterEqual(MinRaggio, 400, false))
                                                        {
                                                            // Tangents of 300 m or more pass with R of at least
                                                            // 400.
                                                            fileSw.WriteLine("       > MIN(R1,R2) delle due curve collegate maggiore di 400m per rettilineo di lunghezza maggiore di 300m (R=" + Conversions.ToString(Math.Round(Conversions.ToDouble(MinRaggio), 3)) + ", L=" + Conversions.ToString(Math.Round(lunElemento, 3)) + ")");
                                                        }
                                                        else
                                                        {
                                                            fileSw.WriteLine("**NO** > MIN(R1,R2) delle due curve collegate minore di 400m per rettilineo di lunghezza maggiore di 300m  (R=" + Conversions.ToString(Math.Round(Conversions.ToDouble(MinRaggio), 3)) + ", L=" + Conversions.ToString(Math.Round(lunElemento, 3)) + ")");
                                                            IconaNodo(tN, "WARNING");
                                                            IconaNodo(tN.Nodes.Add("MIN(R1,R2) delle due curve collegate minore di 400m per rettilineo di lunghezza maggiore di 300m  (R=" + Conversions.ToString(Math.Round(Conversions.ToDouble(MinRaggio), 3)) + ", L=" + Conversions.ToString(Math.Round(lunElemento, 3)) + ")"), "STOP");
                                                            IconaNodo(tN.Parent, "WARNING");
                                                            IconaNodo(tN.Parent.Parent, "WARNING");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // No radius under 1,000,000 was found on either
                                                        // side.
                                                        fileSw.WriteLine("**NO** > Impossibile verificare la relazione tra rettilineo e raggi curve collegate");
                                                        IconaNodo(tN, "WARNING");
                                                        TreeNode tmpTNF = tN.Nodes.Add("Impossibile verificare la relazione tra rettilineo e raggi curve collegate");
                                                        IconaNodo(tmpTNF, "STOP");
                                                        IconaNodo(tN.Parent, "WARNING");
                                                        IconaNodo(tN.Parent.Parent, "WARNING");
                                                    }
                                                    // tN returns to Verifica Normativa.
                                                    tN = tN.Parent;
                                                }
                                                else
                                                {
                                                    // On the SCS path only the middle part goes to
                                                    // Verifica_sCs. This case has no outgoing spiral to
                                                    // check.
                                                    Verifica_sCs(ord, ".2", scAlign, myPalette.TreeView1.Nodes, fileSw);
                                                }

                                                // break ends the spiral-tangent case.
                                                break;
                                            }

                                        // Any EntityType not matched above ends here.
                                        default:
                                            {
                                                // Unsupported types are named in the report with
                                                // their .NET type and numeric EntityType. Only their
                                                // length and end points are written.
                                                string tpEnt = " Elemento di tipo non supportato: [" + eii.GetType().ToString() + " (" + Conversions.ToString((int)eii.EntityType) + ")]";
                                                fileSw.WriteLine();
                                                // The report line carries the one-based ID and the
                                                // type description.
                                                fileSw.WriteLine("ID=" + Conversions.ToString(ord + 1) + tpEnt);
                                                // The root key is ord + 1, as for supported types.
                                                tN = myPalette.TreeView1.Nodes.Add(Convert.ToString(ord + 1), Conversions.ToString(ord + 1) + " -" + tpEnt);
                                                // The cast to AlignmentCurve assumes every other
                                                // entity type derives from it. If it does not, the
                                                // cast throws to the catch around the loop.
                                                AlignmentCurve tAlignCurve = (AlignmentCurve)eii;
                                                // The length comes from stations, as in the other
                                                // cases.
                                                lunElemento = tAlignCurve.EndStation - tAlignCurve.StartStation;
                                                // Only Parametri Geometrici is added. No Verifica
                                                // Normativa node is made.
                                                tN = tN.Nodes.Add("Parametri Geometrici");
                                                tN.Nodes.Add("Lunghezza = " + Conversions.ToString(Math.Round(lunElemento, 3)) + "m");
                                                ScriviPuntoInizialeFinale(tAlignCurve.StartPoint, tAlignCurve.EndPoint, tN, fileSw);
                                                tN = tN.Parent;
                                                // break ends the default case.
                                                break;
                                            }
                                    }
                                }

                                // The report file is closed before the palette is shown, so its
                                // contents are complete when the results appear.
                                fileSw.Close();
                                // This runs only when every entity was handled without an early
                                // return.
                                FormRisultatiAnalisi_Mostra();
                            }
                            catch (Exception ex14)
                            {
                                string strM;
                                // The speed-diagram hint is chosen by exact match on the
                                // exception's English message text. Any other wording falls
                                // through to the generic system error.
                                if (string.Compare(ex14.Message, "The design speed is not exist.") != 0)
                                {
                                    // Any other message is shown with a generic system-error
                                    // prefix.
                                    strM = "Errore di sistema - " + ex14.Message;
                                }
                                else
                                {
                                    // This message asks the user to generate the speed diagram
                                    // again.
                                    strM = "ATTENZIONE: lanciare di nuovo la generazione del Diagramma delle Velocità";
                                }
                                // dm5118r is the zero-based order of the entity that failed, one
                                // less than the ID printed in the report.
                                Interaction.MsgBox("Segmento[" + Conversions.ToString(dm5118r) + "] - " + strM, MsgBoxStyle.Critical, "ERRORE [999]");
                                // The report is closed, and the return skips the commit.
                                fileSw.Close();
                                return;
                            }
                        }
                        else
                        {
                            Interaction.MsgBox("Nessun Tracciato Selezionato", MsgBoxStyle.Critical, "ERRORE [ST003]");
                        }

                        // The commit is only reached when nothing returned early. Every return
                        // above leaves the using block, and disposing the transaction without a
                        // commit aborts it.
                        tr.Commit();
                    }
                }
                catch (Exception ex26)
                {
                    // This catch reports failures outside the entity loop, such as a non-numeric
                    // speed in the form. The report file is not closed on this path.
                    Interaction.MsgBox("ERRORE nella procedura di verifica della normativa - " + ex26.Message, MsgBoxStyle.Critical, "ERRORE [998]");
                }
            }
        }
    }
}
