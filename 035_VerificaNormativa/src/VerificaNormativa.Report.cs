/*
 * Checks a Civil 3D alignment against road-design rules and writes the findings both to a text
 * report in the temp folder and to a tree view on the palette. It first reads a minimum-radius
 * table per road type from the alignment's criteria XML, fills a road-type dialog with it and
 * preselects type and speed from the alignment's XData. After the user confirms, the chosen road
 * type, speed profile and edge distance go into shared fields. Each alignment entity is then
 * visited in order inside a transaction, and each entity kind gets its own checks. A running speed
 * value is carried from entity to entity. Every failure shows a message box, closes the report and
 * returns.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using VerificaNormativa.Dati_Norma;
using System.Windows.Forms;
using VerificaNormativa.My.Resources;
using Microsoft.VisualBasic;
using OpenMode = Autodesk.AutoCAD.DatabaseServices.OpenMode;
using Microsoft.VisualBasic.CompilerServices;
using Exception = System.Exception;

namespace VerificaNormativa
{
	public partial class VerificaNormativa : IExtensionApplication
	{
		/// <summary>
		/// Runs the whole report in one pass. GetCivilObject must leave m_Alignment set, because
		/// the criteria file name, the XData and the entities are all read from it. The report
		/// writer is created first so that every later exit path can close it. Any early return
		/// leaves whatever lines were already written in the file.
		/// </summary>
		public void creaReport()
		{
			GetCivilObject();
			// The report path is stored in the shared field fs and always has the same name under
			// the user's temp folder. A new StreamWriter on an existing path overwrites it, so
			// each run replaces the previous report. GetTempPath ends with a directory separator,
			// so plain concatenation builds a valid path.
			fs = Path.GetTempPath() + "Verifica_Normativa.txt";
			StreamWriter sw;
			try
			{
				sw = new StreamWriter(fs);
			}
			catch (Exception ex)
			{
				// Every catch block in this method brackets its handling between SetProjectError
				// and ClearProjectError, the Visual Basic runtime's error-object pattern. If the
				// file cannot be created, the method ends here before any dialog or reading
				// happens.
				ProjectData.SetProjectError(ex);
				Interaction.MsgBox("ERRORE: non riesco a creare il file di output '" + fs + "'", MsgBoxStyle.Critical, "ERRORE [111]");
				ProjectData.ClearProjectError();
				return;
			}
			sw.WriteLine("=============================================");
			sw.WriteLine("Lettura file di configurazione:");
			sw.WriteLine(m_Alignment.CriteriaFileName);
			sw.WriteLine("=============================================");
			// The returned flag is kept until the end of the analysis. When it is false, the
			// results form is shown after the report has been closed.
			bool outputDoc = FormRisultatiAnalisi_Prepara();
			FormTipodiStrada f = new FormTipodiStrada();
			// The dialog is reset before its road-type combo is filled from the XML, so entries
			// are added only by the loop below.
			f.FormReset();
			try
			{
				XmlDocument Root = new XmlDocument();
				Root.Load(m_Alignment.CriteriaFileName);
				// Each MinimumRadiusTable element is one road type. It carries a name attribute,
				// and its child nodes carry speed and radius attributes. The element count sizes
				// the arrays below, and both arrays get one more column than there are road types.
				XmlNodeList roadList = Root.GetElementsByTagName("MinimumRadiusTable");
				// These four indices name rows of tableRadius for one road type. Row 0 is the
				// first speed, row 1 its radius, row 2 the second speed and row 3 its radius. The
				// loop writes row 2*j for the speed and row 2*j+1 for the radius of child j.
				int Min_Max_0 = 0;
				int Min_Max_1 = 2;
				int Radio_Mec_0 = 1;
				int Radio_Mec_1 = 3;
				double[,] tableRadius = new double[5, roadList.Count + 1];
				string[] roadTypeLabel = new string[roadList.Count + 1];
				int loopTo = roadList.Count - 1;
				int i;
				for (i = 0; i <= loopTo; i++)
				{
					// A missing name attribute makes this throw. The outer catch then reports it
					// as an XML reading error and ends the run.
					roadTypeLabel[i] = roadList[i].Attributes["name"].InnerText;
					sw.WriteLine(roadTypeLabel[i]);
					f.FormPopulateCombo(roadTypeLabel[i]);
					// A road type whose element has no child nodes is still added to the combo,
					// but it gets no speed/radius pair in the dialog.
					if (roadList[i].HasChildNodes)
					{
						// With more than two children, only the first two are read and the user is
						// warned. With fewer than two, the run stops: the writer is closed and the
						// method returns before the dialog is shown.
						if (roadList[i].ChildNodes.Count > 2)
							Interaction.MsgBox("ATTENZIONE: solo i primi due valori di velocità/raggio verranno considerati dal file XML per il tipo di strada '" + roadTypeLabel[i] + "'", MsgBoxStyle.Exclamation, "Verifica raggi minimi");
						else if (roadList[i].ChildNodes.Count < 2)
						{
							Interaction.MsgBox("ERRORE: sono necessari due valori di velocità (MAX/MIN) nel file XML per il tipo di strada '" + roadTypeLabel[i] + "'", MsgBoxStyle.Critical, "Verifica raggi minimi");
							sw.Close();
							return;
						}

						// The do-while always runs for j = 0 and j = 1. The raw attribute text is
						// echoed to the report, then parsed with the invariant culture so that a
						// dot is the decimal separator whatever the Windows locale. For example,
						// children speed=100/radius=700 and speed=60/radius=200 give rows 0 to 3
						// the values 100, 700, 60 and 200.
						int j = 0;
						do
						{
							sw.WriteLine("   speed={0} min_radius={1}", roadList[i].ChildNodes[j].Attributes["speed"].InnerText, roadList[i].ChildNodes[j].Attributes["radius"].InnerText);
							tableRadius[2 * j + 0, i] = Convert.ToDouble(roadList[i].ChildNodes[j].Attributes["speed"].InnerText, CultureInfo.InvariantCulture);
							tableRadius[2 * j + 1, i] = Convert.ToDouble(roadList[i].ChildNodes[j].Attributes["radius"].InnerText, CultureInfo.InvariantCulture);
							j += 1;
						}
						while (j <= 1);
						// Puts the lower speed, with its radius, in the first pair. In the
						// example, 100 > 60, so rows 0 to 3 become 60, 200, 100 and 700. The swap
						// exchanges speeds and radii together so each radius stays with its own
						// speed.
						if (tableRadius[Min_Max_0, i] > tableRadius[Min_Max_1, i])
						{
							double x;
							x = tableRadius[Min_Max_0, i];
							tableRadius[Min_Max_0, i] = tableRadius[Min_Max_1, i];
							tableRadius[Min_Max_1, i] = x;
							x = tableRadius[Radio_Mec_0, i];
							tableRadius[Radio_Mec_0, i] = tableRadius[Radio_Mec_1, i];
							tableRadius[Radio_Mec_1, i] = x;
						}

						// The dialog receives the pairs as lower speed, its radius, higher speed,
						// its radius, which is (60, 200, 100, 700) in the example.
						f.FormPopulateSpeedRadius(tableRadius[Min_Max_0, i], tableRadius[Radio_Mec_0, i], tableRadius[Min_Max_1, i], tableRadius[Radio_Mec_1, i]);
					}
				}

				// Clears type and speed before the XData is read. If the alignment has no C3DCKIT
				// XData, both fields stay empty and the user must fill them.
				f.FormSetSpeed("");
				f.FormSetType("");
				// Only string entries (type code 1000) are examined; entries with other codes,
				// such as the application name, are skipped. A value starting with "T=" sets the
				// road type and one starting with "V=" sets the speed, each after dropping the
				// two-character prefix and trimming, so "V= 80 " gives "80". Any other string only
				// shows an information box, and the loop continues.
				var buff = m_Alignment.GetXDataForApplication("C3DCKIT");
				if (buff != null)
				{
					try
					{
						TypedValue[] varray = buff.AsArray();
						var loopTo1 = varray.Length - 1;
						for (i = 0; i <= loopTo1; i++)
						{
							TypedValue tv = varray[i];
							if (tv.TypeCode == 1000)
								if (tv.Value.ToString().StartsWith("T="))
									f.FormSetType(tv.Value.ToString().Substring(2).Trim());
								else if (tv.Value.ToString().StartsWith("V="))
									f.FormSetSpeed(tv.Value.ToString().Substring(2).Trim());
								else
								{
									Interaction.MsgBox("Lettura XDATA - valore non atteso: '" + tv.Value.ToString() + "'", MsgBoxStyle.Information, "XDATA [XD015]");
								}
						}
					}
					catch (Exception ex)
					{
						ProjectData.SetProjectError(ex);
						Exception ex2 = ex;
						Interaction.MsgBox("Lettura XDATA - " + ex2.Message, MsgBoxStyle.Information, "ERRORE [XD012]");
						ProjectData.ClearProjectError();
					}
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				Interaction.MsgBox("Lettura file XML - " + ex2.Message, MsgBoxStyle.Critical, "ERRORE [222]");
				sw.Close();
				ProjectData.ClearProjectError();
				return;
			}

			try
			{
				// Centres the dialog on the primary screen. For example, a 1920-pixel-wide screen
				// and a 600-pixel-wide form give x = (1920 - 600) / 2 = 660, and the same is done
				// for the height.
				f.DesktopLocation = new System.Drawing.Point(Convert.ToInt32(Math.Round(Convert.ToDouble(Screen.PrimaryScreen.Bounds.Width - f.Width) / 2d)), Convert.ToInt32(Math.Round(Convert.ToDouble(Screen.PrimaryScreen.Bounds.Height - f.Height) / 2d)));
				// The dialog is shown modally through AutoCAD. Any result other than OK, including
				// closing the window, is treated as a cancel: a message is shown, the report is
				// closed and the method returns.
				Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(f);
				if (!(f.DialogResult == DialogResult.OK))
				{
					Interaction.MsgBox("Procedura di analisi annullata", MsgBoxStyle.Exclamation, "ANALISI TRACCIATO [FTS001]");
					sw.Close();
					return;
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				Interaction.MsgBox(ex2.Message, MsgBoxStyle.Critical, "ERRORE [FTS002]");
				sw.Close();
				ProjectData.ClearProjectError();
				return;
			}

			// The user's choices become shared fields that the check helpers read. The speed text
			// is parsed with the current culture, unlike the XML values, and is rounded to three
			// decimals.
			Input_tipo_strada = f.ComboTipoStrada.Text;
			Input_max_speed = Math.Round(Convert.ToDouble(f.TB_speed.Text), 3);

		// The selected speed profile may be null; the transaction below keeps it null in that case
		// instead of reopening it.
		m_ProfiloVel = f.selVel;
			m_DistAsseCiglio = Conversions.ToDouble(f.txtDistAsseCiglio.Text);
			// The maximum radius is looked up from the XML for the chosen road type and stored in
			// m_RMax for the helper checks.
			m_RMax = leggeXMLRMax(Input_tipo_strada);

			// nSEG records the zero-based index of the entity being processed, so the final catch
			// can name it. Biasuccavelocita holds the last speed obtained. Whenever a speed lookup
			// below fails, the value from the previous lookup or entity is reused, and it starts
			// at 0 for the first entity.
			int nSEG = 0;
			double Biasuccavelocita = 0d;
			try
			{
				Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
				var db = HostApplicationServices.WorkingDatabase;
				using (var tr = db.TransactionManager.StartTransaction())
				{
					// Reopens the alignment, so its entities and design speeds can be read, and the
					// speed diagram inside this transaction. The transaction is aborted at the end,
					// because nothing is modified.
					m_Alignment = (Alignment)tr.GetObject(m_Alignment.Id, OpenMode.ForRead);
					m_ProfiloVel = m_ProfiloVel == null ? null : (Profile)tr.GetObject(m_ProfiloVel.Id, OpenMode.ForRead);
					sw.WriteLine();
					sw.WriteLine("=============================================");
					sw.WriteLine("Analisi del tracciato secondo il DM 5.11.2001");
					sw.WriteLine("=============================================");
					sw.WriteLine("Nome del tracciato: " + m_Alignment.Name);
					sw.WriteLine("=============================================");
					// lastIndex bounds the loop and also tells the straight checks whether a
					// following entity exists. For an alignment with no entities it is -1, the
					// loop body never runs, and the report holds only its header.
					var lastIndex = m_Alignment.Entities.Count - 1;
					for (int i = 0; i <= lastIndex; i++)
					{
						nSEG = i;
						AlignmentEntity tmpSeg = m_Alignment.Entities.GetEntityByOrder(i);
						DesignSpeedCollection DesignSpeedVar = m_Alignment.DesignSpeeds;
						// The default speed of an entity is the design speed at the start station
						// of its first sub-entity. If no design speed applies, the exception is
						// swallowed and Biasuccavelocita keeps its earlier value.
						double startStation = tmpSeg[0].StartStation;
						try
						{
							var loopVar_incrementForLoopType = DesignSpeedVar.GetDesignSpeed(startStation).Value;
							Biasuccavelocita = loopVar_incrementForLoopType;
						}
						catch (Exception ex)
						{
							ProjectData.SetProjectError(ex);

							ProjectData.ClearProjectError();
						}

						// Each case adds a top-level tree node keyed by the 1-based ID i+1. Parts
						// of compound entities are keyed with a suffix such as ".1" or ".2". The
						// node variable walks down into a group and back up through Parent, so
						// that each group ends up under the entity's root node.
						switch (tmpSeg.EntityType)
						{
							case AlignmentEntityType.Line:
								{
									{
										AlignmentLine alsegTemp = (AlignmentLine)tmpSeg;
										var l = alsegTemp.EndStation - alsegTemp.StartStation;
										double tIndex;
										try
										{
											// When calcolaVelMax succeeds over the straight's
											// station range, its result replaces the design speed.
											// Otherwise the design speed, or the earlier value,
											// stays.
											var loopVar_incrementForLoopType = calcolaVelMax(alsegTemp.StartStation, alsegTemp.EndStation);
											Biasuccavelocita = loopVar_incrementForLoopType;
										}
										catch (Exception ex)
										{
											ProjectData.SetProjectError(ex);

											ProjectData.ClearProjectError();
										}

										tIndex = Biasuccavelocita;
										sw.WriteLine();
										sw.WriteLine("ID=" + (i + 1).ToString() + " Rettifilo, da progressiva " + ScriviProgressiva(alsegTemp.StartStation) + " a " + ScriviProgressiva(alsegTemp.EndStation) + " [Lunghezza=" + Math.Round(l, 3).ToString() + "m]");
										sw.WriteLine("       > " + "Velocità" + " = " + Conversions.ToString(Math.Round(tIndex, 2)) + ", " + "Velocità massima" + " = " + Conversions.ToString(alsegTemp.HighestDesignSpeed) + "Km/h");
										// Each entity node gets three groups in this order:
										// Progressive, Parametri Geometrici and Verifica
										// Normativa. On a failed check, the failing node is set to
										// WARNING, its added detail node to STOP, and the parent
										// and grandparent are raised to WARNING, so the problem
										// shows on the collapsed entity node.
										TreeNode nodo = myPalette.TreeView1.Nodes.Add(Convert.ToString(i + 1), Convert.ToString(i + 1) + " - " + "Rettifilo");
										nodo = nodo.Nodes.Add("Progressive");
										nodo.Nodes.Add("Iniziale" + " = " + ScriviProgressiva(alsegTemp.StartStation));
										nodo.Nodes.Add("Finale" + " = " + ScriviProgressiva(alsegTemp.EndStation));
										nodo.Nodes.Add("Velocità" + " = " + Conversions.ToString(Math.Round(tIndex, 2)) + "Km/h");
										nodo = nodo.Parent;
										nodo = nodo.Nodes.Add("Parametri Geometrici");
										nodo.Nodes.Add("Lunghezza" + " = " + Conversions.ToString(Math.Round(l, 3)) + "m");
										ScriviPuntoInizialeFinale(alsegTemp.StartPoint, alsegTemp.EndPoint, nodo, sw);
										nodo = nodo.Parent;
										nodo = nodo.Nodes.Add("Verifica Normativa");
										IconaNodo(nodo, "OK");
										var prevArc = Check_Adjacent_Entity(Conversions.ToInteger(i), m_Alignment.Entities, Entita_Succ, nodo, sw);
										nodo = nodo.Nodes.Add("Lunghezza minima rettifilo");
										// The minimum-length rule is applied only for speeds from
										// 40 to 140 km/h inclusive; both bounds are evaluated with
										// the non-short-circuit &. At 30 km/h, for example, a
										// speed-range warning is added instead of a length check.
										// The minimum from calcolaLunMin is rounded to a whole
										// number before being passed to the failure writer.
										if (tIndex >= 40.0d & tIndex <= 140.0d)
										{
											var Lmin = calcolaLunMin(tIndex);
											if (l >= Lmin)
											{
												sw.WriteLine("       > Lunghezza MIN del rettifilo OK (maggiore di " + Conversions.ToString(Lmin) + "m a " + Conversions.ToString(tIndex) + "Km/h)");
												IconaNodo(nodo, "OK");
											}
											else
											{
												Verifica_Rettifilo_Output(Conversions.ToInteger(i), l, nodo, (int)Math.Round(Lmin), tIndex, sw);
											}
										}
										else
										{
											sw.WriteLine("**NO** > " + "La velocità di progetto è" + " " + Conversions.ToString(tIndex) + "Km/h" + " " + "e non compresa tra 40 e 140 Km/h");
											nodo.ImageKey = "WARNING";
											nodo.SelectedImageKey = "WARNING";
											TreeNode mysubNodo = nodo.Nodes.Add("La velocità di progetto è" + " " + Conversions.ToString(tIndex) + "Km/h" + " " + "e non compresa tra 40 e 140 Km/h");
											IconaNodo(mysubNodo, "STOP");
											IconaNodo(nodo.Parent, "WARNING");
											IconaNodo(nodo.Parent.Parent, "WARNING");
										}

										nodo = nodo.Parent;
										nodo = nodo.Nodes.Add("Lunghezza massima rettifilo");
										// The maximum straight length is 22 times the speed in
										// km/h. At 80 km/h this is 1760 m, so a 2000 m straight
										// gets a warning.
										var Lmax = 22.0d * tIndex;
										if (l <= Lmax)
										{
											sw.WriteLine("       > Lunghezza MAX del rettifilo OK (minore di 22*V=" + Conversions.ToString(Lmax) + "m con V=" + Conversions.ToString(tIndex) + "Km/h)");
											nodo.SelectedImageKey = "OK";
											nodo.ImageKey = "OK";
										}
										else
										{
											sw.WriteLine("**NO** > Lunghezza MAX del rettifilo superata (" + Conversions.ToString(Lmax) + "m MAX a " + Conversions.ToString(tIndex) + "Km/h)");
											nodo.ImageKey = "WARNING";
											nodo.SelectedImageKey = "WARNING";
											TreeNode mysubNodo = nodo.Nodes.Add("Lunghezza MAX del rettifilo superata (" + Conversions.ToString(Lmax) + "m MAX a " + Conversions.ToString(tIndex) + "Km/h)");
											IconaNodo(mysubNodo, "STOP");
											IconaNodo(nodo.Parent, "WARNING");
											IconaNodo(nodo.Parent.Parent, "WARNING");
										}

										nodo = nodo.Parent;
										double Rprec2;
										double Rsucc2;
										// Finds the radius of the curve on each side of the
										// straight. For the previous side, entity i-1 counts if it
										// is an arc, or a spiral-curve-spiral or spiral-curve
										// whose central arc radius is used. Otherwise, and only if
										// i-1 > 0, entity i-2 is tried, but only a simple arc is
										// accepted there. The following side works the same way
										// with i+1 and i+2. A side with no entity stays at
										// positive infinity.
										try
										{
											nodo = nodo.Nodes.Add("Relazione rettifilo <-> curve");
											IconaNodo(nodo, "OK");
											Rprec2 = double.PositiveInfinity;
											Rsucc2 = double.PositiveInfinity;
											AlignmentEntity obPrec;
											AlignmentEntity obSucc;
											// The boxed comparison through Operators is equivalent
											// to i > 0; the entity index is 0-based.
											if (Conversions.ToBoolean(Operators.ConditionalCompareObjectGreater(i, 0, false)))
											{
												obPrec = m_Alignment.Entities.GetEntityByOrder((int)Conversions.ToLong(Operators.SubtractObject(i, 1)));
												if (obPrec.EntityType == AlignmentEntityType.Arc)
												{
													AlignmentArc Prec = (AlignmentArc)obPrec;
													Rprec2 = Prec.Radius;
												}
												else if (obPrec.EntityType == AlignmentEntityType.SpiralCurveSpiral | obPrec.EntityType == AlignmentEntityType.SpiralCurve)
												{
													AlignmentSCS obPrecSCS = (AlignmentSCS)obPrec;
													Rprec2 = obPrecSCS.Arc.Radius;
												}
												else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectGreater(Operators.SubtractObject(i, 1), 0, false)))
												{
													obPrec = m_Alignment.Entities.GetEntityByOrder((int)Conversions.ToLong(Operators.SubtractObject(i, 2)));
													if (obPrec.EntityType == AlignmentEntityType.Arc)
													{
														AlignmentArc Prec = (AlignmentArc)obPrec;
														Rprec2 = Prec.Radius;
													}
													else
													{
														sw.WriteLine("**NO** > " + "Non riesco a ricavare il raggio della curva precedente" + " (Codice 001)");
														// When no radius is found, an error node is added
														// under the relation node and the radius for this
														// side stays at positive infinity.
														AggiungiNodoErrore(N_Rettilineo_No_Curva_Prec, nodo);
													}
												}
												else
												{
													sw.WriteLine("**NO** > " + "Non riesco a ricavare il raggio della curva precedente" + " (Codice 002)");
													AggiungiNodoErrore(N_Rettilineo_No_Curva_Prec, nodo);
												}
											}
											else
											{
												Rprec2 = double.PositiveInfinity;
											}

											if (Conversions.ToBoolean(Operators.ConditionalCompareObjectLess(i, lastIndex, false)))
											{
												obSucc = m_Alignment.Entities.GetEntityByOrder((int)Conversions.ToLong(Operators.AddObject(i, 1)));
												if (obSucc.EntityType == AlignmentEntityType.Arc)
												{
													AlignmentArc Succ = (AlignmentArc)obSucc;
													Rsucc2 = Succ.Radius;
												}
												else if (obSucc.EntityType == AlignmentEntityType.SpiralCurveSpiral | obSucc.EntityType == AlignmentEntityType.SpiralCurve)
												{
													AlignmentSCS obSuccSCS = (AlignmentSCS)obSucc;
													Rsucc2 = obSuccSCS.Arc.Radius;
												}
												else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectLess(Operators.AddObject(i, 1), lastIndex, false)))
												{
													obSucc = m_Alignment.Entities.GetEntityByOrder((int)Conversions.ToLong(Operators.AddObject(i, 2)));
													if (obSucc.EntityType == AlignmentEntityType.Arc)
													{
														AlignmentArc Succ = (AlignmentArc)obSucc;
														Rsucc2 = Succ.Radius;
													}
													else
													{
														sw.WriteLine("**NO** > " + "Non riesco a ricavare il raggio della curva successiva" + " (Codice 003)");
														AggiungiNodoErrore(N_Rettilineo_No_Curva_Succ, nodo);
													}
												}
												else
												{
													sw.WriteLine("**NO** > " + "Non riesco a ricavare il raggio della curva successiva" + " (Codice 004)");
													AggiungiNodoErrore(N_Rettilineo_No_Curva_Succ, nodo);
												}
											}
											else
											{
												Rsucc2 = double.PositiveInfinity;
											}
										}
										catch (EntityNotFoundException ex1)
										{
											ProjectData.SetProjectError(ex1);
											Interaction.MsgBox("ERRORE: " + "il tracciato presenta interruzioni / non è continuo", MsgBoxStyle.Critical, "ERRORE [ST009]");
											sw.Close();
											ProjectData.ClearProjectError();
											return;
										}
										catch (Exception ex)
										{
											ProjectData.SetProjectError(ex);
											Exception ex2 = ex;
											// One specific HResult is also reported as a
											// discontinuity; any other exception is shown with its
											// HResult in the title. Both paths close the report
											// and return.
											if (ex2.HResult == -2147024809)
												Interaction.MsgBox("ERRORE: " + "il tracciato presenta interruzioni / non è continuo", MsgBoxStyle.Critical, "ERRORE [ST009]");
											else
											{
												Interaction.MsgBox("Errore di sistema - " + ex2.Message, MsgBoxStyle.Critical, "ERRORE [" + Conversions.ToString(ex2.HResult) + "]");
											}

											sw.Close();
											ProjectData.ClearProjectError();
											return;
										}

										// Rtmp holds the smaller of the two radii, boxed as an
										// object, so the comparisons below go through the
										// Operators helpers. If neither side had a curve, it stays
										// at positive infinity.
										object Rtmp;
										if (Rprec2 > Rsucc2)
											Rtmp = Rsucc2;
										else
										{
											Rtmp = Rprec2;
										}

										// The 1000000 threshold excludes the infinity case, which
										// is reported as impossible to verify. A straight shorter
										// than 300 m needs the smaller radius to exceed its
										// length: L=250, R1=300, R2=180 gives 180 <= 250 and
										// fails. A straight of 300 m or more needs the smaller
										// radius to be at least 400 m: L=500 with R=450 passes.
										if (Operators.ConditionalCompareObjectLess(Rtmp, 1000000, false))
											if (l < 300.0d)
												if (Operators.ConditionalCompareObjectGreater(Rtmp, l, false))
												{
													sw.WriteLine("       > " + "Raggio minore delle due curve collegate maggiore della lunghezza del rettifilo" + " (R=" + Math.Round(Conversions.ToDouble(Rtmp), 3) + " " + "> L=" + Math.Round(l, 3) + ")");
												}
												else
												{
													sw.WriteLine("**NO** > " + "MIN(R1,R2) delle due curve collegate *NON* è maggiore della lunghezza del rettifilo" + " (R=" + Math.Round(Conversions.ToDouble(Rtmp), 3) + " " + "<= L=" + Math.Round(l, 3) + ")");
													IconaNodo(nodo, "WARNING");
													TreeNode mysubNodo = nodo.Nodes.Add("MIN(R1,R2) delle due curve collegate *NON* è maggiore della lunghezza del rettifilo" + " (R=" + Math.Round(Conversions.ToDouble(Rtmp), 3) + " " + "<= L=" + Math.Round(l, 3) + ")");
													IconaNodo(mysubNodo, "STOP");
													IconaNodo(nodo.Parent, "WARNING");
													IconaNodo(nodo.Parent.Parent, "WARNING");
												}
											else if (Operators.ConditionalCompareObjectGreaterEqual(Rtmp, 400, false))
											{
												sw.WriteLine("       > " + "MIN(R1,R2) delle due curve collegate maggiore di 400m per rettilineo di lunghezza maggiore di 300m" + " (R=" + Math.Round(Conversions.ToDouble(Rtmp), 3) + ", " + "L=" + Math.Round(l, 3) + ")");
											}
											else
											{
												sw.WriteLine("**NO** > " + "MIN(R1,R2) delle due curve collegate minore di 400m per rettilineo di lunghezza maggiore di 300m " + " (R=" + Math.Round(Conversions.ToDouble(Rtmp), 3) + ", " + "L=" + Math.Round(l, 3) + ")");
												IconaNodo(nodo, "WARNING");
												TreeNode mysubNodo = nodo.Nodes.Add("MIN(R1,R2) delle due curve collegate minore di 400m per rettilineo di lunghezza maggiore di 300m " + " (R=" + Math.Round(Conversions.ToDouble(Rtmp), 3) + ", " + "L=" + Math.Round(l, 3) + ")");
												IconaNodo(mysubNodo, "STOP");
												IconaNodo(nodo.Parent, "WARNING");
												IconaNodo(nodo.Parent.Parent, "WARNING");
											}
										else
										{
											sw.WriteLine("**NO** > " + "Impossibile verificare la relazione tra rettilineo e raggi curve collegate");
											IconaNodo(nodo, "WARNING");
											TreeNode mysubNodo = nodo.Nodes.Add("Impossibile verificare la relazione tra rettilineo e raggi curve collegate");
											IconaNodo(mysubNodo, "STOP");
											IconaNodo(nodo.Parent, "WARNING");
											IconaNodo(nodo.Parent.Parent, "WARNING");
										}

										// Moves back to the entity's root node before leaving the
										// case, in line with the other groups.
										nodo = nodo.Parent;
										break;
									}

								}

							case AlignmentEntityType.Arc:
								{
									{
										// A simple circular curve gets the widening check, the
										// adjacent-entity check, the minimum development and the
										// minimum radius. Its speed is calcolaVelMax over the arc
										// when that succeeds, otherwise the running value.
										AlignmentArc alsegTemp = (AlignmentArc)tmpSeg;
										var l = alsegTemp.EndStation - alsegTemp.StartStation;

										var R = alsegTemp.Radius;

										try
										{
											var loopVar_incrementForLoopType = calcolaVelMax(alsegTemp.StartStation, alsegTemp.EndStation);
											Biasuccavelocita = loopVar_incrementForLoopType;
										}
										catch (Exception ex)
										{
											ProjectData.SetProjectError(ex);

											ProjectData.ClearProjectError();
										}

										double tIndex;
										tIndex = Biasuccavelocita;

										// The minimum radius depends only on the road type the
										// user chose in the dialog, not on this curve's speed.
										var RRaggioMinimo = RaggioMinimo(Input_tipo_strada);
										sw.WriteLine();
										sw.WriteLine("ID=" + (i + 1).ToString() + " Curva circolare, da progressiva " + ScriviProgressiva(alsegTemp.StartStation) + " a " + ScriviProgressiva(alsegTemp.EndStation) + " [Lunghezza=" + Math.Round(l, 3).ToString() + "m, Raggio=" + Math.Round(R, 3).ToString() + "]");
										sw.WriteLine("       > " + "Velocità" + " = " + Conversions.ToString(Math.Round(tIndex, 2)) + ", " + "Velocità massima" + " = " + Conversions.ToString(alsegTemp.HighestDesignSpeed) + "Km/h)");
										TreeNode nodo = myPalette.TreeView1.Nodes.Add(Convert.ToString(i + 1), Convert.ToString(i + 1) + " - " + "Curva circolare");
										nodo = nodo.Nodes.Add("Progressive");
										nodo.Nodes.Add("Iniziale" + " = " + ScriviProgressiva(alsegTemp.StartStation));
										nodo.Nodes.Add("Finale" + " = " + ScriviProgressiva(alsegTemp.EndStation));
										nodo.Nodes.Add("Velocità" + " = " + Conversions.ToString(Math.Round(tIndex, 2)) + "Km/h");
										nodo = nodo.Parent;
										nodo = nodo.Nodes.Add("Parametri Geometrici");
										nodo.Nodes.Add("Lunghezza" + " = " + Conversions.ToString(Math.Round(l, 3)) + "m");
										nodo.Nodes.Add("Raggio" + " = " + Conversions.ToString(Math.Round(alsegTemp.Radius, 3)) + "m");
										ScriviPuntoInizialeFinale(alsegTemp.StartPoint, alsegTemp.EndPoint, nodo, sw);
										nodo = nodo.Parent;
										nodo = nodo.Nodes.Add("Verifica Normativa");
										IconaNodo(nodo, "OK");

										Verifica_Allargamento(i, "", alsegTemp.Radius, nodo, sw);

										Check_Adjacent_Entity(Conversions.ToInteger(i), m_Alignment.Entities, Entita_Succ, nodo, sw);
										nodo = nodo.Nodes.Add("Sviluppo minimo curva");
										// The curve must be at least as long as the distance
										// covered in 2.5 s. Dividing km/h by 3.6 gives m/s, so at
										// 90 km/h the minimum is 90 * 2.5 / 3.6 = 62.5 m.
										if (l >= tIndex * 2.5d / 3.6d)
										{
											sw.WriteLine("       > " + "Sviluppo della curva OK (maggiore di" + " " + Conversions.ToString(Math.Round(tIndex * 2.5d / 3.6d, 3)) + "m " + "- spazio percorso in 2.5s a" + " " + Conversions.ToString(tIndex) + "Km/h)");
											nodo.ImageKey = "OK";
											nodo.SelectedImageKey = "OK";
										}
										else
										{
											sw.WriteLine("**NO** > " + "Sviluppo della curva minore di" + " " + Conversions.ToString(Math.Round(tIndex * 2.5d / 3.6d, 3)) + "m" + " - spazio percorso in 2.5s a" + " " + Conversions.ToString(tIndex) + "Km/h");
											nodo.ImageKey = "WARNING";
											nodo.SelectedImageKey = "WARNING";
											TreeNode mysubNodo = nodo.Nodes.Add("Sviluppo della curva minore di" + " " + Conversions.ToString(Math.Round(tIndex * 2.5d / 3.6d, 3)) + "m" + " " + "- spazio percorso in 2.5s a" + " " + Conversions.ToString(tIndex) + "Km/h");
											IconaNodo(mysubNodo, "STOP");
											IconaNodo(nodo.Parent, "WARNING");
											IconaNodo(nodo.Parent.Parent, "WARNING");
										}

										nodo = nodo.Parent;
										nodo = nodo.Nodes.Add("Raggio minimo curva");
										if (Operators.ConditionalCompareObjectGreaterEqual(R, RRaggioMinimo, false))
										{
											sw.WriteLine("       > " + "Raggio MIN della curva OK" + " (R=" + Conversions.ToString(Math.Round(R, 3)) + "m " + "maggiore di" + " R_min=" + Conversions.ToString(Math.Round(Conversions.ToDouble(RRaggioMinimo), 3)) + "m " + "per tipo strada='" + Input_tipo_strada + "')");

											nodo.ImageKey = "OK";
											nodo.SelectedImageKey = "OK";
										}
										else
										{
											sw.WriteLine("**NO** > " + "Raggio della curva inferiore al minimo" + " (" + "R=" + Conversions.ToString(Math.Round(R, 3)) + "m " + "minore di" + " R_min=" + Conversions.ToString(Math.Round(Conversions.ToDouble(RRaggioMinimo), 3)) + "m " + "per tipo strada='" + Input_tipo_strada + "')");
											nodo.ImageKey = "WARNING";
											nodo.SelectedImageKey = "WARNING";
											TreeNode mysubNodo = nodo.Nodes.Add("Raggio della curva inferiore al minimo" + " (" + "R=" + Conversions.ToString(Math.Round(R, 3)) + "m " + "minore di" + " R_min=" + Conversions.ToString(Math.Round(Conversions.ToDouble(RRaggioMinimo), 3)) + "m " + "per tipo strada='" + Input_tipo_strada + "')");
											IconaNodo(mysubNodo, "STOP");
											IconaNodo(nodo.Parent, "WARNING");
											IconaNodo(nodo.Parent.Parent, "WARNING");
										}

										nodo = nodo.Parent;

										break;
									}
								}

							case AlignmentEntityType.Spiral:
								{
									// Here tIndex holds the spiral parameter A, not a speed, so it
									// can be compared with the next spiral's A below. Velprec
									// starts from the running speed set by the design-speed lookup
									// above.
									var tIndex = -1.0d;



									double Velprec = Biasuccavelocita;
									{
										try
										{
											// A standalone spiral is checked directly when the
											// cast to AlignmentSpiral succeeds. Only clothoids get
											// the full check; other spiral definitions go to
											// Not_A_Clothoid.
											AlignmentSpiral Clothoid = (AlignmentSpiral)tmpSeg;
											tIndex = Clothoid.A;
											if (Clothoid.SpiralDefinition == SpiralType.Clothoid)
												Verifica_Clotoide(i, "", Clothoid, myPalette.TreeView1.Nodes, sw, Velprec);
											else
											{
												Not_A_Clothoid(i, "", Clothoid, myPalette.TreeView1.Nodes, sw);
											}
										}
										catch (Exception ex)
										{
											ProjectData.SetProjectError(ex);

											// If the first cast or check throws, the entity is
											// treated as a spiral-curve-spiral and only its
											// incoming spiral is checked, with suffix ".1". The
											// speed is first refreshed over the whole entity's
											// station range. If this cast also fails, the
											// exception reaches the outer catch and ends the run.
											AlignmentSCS Clothoid = (AlignmentSCS)tmpSeg;
											AlignmentSubEntitySpiral subClothoid = Clothoid.SpiralIn;
											tIndex = subClothoid.A;

											try
											{
												var loopVar_incrementForLoopType1 = calcolaVelMax(Clothoid.StartStation, Clothoid.EndStation);
												Biasuccavelocita = loopVar_incrementForLoopType1;
											}
											catch (Exception ex1)
											{
												ProjectData.SetProjectError(ex1);

												ProjectData.ClearProjectError();
											}

											Velprec = Biasuccavelocita;

											if (Clothoid.SpiralIn.SpiralDefinition == SpiralType.Clothoid)
												Verifica_Clotoide(i, ".1", Clothoid.SpiralIn, Velprec, myPalette.TreeView1.Nodes, sw);
											else
											{
												Not_A_Clothoid(i, ".1", Clothoid.SpiralIn, myPalette.TreeView1.Nodes, sw);
											}

											ProjectData.ClearProjectError();
										}


										AlignmentEntity nextSeg = null;

										// Looks for two spirals in a row. The next entity must
										// exist, be one of the four spiral-bearing types and have
										// at least one sub-entity.
										if (Conversions.ToBoolean(Operators.ConditionalCompareObjectLess(Operators.AddObject(i, 1), m_Alignment.Entities.Count, false)))
										{
											nextSeg = m_Alignment.Entities.GetEntityByOrder((int)Conversions.ToLong(Operators.AddObject(i, 1)));
											if ((nextSeg.EntityType == AlignmentEntityType.Spiral | nextSeg.EntityType == AlignmentEntityType.SpiralCurveSpiral | nextSeg.EntityType == AlignmentEntityType.SpiralLineSpiral | nextSeg.EntityType == AlignmentEntityType.SpiralCurve) & nextSeg.SubEntityCount > 0)
											{
												// The search uses key i+1, the same 1-based ID that
												// other cases give to entity i, and covers only
												// top-level nodes. If no node has that key, nothing
												// more is added.
												if (myPalette.TreeView1.Nodes.Find(Conversions.ToString(Operators.AddObject(i, 1)), false).Length < 1)
												{
													// la ricerca non ha trovato i nodi quindi non verifico oltre
												}
												else
												{
													var nodo = myPalette.TreeView1.Nodes.Find(Conversions.ToString(Operators.AddObject(i, 1)), false)[0];
													// A node with fewer than three children gets a new
													// Verifica Normativa group. Otherwise its third
													// child, index 2, is used, matching the Progressive,
													// Parametri Geometrici, Verifica Normativa order
													// used elsewhere.
													if (nodo.Nodes.Count < 3)
														nodo = nodo.Nodes.Add("Verifica Normativa");
													else
													{
														nodo = nodo.Nodes[2];
													}

													nodo.Nodes.Add("Rilevate 2 clotoidi consecutive"); // add di un nodo al nodo per segnalare il problema
													nodo = nodo.Nodes.Add("Campo di utilizzazione clotoidi");
													// Only a following standalone spiral or
													// spiral-curve-spiral has its first spiral's A
													// compared with this one's. Spiral-line-spiral and
													// spiral-curve add the note and node but no
													// comparison.
													switch (nextSeg.EntityType)
													{
														case AlignmentEntityType.Spiral:
															{
																{
																	AlignmentSubEntitySpiral nextClothoid = (AlignmentSubEntitySpiral)nextSeg[0];
																	Check_Uso_Clotoidi(Operators.AddObject(i, 1), nodo, tIndex, nextClothoid.A, sw);
																	break;
																}
															}

														case AlignmentEntityType.SpiralCurveSpiral:
															{
																AlignmentSubEntitySpiral nextClothoid = (AlignmentSubEntitySpiral)nextSeg[0];
																Check_Uso_Clotoidi(Operators.AddObject(i, 1), nodo, tIndex, nextClothoid.A, sw);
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

										break;
									}

								}

							case AlignmentEntityType.SpiralCurveSpiral:
							case AlignmentEntityType.SpiralCurve:
							case AlignmentEntityType.CurveSpiral:
								{
									{
										AlignmentSCS compSpiral = (AlignmentSCS)tmpSeg;

										// num numbers the sub-parts. The incoming spiral exists
										// only for spiral-curve-spiral and spiral-curve and takes
										// ".1", and then num moves on. So spiral-curve-spiral
										// gives .1 spiral, .2 arc, .3 spiral; curve-spiral gives
										// .1 arc, .2 spiral; spiral-curve gives .1 spiral, .2 arc.
										var num = 1;

										// calcolo velocità massima
										try
										{
											var loopVar_incrementForLoopType1 = calcolaVelMax(compSpiral.SpiralIn.StartStation, compSpiral.SpiralIn.EndStation);
											Biasuccavelocita = loopVar_incrementForLoopType1;
										}
										catch (Exception ex)
										{
											ProjectData.SetProjectError(ex);

											ProjectData.ClearProjectError();
										}

										double Velprec = Biasuccavelocita;

										if (tmpSeg.EntityType == AlignmentEntityType.SpiralCurveSpiral | tmpSeg.EntityType == AlignmentEntityType.SpiralCurve)
										{


											if (compSpiral.SpiralIn.SpiralDefinition == SpiralType.Clothoid)
											{
												Verifica_Clotoide(i, "." + Conversions.ToString(num), compSpiral.SpiralIn, Velprec, myPalette.TreeView1.Nodes, sw);
											}
											else
											{
												Not_A_Clothoid(i, "." + Conversions.ToString(num), compSpiral.SpiralIn, myPalette.TreeView1.Nodes, sw);
											}

											num += 1;
										}


										// The central arc gets the same development and
										// minimum-radius checks as a simple curve, using the speed
										// computed over the arc itself. No adjacent-entity check
										// is made for it.
										AlignmentSubEntityArc subArc = compSpiral.Arc;
										var l = subArc.EndStation - subArc.StartStation;
										var R = subArc.Radius;
										try
										{
											var loopVar_incrementForLoopType1 = calcolaVelMax(subArc.StartStation, subArc.EndStation);
											Biasuccavelocita = loopVar_incrementForLoopType1;
										}
										catch (Exception ex)
										{
											ProjectData.SetProjectError(ex);

											ProjectData.ClearProjectError();
										}

										Velprec = Biasuccavelocita;
										sw.WriteLine();
										sw.WriteLine("ID=" + Conversions.ToString(Operators.AddObject(i, 1)) + "." + Conversions.ToString(num) + " Curva circolare, da progressiva " + ScriviProgressiva(subArc.StartStation) + " a " + ScriviProgressiva(subArc.EndStation) + " [Lunghezza=" + Math.Round(l, 3).ToString() + "m, Raggio=" + Math.Round(R, 3).ToString() + "]");
										TreeNode nodo = myPalette.TreeView1.Nodes.Add(Convert.ToString(i + 1) + "." + Conversions.ToString(num), Convert.ToString(i + 1) + "." + Conversions.ToString(num) + " - " + "Curva circolare");
										nodo = nodo.Nodes.Add("Progressive");
										nodo.Nodes.Add("Iniziale" + " = " + ScriviProgressiva(subArc.StartStation));
										nodo.Nodes.Add("Finale" + " = " + ScriviProgressiva(subArc.EndStation));
										nodo.Nodes.Add("Velocità" + " = " + Conversions.ToString(Math.Round(Velprec, 2)) + "Km/h");
										nodo = nodo.Parent;
										nodo = nodo.Nodes.Add("Parametri Geometrici");
										nodo.Nodes.Add("Lunghezza" + " = " + Conversions.ToString(Math.Round(l, 3)) + "m");
										nodo.Nodes.Add("Raggio" + " = " + Conversions.ToString(Math.Round(subArc.Radius, 3)) + "m");
										ScriviPuntoInizialeFinale(subArc.StartPoint, subArc.EndPoint, nodo, sw);
										nodo = nodo.Parent;
										nodo = nodo.Nodes.Add("Verifica Normativa");
										nodo.ImageKey = "OK";
										nodo.SelectedImageKey = "OK";

										Verifica_Allargamento(i, "." + Conversions.ToString(num), subArc.Radius, nodo, sw);

										nodo = nodo.Nodes.Add("Sviluppo minimo curva");
										if (l >= Velprec * 2.5d / 3.6d)
										{
											sw.WriteLine("       > " + "Sviluppo della curva OK (maggiore di" + " " + Conversions.ToString(Math.Round(Velprec * 2.5d / 3.6d, 3)) + "m " + "- spazio percorso in 2.5s a" + " " + Conversions.ToString(Velprec) + "Km/h)");
											nodo.ImageKey = "OK";
											nodo.SelectedImageKey = "OK";
										}
										else
										{
											sw.WriteLine("**NO** > " + "Sviluppo della curva minore di" + " " + Conversions.ToString(Math.Round(Velprec * 2.5d / 3.6d, 3)) + "m" + " - spazio percorso in 2.5s a" + " " + Conversions.ToString(Velprec) + "Km/h");
											nodo.ImageKey = "WARNING";
											TreeNode mysubNodo = nodo.Nodes.Add("Sviluppo della curva minore di" + " " + Conversions.ToString(Math.Round(Velprec * 2.5d / 3.6d, 3)) + "m" + " " + "- spazio percorso in 2.5s a" + " " + Conversions.ToString(Velprec) + "Km/h");
											IconaNodo(mysubNodo, "STOP");
											nodo.Parent.SelectedImageKey = "WARNING";
											nodo.Parent.ImageKey = "WARNING";
											nodo.Parent.Parent.SelectedImageKey = "WARNING";
											nodo.Parent.Parent.ImageKey = "WARNING";
										}

										nodo = nodo.Parent;
										nodo = nodo.Nodes.Add("Raggio minimo curva");
										R = subArc.Radius;
										var Rmin = RaggioMinimo(Input_tipo_strada);
										if (Operators.ConditionalCompareObjectGreaterEqual(R, Rmin, false))
										{
											sw.WriteLine("       > " + "Raggio MIN della curva OK" + " (R=" + Conversions.ToString(Math.Round(R, 3)) + "m " + "maggiore di" + " R_min=" + Conversions.ToString(Rmin) + "m " + "per tipo strada='" + Input_tipo_strada + "')");
											nodo.ImageKey = "OK";
											nodo.SelectedImageKey = "OK";
										}
										else
										{
											sw.WriteLine("**NO** > " + "Raggio della curva inferiore al minimo" + " " + "(R=" + Conversions.ToString(Math.Round(R, 3)) + "m" + " " + "minore di" + " R_min=" + Conversions.ToString(Rmin) + "m" + " " + "per tipo strada='" + Input_tipo_strada + "')");
											nodo.ImageKey = "WARNING";
											nodo.SelectedImageKey = "WARNING";
											TreeNode mysubNodo = nodo.Nodes.Add("Raggio della curva inferiore al minimo" + " " + "(" + "R=" + Conversions.ToString(Math.Round(R, 3)) + "m" + " " + "minore di" + " R_min=" + Conversions.ToString(Rmin) + "m" + " " + "per tipo strada='" + Input_tipo_strada + "')");
											IconaNodo(mysubNodo, "STOP");
											nodo.Parent.SelectedImageKey = "WARNING";
											nodo.Parent.ImageKey = "WARNING";
											nodo.Parent.Parent.SelectedImageKey = "WARNING";
											nodo.Parent.Parent.ImageKey = "WARNING";
										}

										nodo = nodo.Parent;
										// Only a spiral-curve-spiral has both spirals, so only
										// then are the incoming and outgoing A values compared in
										// the usage-range check.
										if (tmpSeg.EntityType == AlignmentEntityType.SpiralCurveSpiral)
										{
											nodo = nodo.Nodes.Add("Campo di utilizzazione clotoidi");
											Check_Uso_Clotoidi(Operators.AddObject(i, 1), nodo, compSpiral.SpiralIn.A, compSpiral.SpiralOut.A, sw);
											nodo = nodo.Parent;
										}

										num += 1;

										// The outgoing spiral exists for spiral-curve-spiral and
										// curve-spiral. Its speed is recomputed over its own
										// stations only when it is a clothoid.
										if (tmpSeg.EntityType == AlignmentEntityType.SpiralCurveSpiral | tmpSeg.EntityType == AlignmentEntityType.CurveSpiral)
											if (compSpiral.SpiralOut.SpiralDefinition == SpiralType.Clothoid)
											{
												try
												{
													var loopVar_incrementForLoopType2 = calcolaVelMax(compSpiral.SpiralOut.StartStation, compSpiral.SpiralOut.EndStation);
													Biasuccavelocita = loopVar_incrementForLoopType2;
												}
												catch (Exception ex)
												{
													ProjectData.SetProjectError(ex);

													ProjectData.ClearProjectError();
												}

												Velprec = Biasuccavelocita;

												Verifica_Clotoide(i, "." + Conversions.ToString(num), compSpiral.SpiralOut, Velprec, myPalette.TreeView1.Nodes, sw);
											}
											else
											{
												Not_A_Clothoid(i, "." + Conversions.ToString(num), compSpiral.SpiralOut, myPalette.TreeView1.Nodes, sw);
											}

										break;
									}
								}

							case AlignmentEntityType.SpiralLineSpiral:
							case AlignmentEntityType.SpiralSpiral:
								{
									// The entity is first cast to AlignmentSTS. If that cast or a
									// read throws, it is treated as AlignmentSCS instead, and
									// useSTS records which view succeeded, so the middle part is
									// checked with the matching routine.
									AlignmentSTS revSpiral = null;
									AlignmentSCS revSpiral2 = null;
									AlignmentSubEntitySpiral subClothoidIn;
									AlignmentSubEntitySpiral subClothoidOut;
									int subCount;
									bool useSTS = true;

									try
									{
										revSpiral = (AlignmentSTS)tmpSeg;
										subClothoidIn = revSpiral.SpiralIn;
										subClothoidOut = revSpiral.SpiralOut;
										subCount = revSpiral.SubEntityCount;

										try
										{
											var loopVar_incrementForLoopType1 = DesignSpeedVar.GetDesignSpeed(startStation).Value;
											Biasuccavelocita = loopVar_incrementForLoopType1;
										}
										catch (Exception ex1)
										{
											ProjectData.SetProjectError(ex1);

											ProjectData.ClearProjectError();
										}

										useSTS = true;
									}
									catch (Exception ex)
									{
										ProjectData.SetProjectError(ex);
										revSpiral2 = (AlignmentSCS)tmpSeg;
										subClothoidIn = revSpiral2.SpiralIn;
										subClothoidOut = revSpiral2.SpiralOut;
										// The sub-entity count becomes the suffix of the outgoing
										// spiral. With three sub-entities it is ".3", after ".1"
										// for the incoming spiral and ".2" for the middle part.
										subCount = revSpiral2.SubEntityCount;

										try
										{
											var loopVar_incrementForLoopType2 = DesignSpeedVar.GetDesignSpeed(startStation).Value;
											Biasuccavelocita = loopVar_incrementForLoopType2;
										}
										catch (Exception ex1)
										{
											ProjectData.SetProjectError(ex1);

											ProjectData.ClearProjectError();
										}

										useSTS = false;
										ProjectData.ClearProjectError();
									}


									// The incoming and outgoing spirals each refresh the speed
									// over their own station range, but only when they are
									// clothoids. Non-clothoids are passed on with the running
									// speed left unchanged.
									double Velprec = Biasuccavelocita;

									if (subClothoidIn.SpiralDefinition == SpiralType.Clothoid)
									{
										try
										{
											var loopVar_incrementForLoopType2 = calcolaVelMax(subClothoidIn.StartStation, subClothoidIn.EndStation);
											Biasuccavelocita = loopVar_incrementForLoopType2;
										}
										catch (Exception ex)
										{
											ProjectData.SetProjectError(ex);

											ProjectData.ClearProjectError();
										}

										Velprec = Biasuccavelocita;
										Verifica_Clotoide(i, ".1", subClothoidIn, Velprec, myPalette.TreeView1.Nodes, sw);
									}
									else
									{
										Not_A_Clothoid(i, ".1", subClothoidIn, myPalette.TreeView1.Nodes, sw);
									}

									if (useSTS)
										Verifica_sTs2(i, ".2", revSpiral, myPalette.TreeView1.Nodes, sw);
									else
									{
										Verifica_sCs(i, ".2", revSpiral2, myPalette.TreeView1.Nodes, sw);
									}


									if (subClothoidOut.SpiralDefinition == SpiralType.Clothoid)
									{
										try
										{
											var loopVar_incrementForLoopType2 = calcolaVelMax(subClothoidOut.StartStation, subClothoidOut.EndStation);
											Biasuccavelocita = loopVar_incrementForLoopType2;
										}
										catch (Exception ex)
										{
											ProjectData.SetProjectError(ex);

											ProjectData.ClearProjectError();
										}

										Velprec = Biasuccavelocita;
										Verifica_Clotoide(i, "." + Conversions.ToString(subCount), subClothoidOut, Velprec, myPalette.TreeView1.Nodes, sw);
									}

									else
									{
										Not_A_Clothoid(i, "." + Conversions.ToString(subCount), subClothoidOut, myPalette.TreeView1.Nodes, sw);
									}

									break;
								}

							case AlignmentEntityType.SpiralLine:
								{
									// A spiral-line uses the same fallback cast as above. Only the
									// incoming spiral is checked as a spiral, with suffix ".1".
									AlignmentSTS revSpiral = null;
									AlignmentSCS revSpiral2 = null;
									AlignmentSubEntitySpiral subClothoidIn;
									bool useSTS = true;

									try
									{
										revSpiral = (AlignmentSTS)tmpSeg;
										subClothoidIn = revSpiral.SpiralIn;

										try
										{
											var loopVar_incrementForLoopType1 = DesignSpeedVar.GetDesignSpeed(startStation).Value;
											Biasuccavelocita = loopVar_incrementForLoopType1;
										}
										catch (Exception ex1)
										{
											ProjectData.SetProjectError(ex1);

											ProjectData.ClearProjectError();
										}

										useSTS = true;
									}
									catch (Exception ex)
									{
										ProjectData.SetProjectError(ex);
										revSpiral2 = (AlignmentSCS)tmpSeg;
										subClothoidIn = revSpiral2.SpiralIn;

										try
										{
											var loopVar_incrementForLoopType2 = DesignSpeedVar.GetDesignSpeed(startStation).Value;
											Biasuccavelocita = loopVar_incrementForLoopType2;
										}
										catch (Exception ex1)
										{
											ProjectData.SetProjectError(ex1);

											ProjectData.ClearProjectError();
										}

										useSTS = false;
										ProjectData.ClearProjectError();
									}


									double Velprec = Biasuccavelocita;

									if (subClothoidIn.SpiralDefinition == SpiralType.Clothoid)
									{
										try
										{
											var loopVar_incrementForLoopType2 = calcolaVelMax(subClothoidIn.StartStation, subClothoidIn.EndStation);
											Biasuccavelocita = loopVar_incrementForLoopType2;
										}
										catch (Exception ex)
										{
											ProjectData.SetProjectError(ex);

											ProjectData.ClearProjectError();
										}

										Velprec = Biasuccavelocita;
										Verifica_Clotoide(i, ".1", subClothoidIn, Velprec, myPalette.TreeView1.Nodes, sw);
									}
									else
									{
										Not_A_Clothoid(i, ".1", subClothoidIn, myPalette.TreeView1.Nodes, sw);
									}

									// With the STS view, the tangent part is checked exactly like
									// a simple straight, with speed Velprec computed over the
									// tangent. Its node takes the entity's own ID i+1 with no
									// suffix. With the SCS view, the middle part goes to
									// Verifica_sCs as ".2" instead.
									if (useSTS)
									{
										AlignmentSTS elem = (AlignmentSTS)tmpSeg;
										AlignmentSubEntity subElem = elem.Tangent;
										var l = subElem.EndStation - subElem.StartStation;

										// calcolo velocità massima rettifilo - inizio
										try
										{
											var loopVar_incrementForLoopType1 = calcolaVelMax(subElem.StartStation, subElem.EndStation);
											Biasuccavelocita = loopVar_incrementForLoopType1;
										}
										catch (Exception ex)
										{
											ProjectData.SetProjectError(ex);

											ProjectData.ClearProjectError();
										}

										Velprec = Biasuccavelocita;
										// calcolo velocità massima rettifilo - fine
										sw.WriteLine();
										sw.WriteLine("ID=" + Conversions.ToString(Operators.AddObject(i, 1)) + " Rettifilo, da progressiva " + ScriviProgressiva(subElem.StartStation) + " a " + ScriviProgressiva(subElem.EndStation) + " [Lunghezza=" + Math.Round(l, 3).ToString() + "m]");
										sw.WriteLine("       > " + "Velocità" + " = " + Conversions.ToString(Math.Round(Velprec, 2)) + ", " + "Velocità massima" + " = " + Conversions.ToString(elem.HighestDesignSpeed) + "Km/h");
										TreeNode nodo = myPalette.TreeView1.Nodes.Add(Convert.ToString(i + 1), Convert.ToString(i + 1) + " - " + "Rettifilo");
										nodo = nodo.Nodes.Add("Progressive");
										nodo.Nodes.Add("Iniziale" + " = " + ScriviProgressiva(subElem.StartStation));
										nodo.Nodes.Add("Finale" + " = " + ScriviProgressiva(subElem.EndStation));
										nodo.Nodes.Add("Velocità" + " = " + Conversions.ToString(Math.Round(Velprec, 2)) + "Km/h");
										nodo = nodo.Parent;
										nodo = nodo.Nodes.Add("Parametri Geometrici");
										nodo.Nodes.Add("Lunghezza" + " = " + Conversions.ToString(Math.Round(l, 3)) + "m");
										ScriviPuntoInizialeFinale(subElem.StartPoint, subElem.EndPoint, nodo, sw);
										nodo = nodo.Parent;
										nodo = nodo.Nodes.Add("Verifica Normativa");
										IconaNodo(nodo, "OK");
										var prevArc = Check_Adjacent_Entity(Conversions.ToInteger(i), m_Alignment.Entities, Entita_Succ, nodo, sw);
										nodo = nodo.Nodes.Add("Lunghezza minima rettifilo");
										if (Velprec >= 40.0d & Velprec <= 140.0d)
										{
											var Lmin = calcolaLunMin(Velprec);
											if (l >= Lmin)
											{
												sw.WriteLine("       > Lunghezza MIN del rettifilo OK (maggiore di " + Conversions.ToString(Lmin) + "m a " + Conversions.ToString(Velprec) + "Km/h)");
												IconaNodo(nodo, "OK");
											}
											else
											{
												Verifica_Rettifilo_Output(Conversions.ToInteger(i), l, nodo, (int)Math.Round(Lmin), Velprec, sw);
											}
										}
										else
										{
											sw.WriteLine("**NO** > " + "La velocità di progetto è" + " " + Conversions.ToString(Velprec) + "Km/h" + " " + "e non compresa tra 40 e 140 Km/h");
											nodo.ImageKey = "WARNING";
											nodo.SelectedImageKey = "WARNING";
											TreeNode mysubNodo = nodo.Nodes.Add("La velocità di progetto è" + " " + Conversions.ToString(Velprec) + "Km/h" + " " + "e non compresa tra 40 e 140 Km/h");
											IconaNodo(mysubNodo, "STOP");
											IconaNodo(nodo.Parent, "WARNING");
											IconaNodo(nodo.Parent.Parent, "WARNING");
										}

										nodo = nodo.Parent;
										nodo = nodo.Nodes.Add("Lunghezza massima rettifilo");
										var Lmax = 22.0d * Velprec;
										if (l <= Lmax)
										{
											sw.WriteLine("       > Lunghezza MAX del rettifilo OK (minore di 22*V=" + Conversions.ToString(Lmax) + "m con V=" + Conversions.ToString(Velprec) + "Km/h)");
											nodo.SelectedImageKey = "OK";
											nodo.ImageKey = "OK";
										}
										else
										{
											sw.WriteLine("**NO** > Lunghezza MAX del rettifilo superata (" + Conversions.ToString(Lmax) + "m MAX a " + Conversions.ToString(Velprec) + "Km/h)");
											nodo.ImageKey = "WARNING";
											nodo.SelectedImageKey = "WARNING";
											TreeNode mysubNodo = nodo.Nodes.Add("Lunghezza MAX del rettifilo superata (" + Conversions.ToString(Lmax) + "m MAX a " + Conversions.ToString(Velprec) + "Km/h)");
											IconaNodo(mysubNodo, "STOP");
											IconaNodo(nodo.Parent, "WARNING");
											IconaNodo(nodo.Parent.Parent, "WARNING");
										}

										nodo = nodo.Parent;
										double Rprec2;
										double Rsucc2;
										try
										{
											nodo = nodo.Nodes.Add("Relazione rettifilo <-> curve");
											IconaNodo(nodo, "OK");
											Rprec2 = double.PositiveInfinity;
											Rsucc2 = double.PositiveInfinity;
											AlignmentEntity obPrec;
											AlignmentEntity obSucc;
											// As i is the index of the whole spiral-line entity,
											// the neighbouring curves are looked up among the
											// entities before and after it, with the same rules as
											// for a simple straight.
											if (Conversions.ToBoolean(Operators.ConditionalCompareObjectGreater(i, 0, false)))
											{
												obPrec = m_Alignment.Entities.GetEntityByOrder((int)Conversions.ToLong(Operators.SubtractObject(i, 1)));
												if (obPrec.EntityType == AlignmentEntityType.Arc)
												{
													AlignmentArc Prec = (AlignmentArc)obPrec;
													Rprec2 = Prec.Radius;
												}
												else if (obPrec.EntityType == AlignmentEntityType.SpiralCurveSpiral | obPrec.EntityType == AlignmentEntityType.SpiralCurve)
												{
													AlignmentSCS obPrecSCS = (AlignmentSCS)obPrec;
													Rprec2 = obPrecSCS.Arc.Radius;
												}
												else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectGreater(Operators.SubtractObject(i, 1), 0, false)))
												{
													obPrec = m_Alignment.Entities.GetEntityByOrder((int)Conversions.ToLong(Operators.SubtractObject(i, 2)));
													if (obPrec.EntityType == AlignmentEntityType.Arc)
													{
														AlignmentArc Prec = (AlignmentArc)obPrec;
														Rprec2 = Prec.Radius;
													}
													else
													{
														sw.WriteLine("**NO** > " + "Non riesco a ricavare il raggio della curva precedente" + " (Codice 001)");
														AggiungiNodoErrore(N_Rettilineo_No_Curva_Prec, nodo);
													}
												}
												else
												{
													sw.WriteLine("**NO** > " + "Non riesco a ricavare il raggio della curva precedente" + " (Codice 002)");
													AggiungiNodoErrore(N_Rettilineo_No_Curva_Prec, nodo);
												}
											}
											else
											{
												Rprec2 = double.PositiveInfinity;
											}

											if (Conversions.ToBoolean(Operators.ConditionalCompareObjectLess(i, lastIndex, false)))
											{
												obSucc = m_Alignment.Entities.GetEntityByOrder((int)Conversions.ToLong(Operators.AddObject(i, 1)));
												if (obSucc.EntityType == AlignmentEntityType.Arc)
												{
													AlignmentArc Succ = (AlignmentArc)obSucc;
													Rsucc2 = Succ.Radius;
												}
												else if (obSucc.EntityType == AlignmentEntityType.SpiralCurveSpiral | obSucc.EntityType == AlignmentEntityType.SpiralCurve)
												{
													AlignmentSCS obSuccSCS = (AlignmentSCS)obSucc;
													Rsucc2 = obSuccSCS.Arc.Radius;
												}
												else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectLess(Operators.AddObject(i, 1), lastIndex, false)))
												{
													obSucc = m_Alignment.Entities.GetEntityByOrder((int)Conversions.ToLong(Operators.AddObject(i, 2)));
													if (obSucc.EntityType == AlignmentEntityType.Arc)
													{
														AlignmentArc Succ = (AlignmentArc)obSucc;
														Rsucc2 = Succ.Radius;
													}
													else
													{
														sw.WriteLine("**NO** > " + "Non riesco a ricavare il raggio della curva successiva" + " (Codice 003)");
														AggiungiNodoErrore(N_Rettilineo_No_Curva_Succ, nodo);
													}
												}
												else
												{
													sw.WriteLine("**NO** > " + "Non riesco a ricavare il raggio della curva successiva" + " (Codice 004)");
													AggiungiNodoErrore(N_Rettilineo_No_Curva_Succ, nodo);
												}
											}
											else
											{
												Rsucc2 = double.PositiveInfinity;
											}
										}
										catch (EntityNotFoundException ex1)
										{
											ProjectData.SetProjectError(ex1);
											Interaction.MsgBox("ERRORE: " + "il tracciato presenta interruzioni / non è continuo", MsgBoxStyle.Critical, "ERRORE [ST009]");
											sw.Close();
											ProjectData.ClearProjectError();
											return;
										}
										catch (Exception ex)
										{
											ProjectData.SetProjectError(ex);
											Exception ex2 = ex;
											if (ex2.HResult == -2147024809)
												Interaction.MsgBox("ERRORE: " + "il tracciato presenta interruzioni / non è continuo", MsgBoxStyle.Critical, "ERRORE [ST009]");
											else
											{
												Interaction.MsgBox("Errore di sistema - " + ex2.Message, MsgBoxStyle.Critical, "ERRORE [" + Conversions.ToString(ex2.HResult) + "]");
											}

											sw.Close();
											ProjectData.ClearProjectError();
											return;
										}

										object Rtmp;
										if (Rprec2 > Rsucc2)
											Rtmp = Rsucc2;
										else
										{
											Rtmp = Rprec2;
										}

										// Same limits as for a simple straight: neither side found
										// means not verifiable, under 300 m the smaller radius
										// must exceed the length, otherwise it must be at least
										// 400 m.
										if (Operators.ConditionalCompareObjectLess(Rtmp, 1000000, false))
											if (l < 300.0d)
												if (Operators.ConditionalCompareObjectGreater(Rtmp, l, false))
												{
													sw.WriteLine("       > " + "Raggio minore delle due curve collegate maggiore della lunghezza del rettifilo" + " (R=" + Math.Round(Conversions.ToDouble(Rtmp), 3) + " " + "> L=" + Math.Round(l, 3) + ")");
												}
												else
												{
													sw.WriteLine("**NO** > " + "MIN(R1,R2) delle due curve collegate *NON* è maggiore della lunghezza del rettifilo" + " (R=" + Math.Round(Conversions.ToDouble(Rtmp), 3) + " " + "<= L=" + Math.Round(l, 3) + ")");
													IconaNodo(nodo, "WARNING");
													TreeNode mysubNodo = nodo.Nodes.Add("MIN(R1,R2) delle due curve collegate *NON* è maggiore della lunghezza del rettifilo" + " (R=" + Math.Round(Conversions.ToDouble(Rtmp), 3) + " " + "<= L=" + Math.Round(l, 3) + ")");
													IconaNodo(mysubNodo, "STOP");
													IconaNodo(nodo.Parent, "WARNING");
													IconaNodo(nodo.Parent.Parent, "WARNING");
												}
											else if (Operators.ConditionalCompareObjectGreaterEqual(Rtmp, 400, false))
											{
												sw.WriteLine("       > " + "MIN(R1,R2) delle due curve collegate maggiore di 400m per rettilineo di lunghezza maggiore di 300m" + " (R=" + Math.Round(Conversions.ToDouble(Rtmp), 3) + ", " + "L=" + Math.Round(l, 3) + ")");
											}
											else
											{
												sw.WriteLine("**NO** > " + "MIN(R1,R2) delle due curve collegate minore di 400m per rettilineo di lunghezza maggiore di 300m " + " (R=" + Math.Round(Conversions.ToDouble(Rtmp), 3) + ", " + "L=" + Math.Round(l, 3) + ")");
												IconaNodo(nodo, "WARNING");
												TreeNode mysubNodo = nodo.Nodes.Add("MIN(R1,R2) delle due curve collegate minore di 400m per rettilineo di lunghezza maggiore di 300m " + " (R=" + Math.Round(Conversions.ToDouble(Rtmp), 3) + ", " + "L=" + Math.Round(l, 3) + ")");
												IconaNodo(mysubNodo, "STOP");
												IconaNodo(nodo.Parent, "WARNING");
												IconaNodo(nodo.Parent.Parent, "WARNING");
											}
										else
										{
											sw.WriteLine("**NO** > " + "Impossibile verificare la relazione tra rettilineo e raggi curve collegate");
											IconaNodo(nodo, "WARNING");
											TreeNode mysubNodo = nodo.Nodes.Add("Impossibile verificare la relazione tra rettilineo e raggi curve collegate");
											IconaNodo(mysubNodo, "STOP");
											IconaNodo(nodo.Parent, "WARNING");
											IconaNodo(nodo.Parent.Parent, "WARNING");
										}

										nodo = nodo.Parent;
									}
									else
									{
										Verifica_sCs(i, ".2", revSpiral2, myPalette.TreeView1.Nodes, sw);
									}

									break;
								}

							default:
								{
									{
										// Any other entity type is listed with its .NET type name
										// and the numeric value of its entity type, and gets only
										// a geometry group with no checks.
										string typeDesc = " Elemento di tipo non supportato: " + "[" + tmpSeg.GetType().ToString() + " (" + Conversions.ToString((int)tmpSeg.EntityType) + ")" + "]";
										sw.WriteLine();
										sw.WriteLine("ID=" + Conversions.ToString(Operators.AddObject(i, 1)) + typeDesc);
										TreeNode nodo = myPalette.TreeView1.Nodes.Add(Convert.ToString(i + 1), Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject(Operators.AddObject(i, 1), " -"), typeDesc)));
										// The length and end points are read through a cast to
										// AlignmentCurve. If the cast fails, the exception reaches
										// the outer catch, which ends the run and names this
										// segment.
										AlignmentCurve alsegTemp = (AlignmentCurve)tmpSeg;
										var l = alsegTemp.EndStation - alsegTemp.StartStation;
										nodo = nodo.Nodes.Add("Parametri Geometrici");
										nodo.Nodes.Add("Lunghezza" + " = " + Conversions.ToString(Math.Round(l, 3)) + "m");
										ScriviPuntoInizialeFinale(alsegTemp.StartPoint, alsegTemp.EndPoint, nodo, sw);
										nodo = nodo.Parent;
										break;
									}
								}
						}
					}

					// The report is complete once the loop ends. The results form is shown only
					// when the earlier preparation returned false.
					sw.Close();
					if (!outputDoc)
						FormRisultatiAnalisi_Mostra();
					tr.Abort();
				}
			}
			catch (Exception ex)
			{
				// Any failure escaping the entity loop ends the run. A failure carrying the exact
				// design-speed message text asks the user to regenerate the speed diagram; any
				// other shows its message. The segment number is the 0-based nSEG, so the entity
				// listed as ID=5 in the report appears as Segmento[4].
				ProjectData.SetProjectError(ex);
				Exception ex2 = ex;
				string Msg;
				if (string.Compare(ex2.Message, "The design speed is not exsit.") != 0)
					Msg = "Errore di sistema - " + ex2.Message;
				else
				{
					Msg = "ATTENZIONE: lanciare di nuovo la generazione del Diagramma delle Velocità";
				}

				Interaction.MsgBox("Segmento[" + Conversions.ToString(nSEG) + "] - " + Msg, MsgBoxStyle.Critical, "ERRORE [999]");
				sw.Close();
				ProjectData.ClearProjectError();
			}
		}
	}
}
