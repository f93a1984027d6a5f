/*
 * Holds the Civil 3D helpers for the structure sketch: alignment geometry, corridor regions,
 * assemblies, targets and attributed blocks. The instance part keeps search state.
 * SearchDataAlignment resets every field through SetNull, then scans each corridor baseline whose
 * alignment has the requested name. The last match fills Corridor, Baseline, Profile,
 * BaselineRegion and Alignment, and the corridors, baselines, link codes and assembly stations
 * found along the way are collected. SetNoNull and BaselinesRemove then add and remove a temporary
 * baseline on that state. The static helpers work on alignment line and arc entities, either by
 * building temporary AutoCAD Line or Arc entities or by shifting coordinates to a local origin
 * before slope arithmetic, and they report "no result" as the origin point. Other static helpers
 * edit the drawing in their own transactions, and many of them swallow exceptions and return
 * quietly.
 */
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;

using SWW = System.Windows;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;

using CivilApp = Autodesk.Civil.ApplicationServices.CivilApplication;
using Db = Autodesk.AutoCAD.DatabaseServices;
using Gt = Autodesk.AutoCAD.Geometry;
using Ed = Autodesk.AutoCAD.EditorInput;
using Ap = Autodesk.AutoCAD.ApplicationServices;
using Rx = Autodesk.AutoCAD.Runtime;

using Civ = Autodesk.Civil;
using Cdb = Autodesk.Civil.DatabaseServices;
using Corr = Autodesk.Civil.DatabaseServices.Corridor;

namespace TELNERIO.StructureSketch
{
	public partial class Civil3DFunctions
	{
		/// <summary>
		/// Last matching baseline found by SearchDataAlignment. SetNoNull adds a new baseline to
		/// Corridor when this is still null.
		/// </summary>
		public Baseline Baseline { get; set; }
		/// <summary>
		/// Profile of the last matching baseline. When no baseline matched, SearchDataAlignment
		/// falls back to the first profile listed on the searched alignment, and this stays null if
		/// the alignment has none.
		/// </summary>
		public Profile Profile { get; set; }

		/// <summary>
		/// Alignment object taken from the matching baseline, or the alignment passed to
		/// SearchDataAlignment when no corridor baseline uses that name. SetNoNull reads its Name
		/// and ObjectId, so it must be set before that call.
		/// </summary>
		public Alignment Alignment { get; set; }
		/// <summary>
		/// Last corridor holding a matching baseline. SetNoNull only assigns its argument when this
		/// is null, and BaselinesRemove removes the created baseline from this corridor.
		/// </summary>
		public Corridor Corridor { get; set; }

		/// <summary>
		/// Corridors that contain a matching baseline. A corridor is added once, and the link codes
		/// in ListAssemblyCodes are gathered from exactly these corridors.
		/// </summary>
		public List<Corridor> AllCorridor { get; set; }
		/// <summary>
		/// Last non-null region visited during the search, in corridor, baseline and region order.
		/// </summary>
		public BaselineRegion BaselineRegion { get; set; }
		/// <summary>
		/// Matching baselines in discovery order. The same baseline can be added more than once;
		/// the station loop removes repeats, so repeats do not change ListStations.
		/// </summary>
		public List<Baseline> ListBaseline { get; set; }
		/// <summary>
		/// Distinct link codes of all corridors in AllCorridor, in first-seen order.
		/// </summary>
		public List<string> ListAssemblyCodes { get; set; }
		/// <summary>
		/// Distinct applied-assembly stations of every region of every baseline in ListBaseline.
		/// The values are compared by exact double equality and are not sorted.
		/// </summary>
		public List<double> ListStations { get; set; }

		/// <summary>
		/// Name of the baseline created by SetNoNull. An empty string means that nothing was
		/// created, and BaselinesRemove then does nothing. SetNull clears it, so a new search
		/// forgets an earlier created baseline.
		/// </summary>
		public string _baselinecreate = string.Empty;

		///Konstruktor für Klasse 
		public Civil3DFunctions()
		{
			// The pick point starts at the origin. SetNull then gives AllCorridor and
			// ListAssemblyCodes empty lists, so neither of them is null after construction.
			_pickpoint2D = Point2d.Origin;
			// ListStations and ListBaseline stay null until SearchDataAlignment creates them, so
			// code reading them before a search must allow for null.
			SetNull();
		}

		/// <summary>
		/// Objektvariblen auf null setzen.
		/// </summary>
		private void SetNull()
		{
			// Clearing this name means BaselinesRemove can no longer find a baseline created
			// before the reset.
			_baselinecreate = string.Empty;
			Baseline = null;
			Alignment = null;
			Corridor = null;
			Profile = null;
			Profile = null;
			BaselineRegion = null;
			ListAssemblyCodes = null;
			ListStations = null;
			ListBaseline = null;

			// Only these two lists are recreated here. The other list properties remain null.
			AllCorridor = new List<Corridor>();
			ListAssemblyCodes = new List<string>();
		}

		/// <summary>
		///  Die Methode findet die dem Creopunkt am nächsten liegenden Alignment-Entity und die Station auf dem Alignment
		/// </summary>
		/// <param name="oALignment">Alignment</param>
		/// <param name="oPoint">Creopunkt</param>
		public void SearchDataAlignment(Alignment oAlignment, Point3d rPickPoint)
		{
			///Für Berechnung ist der z-Wert nicht wichtig und darf wegen int-Casting nicht verwendet werden! 
			if (rPickPoint.Equals(Point3d.Origin) == true)
			{
				// An origin pick keeps the 2D origin. Any other point loses its Z, so (5, 7, 3)
				// becomes (5, 7).
				_pickpoint2D = Point2d.Origin;
			}
			else
			{
				_pickpoint2D = new Point2d(rPickPoint.X, rPickPoint.Y);
			}

			// The Point2d overload stores the point again, resets all state and runs the corridor
			// search.
			SearchDataAlignment(oAlignment, _pickpoint2D);


		}
		/// <summary>
		/// Alle Blöcke mit dem Attribut ALIGNMENT = Alignment Name löschen
		/// </summary>
		/// <param name="sBlockName"></param>
		/// <param name="abd1"></param>
		public static void Delete_Alignment_BlockReference(string sBlockName, Alignment alignment, string sAttributName, Autodesk.AutoCAD.DatabaseServices.Transaction tm, bool isstation, double station1, double station2)
		{
			// Scans the active drawing's block table for records named sBlockName. A reference is
			// erased when one of its attributes has tag sAttributName and text equal to the
			// alignment name, and, if isstation is set, when its STATION attribute parses into
			// [station1, station2]. The caller's transaction tm is used but not committed, and
			// every exception is swallowed.
			string alignmentname = alignment.Name;
			// The last parsed station is kept across references; each reference only uses the
			// value parsed from its own attribute.
			double Station = 0;
			try
			{
				// The block table comes from the active document, so tm must belong to that
				// document's database.
				BlockTable abt = (BlockTable)tm.GetObject(Application.DocumentManager.MdiActiveDocument.Database.BlockTableId,
				OpenMode.ForRead);

				if (abt == null)
				{
					return;
				}

				IEnumerator aben = abt.GetEnumerator();
				while (aben.MoveNext())
				{
					ObjectId abtrObjId = (ObjectId)aben.Current;

					BlockTableRecord abtr = (BlockTableRecord)tm.GetObject(abtrObjId, OpenMode.ForWrite);
					if (abtr != null && abtr.Name.Equals(sBlockName))
					{
						// A non-dynamic record owns its references directly. A dynamic block's
						// references live on anonymous records, which the else branch walks.
						if (abtr.IsDynamicBlock == false)
						{
							foreach (ObjectId _objectId in abtr.GetBlockReferenceIds(true, false))
							{
								BlockReference acBlkRef = (BlockReference)tm.GetObject(_objectId, OpenMode.ForWrite);
								// isstation1 starts true, so the station filter passes when
								// isstation is false or no STATION attribute exists. It turns
								// false when a STATION attribute is met with isstation set, and
								// back to true only if that value is in range.
								bool erase = false;
								bool isstation1 = true;
								foreach (ObjectId id in acBlkRef.AttributeCollection)
								{
									AttributeReference ar = (AttributeReference)tm.GetObject(id, OpenMode.ForRead);

									if (ar.Tag.Equals(sAttributName) == true && ar.TextString.Equals(alignmentname) == true)
									{
										erase = true;
									}

									if (ar.Tag.Equals("STATION"))
									{
										if (isstation == true)
										{
											isstation1 = false;
											try
											{
												// The text is normalised to a comma decimal
												// separator and parsed with a comma-based format:
												// "12.5" becomes "12,5" and then 12.5. Text that
												// does not parse leaves isstation1 false, so the
												// reference is kept.
												string s = ar.TextString.Replace(".", ",");
												System.Globalization.NumberFormatInfo NFI_D = new System.Globalization.NumberFormatInfo();
												NFI_D.NumberDecimalSeparator = ",";
												try
												{
													Station = Convert.ToDouble(s, NFI_D);
													// Both limits are inclusive: with station1 = 100 and
													// station2 = 200, a STATION text of "200.0" counts
													// as in range.
													if (Station >= station1 && Station <= station2)
													{
														isstation1 = true;
													}
												}
												catch (FormatException)
												{
												}
											}
											catch
											{
											}
										}
									}
								}
								// Both conditions must hold: the alignment attribute matched and
								// the station filter passed.
								if (erase == true)
								{
									if (isstation1 == true)
									{
										acBlkRef.Erase();
									}

								}
							}
						}
						else
						{
							// Dynamic blocks are stored as anonymous records. Each record's
							// references are checked, and when all of a record's references are
							// erased, the anonymous record is erased too.
							ObjectIdCollection idCol = abtr.GetAnonymousBlockIds();
							ObjectIdCollection ic2 = new ObjectIdCollection();

							foreach (ObjectId id in idCol)
							{
								BlockTableRecord attBlock = tm.GetObject(id, OpenMode.ForWrite) as BlockTableRecord;
								// Every reference of this anonymous record is collected, so
								// erasedCount can be compared with the full count below.
								ObjectIdCollection ic1 = attBlock.GetBlockReferenceIds(true, true);
								// The counter is reset per anonymous record, so only that record's
								// own erasures decide whether it is removed.
								int erasedCount = 0;

								foreach (ObjectId dbefrau in ic1)
								{
									BlockReference acBlkRef1 = (BlockReference)tm.GetObject(dbefrau, OpenMode.ForWrite);
									bool erase = false;
									bool isstation1 = true;

									foreach (ObjectId id1 in acBlkRef1.AttributeCollection)
									{
										AttributeReference ar = (AttributeReference)tm.GetObject(id1, OpenMode.ForRead);

										if (ar.Tag.Equals(sAttributName) == true && ar.TextString.Equals(alignmentname) == true)
										{
											erase = true;
										}
										if (ar.Tag.Equals("STATION"))
										{
											if (isstation == true)
											{
												isstation1 = false;
												try
												{
													string s = ar.TextString.Replace(".", ",");
													System.Globalization.NumberFormatInfo NFI_D = new System.Globalization.NumberFormatInfo();
													NFI_D.NumberDecimalSeparator = ",";
													try
													{
														Station = Convert.ToDouble(s, NFI_D);
														if (Station >= station1 && Station <= station2)
														{
															isstation1 = true;
														}
													}
													catch (FormatException)
													{
													}
												}
												catch
												{
												}
											}
										}

									}

									if (erase == true)
									{
										if (isstation1 == true)
										{
											try
											{
												// The attribute references are erased before their
												// block reference. Errors here are swallowed, and
												// the block reference is still erased.
												foreach (ObjectId id1 in acBlkRef1.AttributeCollection)
												{
													AttributeReference ar = (AttributeReference)tm.GetObject(id1, OpenMode.ForWrite);
													ar.Erase();
												}
											}
											catch
											{
											}
											acBlkRef1.Erase();
											erasedCount++;
											// Example: a record with three references that all
											// match reaches erasedCount 3 on the third erase and
											// is itself erased. If any reference is kept, the
											// count never reaches ic1.Count and the record stays.
											if (erasedCount == ic1.Count)
											{
												attBlock.Erase();
											}
										}
									}
								}
							}
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Alle BlockTabbleRecords löschen die nicht in Verwendung sind
		/// </summary>
		/// <param name="sBlockName"></param>
		/// <param name="abd1"></param>
		public static void Delete_Alignment_BlockTableRecord(string sBlockName, Autodesk.AutoCAD.DatabaseServices.Transaction tm)
		{
			// Scans every block table record whose name contains "*U", the AutoCAD anonymous block
			// name form, regardless of the other name. The caller's transaction is used without
			// committing, and errors are swallowed.
			try
			{
				BlockTable abt = (BlockTable)tm.GetObject(Application.DocumentManager.MdiActiveDocument.Database.BlockTableId,
				OpenMode.ForWrite);

				if (abt == null)
				{
					return;
				}

				IEnumerator aben = abt.GetEnumerator();
				while (aben.MoveNext())
				{
					ObjectId abtrObjId = (ObjectId)aben.Current;

					BlockTableRecord abtr = (BlockTableRecord)tm.GetObject(abtrObjId, OpenMode.ForWrite);
					// Contains matches "*U" anywhere in the name, not just at its start.
					if (abtr != null && abtr.Name.Contains("*U"))
					{
						ObjectIdCollection idCol = abtr.GetAnonymousBlockIds();

						// A record is erased when GetAnonymousBlockIds returns null or an empty
						// collection.
						if (idCol == null || idCol.Count <= 0)
						{
							abtr.Erase();
						}

					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Alle Blöcke mit dem Atrribut neu generieren
		/// </summary>
		/// <param name="sBlockName"></param>
		/// <param name="alignment"></param>
		/// <param name="sAttributName"></param>
		/// <param name="tm"></param>
		/// <param name="isstation"></param>
		/// <param name="station1"></param>
		/// <param name="station2"></param>
		public static void Update_Alignment_BlockReference(string sBlockName, Alignment alignment, string sAttributName, Autodesk.AutoCAD.DatabaseServices.Transaction tm, bool isstation, double station1, double station2)
		{
			// Uses the same traversal as Delete_Alignment_BlockReference, but calls
			// UpgradeFromNotify on references whose attribute sAttributName equals the alignment
			// name instead of erasing them. The caller's transaction tm stays open, and exceptions
			// are swallowed.
			string alignmentname = alignment.Name;

			try
			{
				BlockTable abt = (BlockTable)tm.GetObject(Application.DocumentManager.MdiActiveDocument.Database.BlockTableId,
				OpenMode.ForRead);

				if (abt == null)
				{
					return;
				}

				IEnumerator aben = abt.GetEnumerator();
				while (aben.MoveNext())
				{
					ObjectId abtrObjId = (ObjectId)aben.Current;

					BlockTableRecord abtr = (BlockTableRecord)tm.GetObject(abtrObjId, OpenMode.ForWrite);
					if (abtr != null && abtr.Name.Equals(sBlockName))
					{
						if (abtr.IsDynamicBlock == false)
						{
							foreach (ObjectId _objectId in abtr.GetBlockReferenceIds(true, false))
							{
								BlockReference acBlkRef = (BlockReference)tm.GetObject(_objectId, OpenMode.ForWrite);

								foreach (ObjectId id in acBlkRef.AttributeCollection)
								{
									AttributeReference ar = (AttributeReference)tm.GetObject(id, OpenMode.ForRead);

									if (ar.Tag.Equals(sAttributName) == true && ar.TextString.Equals(alignmentname) == true)
									{
										// The call runs once for every matching attribute of the
										// reference, so a reference with two matching attributes
										// receives it twice.
										acBlkRef.UpgradeFromNotify();
									}
								}
							}
						}
						else
						{
							ObjectIdCollection idCol = abtr.GetAnonymousBlockIds();
							ObjectIdCollection ic2 = new ObjectIdCollection();

							foreach (ObjectId id in idCol)
							{
								BlockTableRecord attBlock = tm.GetObject(id, OpenMode.ForWrite) as BlockTableRecord;
								ObjectIdCollection ic1 = attBlock.GetBlockReferenceIds(true, true);

								foreach (ObjectId dbefrau in ic1)
								{
									BlockReference acBlkRef = (BlockReference)tm.GetObject(dbefrau, OpenMode.ForWrite);

									foreach (ObjectId id1 in acBlkRef.AttributeCollection)
									{
										AttributeReference ar = (AttributeReference)tm.GetObject(id1, OpenMode.ForRead);

										if (ar.Tag.Equals(sAttributName) == true && ar.TextString.Equals(alignmentname) == true)
										{
											acBlkRef.UpgradeFromNotify();
										}
									}

								}
							}
						}
					}
				}
			}
			catch
			{
			}
		}


		public static bool GetPickPointObject(string text, ref Point3d pickpoint)
		{
			// The method returns true unless the point prompt ends with a status other than OK.
			bool bfound = true;
			Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;





			using (Transaction transaction = mdiActiveDocument.Database.TransactionManager.StartTransaction())
			{

                // SNAPMODE is read, set to 0 for the prompt, and then restored before the status
                // is checked, so a cancelled prompt also restores it.
                var snap = AcApp.GetSystemVariable("SNAPMODE");
                AcApp.SetSystemVariable("SNAPMODE", 0);
                var prPoint = mdiActiveDocument.Editor.GetPoint("\n" + text);
                AcApp.SetSystemVariable("SNAPMODE", snap);

                // When the user cancels, pickpoint keeps the caller's value and the method returns
                // false.
                if (prPoint.Status == Ed.PromptStatus.OK)
				{
					pickpoint = prPoint.Value;
				}
				else
				{

					bfound = false;
				}

				transaction.Commit();
			}
			return bfound;
		}

		public static ObjectId GetEntityObject(string text, ref Point3d pPickPoint2)
		{
			// ObjectId.Null is returned when the selection does not end with OK; pPickPoint2 is
			// then left unchanged.
			ObjectId _Entity_ = ObjectId.Null;
			Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;




			using (Transaction transaction = mdiActiveDocument.Database.TransactionManager.StartTransaction())
			{
                // Snap and object snap are switched off only for the selection prompt. Both are
                // restored before the status is examined.
                var snap = AcApp.GetSystemVariable("SNAPMODE");
                AcApp.SetSystemVariable("SNAPMODE", 0);
                var snap1 = AcApp.GetSystemVariable("OSMODE");
                AcApp.SetSystemVariable("OSMODE", 0);

                var opt = new PromptEntityOptions("\n" + text);
				opt.SetRejectMessage("\n" + text);
				// With exactMatch set to true, only objects of exactly the Alignment class are
				// accepted. The reject message repeats the prompt text.
				opt.AddAllowedClass(typeof(Alignment), true);
				var pickedPoint = mdiActiveDocument.Editor.GetEntity(opt);
				AcApp.SetSystemVariable("OSMODE", snap1);
                AcApp.SetSystemVariable("SNAPMODE", snap);

                // The picked point is the cursor position used for the selection, not a point on
                // the alignment.
                if (pickedPoint.Status == Ed.PromptStatus.OK)
				{
					_Entity_ = pickedPoint.ObjectId;
					pPickPoint2 = pickedPoint.PickedPoint;
				}

				transaction.Commit();
			}
			return _Entity_;
		}

		/// <summary>
		///  Die Methode findet die dem Creopunkt am nächsten liegenden Alignment-Entity und die Station auf dem Alignment
		/// </summary>
		/// <param name="oALignment">Alignment</param>
		/// <param name="oPoint">Creopunkt</param>
		public void SearchDataAlignment(Alignment oAlignment, Gt.Point2d rPickPoint)
		{
			if (rPickPoint.Equals(Point3d.Origin) == true)
			{
				_pickpoint2D = Point2d.Origin;
			}
			else
			{
				_pickpoint2D = new Point2d(rPickPoint.X, rPickPoint.Y);
			}

			// The reset runs after the pick point is stored, so no corridor, baseline, profile or
			// created baseline name from an earlier call survives.
			SetNull();

			ListStations = new List<double>();
			if (ListBaseline != null)
			{
				ListBaseline.Clear();
			}
			else
			{
				// SetNull always leaves ListBaseline null, so this branch creates the list.
				ListBaseline = new List<Baseline>();
			}
			ListAssemblyCodes.Clear();

			bool found = false;
			double stationAlignment = 0.0;
			///Suche Trasse-Methode 1 (SA)
			using (Autodesk.AutoCAD.DatabaseServices.Transaction tmav = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
			{
				// Every corridor of the Civil document is searched, and baselines are matched by
				// alignment name rather than by ObjectId.
				if (CivilApp.ActiveDocument.CorridorCollection != null)
				{
					foreach (ObjectId c in CivilApp.ActiveDocument.CorridorCollection)
					{
						Corridor corridor;
						// The corridor is opened for write. If that throws, the code falls back to
						// opening it for read.
						try
						{
							corridor = tmav.GetObject(c, OpenMode.ForWrite) as Corridor;
						}
						catch
						{
							corridor = tmav.GetObject(c, OpenMode.ForRead) as Corridor;
						}
						foreach (Baseline baseline in corridor.Baselines)
						{
							Alignment alignmentBaseline = null;
							Profile profileBaseline = null;
							// A baseline whose alignment or profile cannot be opened, or is not of
							// that type, is skipped entirely.
							try
							{
								alignmentBaseline = tmav.GetObject(baseline.AlignmentId, OpenMode.ForWrite) as Alignment;
								profileBaseline = tmav.GetObject(baseline.ProfileId, OpenMode.ForWrite) as Profile;
							}
							catch
							{
								continue;
							}
							if (alignmentBaseline == null || profileBaseline == null)
							{
								continue;
							}

							if (alignmentBaseline.Name.Equals(oAlignment.Name) == true)
							{
								IEnumerator regionenum = baseline.BaselineRegions.GetEnumerator();
								while (regionenum.MoveNext())
								{
									BaselineRegion baselineRegion = (BaselineRegion)regionenum.Current;

									if (baselineRegion != null)
									{
										// The first matching region sets all fields. Later regions
										// overwrite Baseline, Profile, Corridor, BaselineRegion
										// and Alignment, so after the loop they hold the last
										// match in corridor, baseline and region order. Example:
										// baseline b1 with regions r1 and r2 leaves BaselineRegion
										// = r2.
										if (found == false)
										{
											Profile = profileBaseline;
											Baseline = baseline;
											Corridor = corridor;
											AllCorridor.Add(corridor);
											BaselineRegion = baselineRegion;
											ListBaseline.Add(baseline);
											Alignment = alignmentBaseline;
											found = true;
										}
										else
										{
											// Exceptions while recording a later match are
											// swallowed, so the fields then keep the previous
											// match.
											try
											{
												if (ListBaseline.Contains(baseline) == false)
												{
													ListBaseline.Add(baseline);
												}

												ListBaseline.Add(baseline);
												Baseline = baseline;
												Profile = profileBaseline;
												Corridor = corridor;
												BaselineRegion = baselineRegion;
												found = true;
												Alignment = alignmentBaseline;
												if (AllCorridor.Contains(corridor) == false)
												{
													AllCorridor.Add(corridor);
												}
											}
											catch
											{
											}
										}
									}
								}
							}
						}
					}
				}

				// Link codes are gathered from every collected corridor, not just the last one,
				// and duplicates are dropped.
				if (Corridor != null && AllCorridor.Count > 0)
				{
					foreach (Corridor corridor in AllCorridor)
					{
						string[] Codes = corridor.GetLinkCodes();   ///Liste aller Codes in der Trasse
						if (Codes != null && Codes.Length > 0)
						{
							foreach (string Code in Codes)
							{
								if (ListAssemblyCodes.Contains(Code) == false)
								{
									ListAssemblyCodes.Add(Code);
								}
							}
						}
					}
				}
				// Each applied-assembly station of every region joins ListStations once; a
				// repeated baseline adds no new values.
				if (ListBaseline.Count > 0)
				{
					foreach (Baseline baseline in ListBaseline)
					{
						foreach (BaselineRegion baselineregion in baseline.BaselineRegions)
						{
							double[] s = baselineregion.AppliedAssemblies.Stations();
							foreach (double j in s)
							{
								if (ListStations.Contains(j) == false)
								{
									ListStations.Add(j);
								}
							}
						}
					}
				}

				// With no matching baseline, the passed alignment becomes Alignment, and its first
				// profile, if any, becomes Profile. Corridor, Baseline and BaselineRegion then
				// stay null.
				if ((Alignment == null))
				{
					Alignment = oAlignment;
					ObjectIdCollection oids = oAlignment.GetProfileIds();

					if ((oids != null) && (oids.Count > 0))
					{
						// The first entry of the alignment's profile id list is used; the list is
						// fetched a second time for this.
						ObjectId profileid = oAlignment.GetProfileIds()[0];
						if (!profileid.IsNull)
						{
							Profile = tmav.GetObject(profileid, OpenMode.ForRead) as Profile;
						}
					}

				}

				// The transaction is committed because the corridors, alignments and profiles were
				// opened for write.
				tmav.Commit();
			}
		}

		/// <summary>
		/// Prüfung ob Corridor, Baseline oder Profile vorhanden sind. Gegebenenfalls Objekt anlegen
		/// </summary>
		public void SetNoNull(Corridor corridor)
		{
			// Alignment and Profile must already be set, as SearchDataAlignment does, because the
			// name and ids below read them. A passed corridor is used only when no corridor was
			// found.
			if (Corridor == null)
			{
				Corridor = corridor;
			}

			if (Baseline == null)
			{
				// The new baseline is named after the alignment with a fixed suffix, and the name
				// is kept so BaselinesRemove can find it later.
				_baselinecreate = Alignment.Name + @"_§§§Baseline";
				Baseline = Corridor.Baselines.Add(_baselinecreate, Alignment.ObjectId, Profile.ObjectId);
			}

		}

		/// <summary>
		/// Baseline entfernen
		/// </summary>
		public void BaselinesRemove()
		{
			// Only the baseline recorded by SetNoNull is removed: the first baseline with that
			// exact name, after which the loop stops. Corridor must be set whenever the name is
			// non-empty.
			if (_baselinecreate.Equals(string.Empty) == false)
			{
				for (int i = 0; i < Corridor.Baselines.Count; i++)
				{
					if (Corridor.Baselines[i].Name.Equals(_baselinecreate) == true)
					{
						Corridor.Baselines.RemoveAt(i);
						break;
					}
				}
			}
		}




		/// <summary>
		/// Methode um die dem Creopunkt am nächsten liegenden Enitity aus der angebene Alignment zu finden.
		/// Findet eine neue Alignemnententity sonst wird die alte zurückgegeben.
		/// </summary>
		/// <param name="oAlignment"></param>
		/// <param name="rPickPoint"></param>
		/// <param name="oAligmentEntityE"></param>
		/// <param name="dDistanceA"></param>
		/// <returns></returns>
		public static AlignmentEntity GetAlignmentEntity(Alignment oAlignment, Point3d rPickPoint, AlignmentEntity oAligmentEntityE, ref double dDistanceA)
		{
			// dDistanceA is both the threshold and the output. The entity passed in is returned
			// unchanged unless a line or arc lies closer than dDistanceA. Pass a large start
			// value, such as 1e32, to accept any entity.
			AlignmentEntity aligmententityA = oAligmentEntityE;
			foreach (AlignmentEntity item in oAlignment.Entities)
			{
				AlignmentEntity aline = item;
				// Only line and arc entities are measured; any other entity type is ignored.
				switch (aline.EntityType)
				{
					case AlignmentEntityType.Line:

						Line line = GetLineEntity(aline);
						if (line != null)
						{
							double distance = MathFunctions.Distance2D(line.GetClosestPointTo(rPickPoint, false), rPickPoint);
							// Distances come from the closest point on the unextended temporary
							// entity. Example: dDistanceA 5 with a line at 3 and then an arc at 4
							// selects the line and leaves dDistanceA at 3.
							if (dDistanceA > distance)
							{
								dDistanceA = distance;
								aligmententityA = aline;
							}
							// The temporary Line is handed to AutoCADFunctions.Delete_Entity after
							// measuring; the same happens for the Arc below.
							AutoCADFunctions.Delete_Entity(line);
						}
						break;
					case AlignmentEntityType.Arc:
						Arc arc = GetArcEntity(aline);
						if (arc != null)
						{
							double distance = MathFunctions.Distance2D(arc.GetClosestPointTo(rPickPoint, false), rPickPoint);
							if (dDistanceA > distance)
							{
								dDistanceA = distance;
								aligmententityA = aline;
							}
							AutoCADFunctions.Delete_Entity(arc);
						}
						break;
				}
			}
			return aligmententityA;
		}

		/// <summary>
		/// Alignmentenentity mit der angegebenen Station zurückgeben.
		/// </summary>
		/// <param name="oAlignment"></param>
		/// <param name="dStation"></param>
		/// <returns></returns>
		public static AlignmentEntity SearchAlignmentEntity(Alignment oAlignment, double dStation)
		{
			// The first entity whose station range contains dStation is returned. An entity that
			// is not an AlignmentCurve gives null here, the property access throws, and the catch
			// moves on to the next entity.
			foreach (var u in oAlignment.Entities)
			{
				AlignmentCurve uline;
				try
				{
					uline = u as AlignmentCurve;
					double eline = uline.StartStation;
					double eline1 = uline.EndStation;

					// The range is half-open, [StartStation, EndStation), except that the
					// alignment's final station belongs to the entity ending there. Example:
					// entities 0–100 and 100–250 give 100 to the second entity, and 250, the
					// EndingStation, also to the second.
					if ((dStation >= uline.StartStation && dStation < uline.EndStation) || (dStation.Equals(uline.EndStation) && dStation.Equals(oAlignment.EndingStation)))
					{
						return uline;
					}
				}
				catch
				{
					continue;
				}
			}
			return null;
		}

		/// <summary>
		/// Anfangs- und Endpunkt des Alignments zurückgeben.
		/// </summary>
		/// <param name="oAlignment"></param>
		/// <param name="isstart"></param>
		/// <returns></returns>
		public static Point3d StartEndPoint(Alignment oAlignment, bool isstart)
		{
			// Returns the origin when no entity can be read as an AlignmentCurve, and the Z value
			// is always 0.
			Point3d point = Point3d.Origin;
			foreach (var u in oAlignment.Entities)
			{
				AlignmentCurve uline;
				try
				{
					uline = u as AlignmentCurve;
					if (isstart == true)
					{
						point = new Point3d(uline.StartPoint.X, uline.StartPoint.Y, 0);
						return point;
					}
					else
					{
						// For the end point, every readable entity overwrites the result, so the
						// last readable entity in collection order supplies it. For the start
						// point, the first readable entity returns at once.
						point = new Point3d(uline.EndPoint.X, uline.EndPoint.Y, 0);
					}

				}
				catch
				{
					continue;
				}
			}
			return point;
		}
		/// <summary>
		/// Importieren eines Assemblies wenn noch nicht vorhanden
		/// </summary>
		/// <param name="sName"></param>
		/// <param name="sDWG"></param>
		public static void Set_Assembly_Dwg(string sName, string sDWG)
		{
			// The name check uses the active document's assembly collection, while the insertion
			// goes into the working database.
			Database abdw = HostApplicationServices.WorkingDatabase;
			bool found = false;
			AssemblyCollection ac = CivilApp.ActiveDocument.AssemblyCollection;

			using (Autodesk.AutoCAD.DatabaseServices.Transaction tmav = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())

			{
				foreach (ObjectId ob in ac)
				{
					if ((tmav.GetObject(ob, OpenMode.ForRead) as Assembly).Name.Equals(sName) == true)
					{
						found = true;
						break;
					}
				}
				tmav.Commit();
			}
			// Nothing is imported when an assembly with the exact name already exists.
			if (found == false)
			{
				double scale = 1.0;
				Database dbAssembly = new Database(false, true);
				// The DWG is read into a separate database. A missing or unreadable file throws
				// out of this method, whereas InsertAssemblyDwg checks for the file and catches
				// errors.
				dbAssembly.ReadDwgFile(sDWG, System.IO.FileShare.Read, true, string.Empty);


				// Objekt in aktuelle Zeichnung einfügen
				Matrix3d acMatr = Matrix3d.Identity;
				// With a scale of 1.0, the product is the identity, so the drawing's contents are
				// inserted in place.
				acMatr = acMatr * Matrix3d.Scaling(scale, Point3d.Origin);

				abdw.Insert(acMatr, dbAssembly, true);
			}
		}

		/// <summary>
		/// nächsten Bezeichnung auch für die Corridor,Baselines und Regionen
		/// </summary>
		/// <param name="sSettingName"></param>
		/// <returns></returns>
		public static string GetNextElement(string sSettingName)
		{
			// Finds the next free name for base sSettingName by passing to GetiMax the names of
			// every baseline, that baseline's alignment and profile, its regions, and the
			// alignments used as region targets, across all corridors. With no match the base is
			// returned unchanged. Otherwise the result is base + " - (" + (max + 1) + ")".
			// Example: "Region" and "Region - (2)" exist, so iMax is 2 and the result is "Region -
			// (3)".
			string sName = sSettingName;
			int iMax = 0;
			Alignment alainnote;
			Profile profile;
			Corridor corridor = null;
			using (Autodesk.AutoCAD.DatabaseServices.Transaction t1 = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
			{
				foreach (ObjectId objectidende in CivilApp.ActiveDocument.CorridorCollection)
				{
					try
					{
						corridor = t1.GetObject(objectidende, OpenMode.ForRead) as Corridor;
					}
					catch
					{
						continue;
					}

					foreach (Baseline baseline in corridor.Baselines)
					{
						// The baseline name counts even when its alignment or profile cannot be
						// opened afterwards.
						GetiMax(ref iMax, baseline.Name, sSettingName);
						try
						{
							alainnote = t1.GetObject(baseline.AlignmentId, OpenMode.ForWrite) as Alignment;
							profile = t1.GetObject(baseline.ProfileId, OpenMode.ForWrite) as Profile;
						}
						catch
						{
							continue;
						}
						// Regions and targets are only examined when both the alignment and the
						// profile of the baseline were opened.
						if (alainnote != null && profile != null)
						{
							GetiMax(ref iMax, profile.Name, sSettingName);
							GetiMax(ref iMax, alainnote.Name, sSettingName);

							IEnumerator regionenum = baseline.BaselineRegions.GetEnumerator();
							while (regionenum.MoveNext())
							{
								BaselineRegion baselineRegion = (BaselineRegion)regionenum.Current;

								if (baselineRegion != null)
								{
									GetiMax(ref iMax, baselineRegion.Name, sSettingName);

									IEnumerator targets = baselineRegion.GetTargets().GetEnumerator();
									while (targets.MoveNext())
									{

										SubassemblyTargetInfo Target = (SubassemblyTargetInfo)targets.Current;
										// Only alignment-type targets contribute names; surface
										// and profile targets are not read.
										if (Target != null && Target.TargetType.Equals(SubassemblyLogicalNameType.Alignment))
										{
											foreach (ObjectId ids in Target.TargetIds)
											{
												Alignment targetAlignment;
												try
												{
													targetAlignment = (Alignment)t1.GetObject(ids, OpenMode.ForWrite);
													if (targetAlignment != null)
													{

														GetiMax(ref iMax, targetAlignment.Name, sSettingName);
													}
												}
												catch
												{
												}
											}
										}
									}
								}
							}
						}
					}
				}
				t1.Commit();
			}

			// iMax stays 0 only when no scanned name starts with the base.
			if (iMax > 0)
			{
				sName = sSettingName + " - (" + Convert.ToString(iMax + 1) + ")";
			}

			return sName;
		}

		/// <summary>
		/// Unterroutine zu GetiMax()
		/// </summary>
		/// <param name="iMax"></param>
		/// <param name="sName"></param>
		/// <param name="Settingname"></param>
		private static void GetiMax(ref int iMax, String sName, string Settingname)
		{
			// Raises iMax to the numeric suffix of sName when sName starts with Settingname. A
			// name without a suffix counts as 1, so the caller's next name gets suffix 2. An empty
			// base changes nothing.
			if (Settingname.Length == 0)
			{
				return;
			}
			try
			{
				// IndexOf == 0 means the name must start with the base text; containing it
				// elsewhere is not enough.
				if (sName.IndexOf(Settingname) == 0)
				{
					int iPos;
					int i = 0;

					// i holds the marker length: 2 for "-(" and 3 for "- (". The marker must come
					// after the base. Example: base "Reg" and name "Reg - (4)": "-(" is absent, "-
					// (" is at 4 > 3, iStart is 7, ")" is at 8, and the substring "4" gives iMax ≥
					// 4.
					iPos = sName.LastIndexOf("-(");
					if (iPos > 0 && iPos > Settingname.Length)
					{
						i = 2;
					}
					else
					{
						iPos = sName.LastIndexOf("- (");
						if (iPos > 0 && iPos > Settingname.Length)
						{
							i = 3;
						}
					}

					// Text between the marker and the last ")" that does not convert leaves iMax
					// unchanged. A ")" before the marker makes Substring throw, and the outer
					// catch ignores it.
					if (i > 0)
					{
						int iPos1;
						string sWert;
						iPos1 = sName.LastIndexOf(")");
						int iStart = iPos + i;
						sWert = sName.Substring(iStart, (iPos1 - iStart));
						try
						{
							iMax = Math.Max(iMax, Convert.ToInt32(sWert));
						}
						catch
						{
						}
					}
					else
					{

						// A name equal to the base, or one with no recognised suffix, counts as
						// occurrence 1.
						iMax = Math.Max(iMax, 1);
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Änderung des Basisnamens von Corridor, Baseline, Region und Alignment Name
		/// </summary>
		/// <param name="sSettingName"></param>
		/// <returns></returns>
		public static string ChangeNextNameBasis(string sSettingName)
		{
			// Strips one numeric suffix so a name can serve as a base again for GetNextElement.
			// The markers are tried in order: " - (", then "-(", then "- (", and everything from
			// the marker on is cut. Example: "Road - (3)" and "Road-(3)" both give "Road". A
			// marker at index 0, or an empty name, leaves the input unchanged.
			string sName = sSettingName;

			if (sSettingName.Length == 0)
			{
				return sName;
			}
			try
			{
				int iPos;


				// LastIndexOf cuts at the final marker, so "A - (1) - (2)" becomes "A - (1)".
				iPos = sSettingName.LastIndexOf(" - (");
				if (iPos > 0)
				{
					sName = sSettingName.Substring(0, iPos);
				}
				else
				{
					iPos = sSettingName.LastIndexOf("-(");
					if (iPos > 0)
					{
						sName = sSettingName.Substring(0, iPos);
					}
					else
					{
						iPos = sSettingName.LastIndexOf("- (");
						if (iPos > 0)
						{
							sName = sSettingName.Substring(0, iPos);
						}
					}
				}
			}
			catch
			{
			}
			return sName;
		}

		/// <summary>
		///  Methode zum hinzufügen von Targets in eine BaselineRegion aus einer anderen Region
		/// </summary>
		/// <param name="oBaselineRegionOrigin"></param>
		/// <param name="oBaselineRegion"></param>
		/// <param name="sDirection"></param>
		/// <param name="eType"></param>
		/// <param name="all"></param>
		public void CopySurfaceTargets(BaselineRegion oBaselineRegionOrigin, BaselineRegion oBaselineRegion, string sDirection, SubassemblyLogicalNameType eType, bool all = false)
		{
			// For each source target of type eType whose upper-cased group name contains
			// sDirection, its target ids are appended to matching targets of oBaselineRegion.
			// sDirection must be upper case to match anything except when it is empty, and an
			// empty sDirection matches every group.
			IEnumerator targets = oBaselineRegionOrigin.GetTargets().GetEnumerator();
			while (targets.MoveNext())
			{
				SubassemblyTargetInfo Target = (SubassemblyTargetInfo)targets.Current;
				if (Target != null)
				{
					if (Target.TargetType.Equals(eType) == true)
					{
						if (Target.AssemblyGroupName.ToUpper().IndexOf(sDirection) >= 0 || sDirection.Equals(string.Empty) == true)
						{
							// The destination collection is fetched again for each source target,
							// so it reflects the SetTargets call made for the previous one.
							SubassemblyTargetInfoCollection targetinfocollection = oBaselineRegion.GetTargets();

							IEnumerator target = targetinfocollection.GetEnumerator();
							while (target.MoveNext())
							{
								SubassemblyTargetInfo info = (SubassemblyTargetInfo)target.Current;
								if (info != null)
								{
									if (info.TargetType.Equals(eType) == true)
									{
										if (info.AssemblyGroupName.ToUpper().IndexOf(sDirection) >= 0 || sDirection.Equals(string.Empty) == true)
										{
											ObjectIdCollection oids = info.TargetIds;

											foreach (ObjectId objdel in Target.TargetIds)
											{
												oids.Add(objdel);
											}
											info.TargetIds = oids;
											oBaselineRegion.SetTargets(targetinfocollection);
											// With all false, only the first matching destination
											// target receives the ids of each source target. With
											// all true, every matching destination target does.
											// The ids are appended without a duplicate check.
											if (all == false)
											{
												break;
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Eckpunkte-Station in einer Baseline-Region einfügen
		/// </summary>
		/// <param name="dStation"></param>
		/// <param name="oBaselineRegion"></param>
		public static void AddStation(double dStation, BaselineRegion oBaselineRegion)
		{
			// The station is rounded to 3 decimals before use. Example: 123.4567 becomes 123.457.
			dStation = Math.Round(dStation, 3);
			// Convert.ToString uses the current culture, so the name may read "Station_123,457" or
			// "Station_123.457". Any exception from AddStation is swallowed.
			string satationname = "Station_" + Convert.ToString(dStation);
			try
			{
				oBaselineRegion.AddStation(dStation, satationname);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Station des am nächsten liegenden Punkt auf der Trasse finden, rPoint gibt den dementsprechenden Punkt auf der Trasse zurück
		/// </summary>
		/// <param name="oAlignment"></param>
		/// <param name="oPoint"></param>
		/// <param name="dStation"></param>
		/// <param name="rPoint"></param>
		/// <returns></returns>
		public static bool GetNearestPointOnAligment(Alignment oAlignment, Point2d oPoint, ref double dStation, ref Point2d rPoint)
		{
			// rPoint's incoming value is the start value of the 3D point; its X and Y are written
			// back from the 3D overload's result.
			Point3d p1 = new Point3d(rPoint.X, rPoint.Y, 0);
			bool erg = GetNearestPointOnAligment(oAlignment, new Point3d(oPoint.X, oPoint.Y, 0), ref dStation, ref p1);
			rPoint = new Point2d(p1.X, p1.Y);
			return erg;
		}
		public static bool GetNearestPointOnAligment(Alignment alignment, Point3d point, ref double station, ref Point3d rPoint)
		{
			// Each line and arc entity gives a foot point from GetIntersection, clamped to the
			// nearer end when the perpendicular misses the segment. The foot point closest to the
			// input point wins, and its station comes from StationOffset. The method returns false
			// when no entity gives a non-origin point.
			bool bfound = false;
			double angle = 0;
			double distance = 0;
			double deststation = 0;
			double minimaldistance = 1e+32;
			for (int i = 0; i < alignment.Entities.Count; i++)
			{
				AlignmentEntity aligmententity = alignment.Entities[i];
				if (aligmententity.EntityType.Equals(AlignmentEntityType.Line) == false
				  && aligmententity.EntityType.Equals(AlignmentEntityType.Arc) == false)
				{
					continue;
				}
				// The origin doubles as "no foot point", so an entity producing it is skipped.
				Point3d pintersec = GetIntersection(aligmententity, point, true);
				if (pintersec.Equals(Point3d.Origin) == false)
				{
					distance = MathFunctions.Distance2D(pintersec, point);
					if (distance < minimaldistance)
					{
						minimaldistance = distance;
						rPoint = pintersec;
						try
						{
							// StationOffset fills the station and the offset of the point from the
							// alignment; the offset goes into angle here.
							alignment.StationOffset(pintersec.X, pintersec.Y, ref deststation, ref angle);
						}
						catch
						{
							continue;
						}
						station = deststation;
						bfound = true;
					}
				}
			}
			return bfound;
		}

		/// <summary>
		/// Station des am nächsten liegenden Punkt auf der Trasse finden, rPoint gibt den dementsprechenden Punkt auf der Trasse zurück
		/// </summary>
		/// <param name="alignment"></param>
		/// <param name="point"></param>
		/// <param name="station"></param>
		/// <param name="rPoint"></param>
		/// <returns></returns>
		public static bool GetClosestPointOnAligment(Alignment alignment, Point3d point, ref double station, ref Point3d rPoint)
		{
			// The station comes from GetNearestStationOnAligment. The point comes from
			// GetClosestPointTo with extension, which projects onto the alignment curve.
			if (GetNearestStationOnAligment(alignment, point, ref station))
			{
				rPoint = alignment.GetClosestPointTo(point, true);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Station des am nächsten liegenden Punkt auf der Trasse finden.
		/// </summary>
		/// <param name="alignment"></param>
		/// <param name="point"></param>
		/// <param name="station"></param>
		/// <returns></returns>
		public static bool GetNearestStationOnAligment(Alignment alignment, Point3d point, ref double station)
		{
			// StationOffset fills its second ref with the offset. The loop calls it with the same
			// point once per entity, so the result is the station from the first call that does
			// not throw. An alignment with no entities, or one where every call throws, returns
			// false with station unchanged.
			bool bfound = false;
			double angle = 0.0; ;
			double deststation = 0;
			double minimaldistance = 1e+32;
			AlignmentEntity aligmententity;
			for (int i = 0; i < alignment.Entities.Count; i++)
			{
				aligmententity = alignment.Entities[i];

				try
				{
					alignment.StationOffset(point.X, point.Y, ref deststation, ref angle);

					if (angle < minimaldistance)
					{
						station = deststation;
						minimaldistance = angle;
						bfound = true;
					}
				}
				catch
				{
				}
			}
			return bfound;
		}

		/// <summary>
		/// Station und Punkt der am nächsten liegenden Trasse ermitteln
		/// </summary>
		/// <param name="lAlignment"></param>
		/// <param name="point"></param>
		/// <param name="station"></param>
		/// <param name="rPoint"></param>
		/// <returns></returns>
		public static bool GetNearestPointOnAligment(Alignment[] lAlignment, Point3d point, ref double station, ref Point3d rPoint)
		{
			// Each alignment gets a station and a closest point. The alignment whose closest point
			// lies nearest to the input wins. Example: distances of 4 and 2.5 select the second
			// alignment's station and point. An empty array returns false with both refs
			// unchanged.
			bool bfound = false;
			double deststation = 0.0;
			double minimaldistance = 1e+32;
			Point3d p = Point3d.Origin;
			foreach (Alignment alignment in lAlignment)
			{
				if (GetNearestStationOnAligment(alignment, point, ref deststation))
				{
					p = alignment.GetClosestPointTo(point, true);
					// The nearest point for one alignment is computed up to three times with the
					// same arguments.
					if (MathFunctions.Distance2D(p, point) < minimaldistance)
					{
						minimaldistance = MathFunctions.Distance2D(p, point);
						rPoint = alignment.GetClosestPointTo(point, true);
						station = deststation;
						bfound = true;
					}
				}
			}
			return bfound;
		}

		/// <summary>
		/// Berechne des Schnittpunkts die Gerade(AlignmentLine) und dem Punkt oPoinE von einem Punkt(oPointE) rechtwinklig treffenden
		/// </summary>
		/// <param name="pAlignmentEntity"></param>
		/// <param name="oPointE"></param>
		/// <returns></returns>
		public static Point3d
	GetIntersection(AlignmentEntity pAlignmentEntity, Point3d oPointE, bool Endpoint = true)
		{
			// Returns the foot of the perpendicular from oPointE onto a line entity, or the radial
			// projection onto an arc. With Endpoint set, an off-entity foot is replaced by the
			// nearer end point; otherwise the origin is returned. The origin also means "no
			// result".
			double origin = 0;
			double minpoint = Math.Min(oPointE.X, oPointE.Y);
			if (minpoint > 10000.0)
			{
				origin = Math.Floor(minpoint / 10000) * 10000;
			}

			// When both coordinates exceed 10000, the same multiple of 10000 is subtracted from X
			// and Y to keep slope products small. Example: (356200, 5812300) has minimum 356200,
			// so the shift is 350000 and the local point is (6200, 5462300).
			Point3d oPoint = new Point3d(oPointE.X - origin, oPointE.Y - origin, 0);
			Point3d Lineintersec = Point3d.Origin;

			if (pAlignmentEntity.EntityType.Equals(AlignmentEntityType.Line) == true)
			{
				Point3d StartPoint = new Point3d(((AlignmentLine)pAlignmentEntity).StartPoint.X - origin,
				((AlignmentLine)pAlignmentEntity).StartPoint.Y - origin, 0);
				Point3d EndPoint = new Point3d(((AlignmentLine)pAlignmentEntity).EndPoint.X - origin,
				  ((AlignmentLine)pAlignmentEntity).EndPoint.Y - origin, 0);
				// The perpendicular direction is the line direction plus 90°. Two points 100000
				// units either side of the input point span the perpendicular line.
				double angle = MathFunctions.GetAngle(StartPoint, EndPoint) + 0.5 * Math.PI; ;
				Point3d orthoangle = new Point3d(oPoint.X + Math.Cos(angle) * 100000, oPoint.Y + Math.Sin(angle) * 100000, 0);
				Point3d orthoangleneg = new Point3d(oPoint.X - Math.Cos(angle) * 100000, oPoint.Y - Math.Sin(angle) * 100000, 0);
				double Xpt;
				double Ypt;

				// A vertical perpendicular means a horizontal line, so X is the input X and Y
				// follows from the line equation. Example: line (0,5)–(10,5) and point (3,9) give
				// (3,5). A line with equal end X values gives the origin here.
				if (Math.Abs(orthoangle.X - orthoangleneg.X) <= 0.00001)
				{
					if (Math.Abs(StartPoint.X - EndPoint.X) <= 0.00001)
					{
						return Point3d.Origin;
					}
					double Steigungg = (StartPoint.Y - EndPoint.Y) / (StartPoint.X - EndPoint.X);
					double b = StartPoint.Y - Steigungg * StartPoint.X;
					Xpt = orthoangle[0];
					Ypt = Steigungg * Xpt + b;
				}
				else
				{
					// A vertical alignment line cannot use a slope, so X is taken from the line
					// and Y from the perpendicular's equation.
					double Steigungg = (orthoangle.Y - orthoangleneg.Y) / (orthoangle.X - orthoangleneg.X);
					if (Math.Abs(StartPoint.X - EndPoint.X) < 0.00001) // Problem von Autocad-Methode Intersect wenn Gerade senkrecht 
					{
						Steigungg = (orthoangle.Y - orthoangleneg.Y) / (orthoangle.X - orthoangleneg.X);
						double b = orthoangle.Y - Steigungg * orthoangle.X;
						Xpt = StartPoint.X;
						Ypt = Steigungg * Xpt + b;

					}
					else
					{
						// This is the general case: solving m1·x + b1 = m2·x + b2 gives x = (b1 −
						// b2) / (m2 − m1). Example: line (0,0)–(10,10) has m1 = 1 and b1 = 0;
						// point (0,4) has m2 = −1 and b2 = 4; so x = 2 and the foot is (2,2).
						// Slopes within 0.00001 of each other count as parallel and give the
						// origin.
						double Steigungtrasse1 = (StartPoint.Y - EndPoint.Y) / (StartPoint.X - EndPoint.X);
						if (Math.Abs(Steigungg - Steigungtrasse1) <= 0.00001)   //Parallel wenn gleiches Steigung
						{
							return Point3d.Origin;
						}

						double b2 = orthoangle.Y - Steigungg * orthoangle.X;
						double b1 = StartPoint.Y - Steigungtrasse1 * StartPoint.X;
						Xpt = (b1 - b2) / (Steigungg - Steigungtrasse1);
						Ypt = Steigungg * Xpt + b2;

					}
				}
				Lineintersec = new Point3d(Xpt, Ypt, 0);
				// The foot lies on the segment when IsOnLineLine confirms it within 0.001.
				if (IsOnLineLine(Lineintersec, StartPoint, EndPoint) == false)
				{
					if (Endpoint == false)
					{
						return Point3d.Origin;
					}
					//Entfernung des Schnittpunktes kleinste Entfernung zum Anfangspunkt oder Endpunkt.
					Lineintersec = EndPoint;
					if (MathFunctions.Distance2D(oPoint, StartPoint) < MathFunctions.Distance2D(oPoint, EndPoint))
					{
						Lineintersec = StartPoint;
					}
				}
			}

			// The arc foot is the centre plus the radius in the direction of the input point, with
			// the radius taken from the centre to the arc start.
			if (pAlignmentEntity.EntityType.Equals(AlignmentEntityType.Arc) == true)
			{
				Point3d centerStartpoint = new Point3d(((AlignmentArc)pAlignmentEntity).CenterPoint.X - origin,
				((AlignmentArc)pAlignmentEntity).CenterPoint.Y - origin, 0);
				Point3d arcstartpoint = new Point3d(((AlignmentArc)pAlignmentEntity).StartPoint.X - origin,
				((AlignmentArc)pAlignmentEntity).StartPoint.Y - origin, 0);
				Point3d arcendpoint = new Point3d(((AlignmentArc)pAlignmentEntity).EndPoint.X - origin,
				((AlignmentArc)pAlignmentEntity).EndPoint.Y - origin, 0);
				bool clockwise = ((AlignmentArc)pAlignmentEntity).Clockwise;

				double radius = MathFunctions.Distance2D(centerStartpoint, arcstartpoint);
				double angle = MathFunctions.GetAngle(centerStartpoint, oPoint);

				Lineintersec = new Point3d(centerStartpoint.X + Math.Cos(angle) * radius, centerStartpoint.Y + Math.Sin(angle) * radius, 0);

				// A radial foot outside the arc's sweep is handled like the line case: the origin
				// when Endpoint is false, otherwise the nearer arc end.
				if (IsOnLineArc(Lineintersec, arcstartpoint, arcendpoint, centerStartpoint, clockwise) == false)
				{
					if (Endpoint == false)
					{
						return Point3d.Origin;
					}
					//Entfernung des Schnittpunktes kleinste Entfernung zum Anfangspunkt oder Endpunkt.
					Lineintersec = arcendpoint;

					if (MathFunctions.Distance2D(oPoint, arcstartpoint) < MathFunctions.Distance2D(oPoint, arcendpoint))
					{
						Lineintersec = arcstartpoint;
					}
				}
			}
			// The local shift is undone only for real results, so the "no result" origin stays the
			// origin.
			if (Lineintersec.Equals(Point3d.Origin) == false)
			{
				Lineintersec = new Point3d(Lineintersec.X + origin, Lineintersec.Y + origin, 0);
			}
			return Lineintersec;
		}

		/// <summary>
		/// Schnittpunkt eines Gerade von Entity-Gerade bzw. Parallele oder Ortho der Entity-Gerade.
		/// </summary>
		/// <param name="pAlignmentEntity"></param>
		/// <param name="rStartE"></param>
		/// <param name="rEndE"></param>
		/// <returns></returns>
		public static Point3d GetIntersection(AlignmentEntity pAlignmentEntity, Point3d rStartE, Point3d rEndE)
		{
			// Intersects the infinite line through rStartE and rEndE with a line or arc entity,
			// keeping only points that lie on the entity. The origin means no intersection. The
			// local shift is derived from rStartE alone and applied to both points.
			double origin = 0;
			double minpoint = Math.Min(rStartE.X, rStartE.Y);
			if (minpoint > 10000.0)
			{
				origin = Math.Floor(minpoint / 10000) * 10000;
			}
			Point3d oPoint = new Point3d(rStartE.X - origin, rStartE.Y - origin, 0);
			Point3d oPoint1 = new Point3d(rEndE.X - origin, rEndE.Y - origin, 0);
			Point3d Lineintersec = Point3d.Origin;
			double accuracy = 0.00001;

			if (pAlignmentEntity.EntityType.Equals(AlignmentEntityType.Line) == true)
			{
				Point3d StartPoint = new Point3d(((AlignmentLine)pAlignmentEntity).StartPoint.X - origin,
				((AlignmentLine)pAlignmentEntity).StartPoint.Y - origin, 0);
				Point3d EndPoint = new Point3d(((AlignmentLine)pAlignmentEntity).EndPoint.X - origin,
				  ((AlignmentLine)pAlignmentEntity).EndPoint.Y - origin, 0);
				double Xpt;
				double Ypt;

				// A vertical input line fixes X at the input X, and Y comes from the entity's line
				// equation. When the entity is also vertical, the origin is returned.
				if (Math.Abs(oPoint.X - oPoint1.X) <= accuracy)                  //parallel  zur y-Achse
				{
					if (Math.Abs(StartPoint.X - EndPoint.X) <= accuracy)
					{
						return Point3d.Origin;
					}
					double Steigungg = (StartPoint.Y - EndPoint.Y) / (StartPoint.X - EndPoint.X);
					double b = StartPoint.Y - Steigungg * StartPoint.X;
					Xpt = oPoint[0];
					Ypt = Steigungg * Xpt + b;
				}
				else                                                            //nicht parallel  zur y-Achse
				{
					double Steigungg = (oPoint.Y - oPoint1.Y) / (oPoint.X - oPoint1.X);
					if (Math.Abs(StartPoint.X - EndPoint.X) < accuracy)			// Problem von Autocad-Methode Intersect wenn Gerade parallel zur y-Achse vorhanden ist.
					{
						Steigungg = (oPoint.Y - oPoint1.Y) / (oPoint.X - oPoint1.X);
						double b = oPoint.Y - Steigungg * oPoint.X;
						Xpt = StartPoint.X;
						Ypt = Steigungg * Xpt + b;
					}
					else
					{
						double Steigungtrasse1 = (StartPoint.Y - EndPoint.Y) / (StartPoint.X - EndPoint.X);
						if (Math.Abs(Steigungg - Steigungtrasse1) <= accuracy)          //Parallel wenn gleiches Steigung
						{
							return Point3d.Origin;
						}

						double b2 = oPoint.Y - Steigungg * oPoint.X;
						double b1 = StartPoint.Y - Steigungtrasse1 * StartPoint.X;
						Xpt = (b1 - b2) / (Steigungg - Steigungtrasse1);
						Ypt = Steigungg * Xpt + b2;

					}
				}
				Lineintersec = new Point3d(Xpt, Ypt, 0);
				// Unlike the single-point overload, a crossing outside the entity segment gives
				// the origin, and no end point is substituted.
				if (IsOnLineLine(Lineintersec, StartPoint, EndPoint) == false)
				{
					Lineintersec = Point3d.Origin;
				}
			}

			if (pAlignmentEntity.EntityType.Equals(AlignmentEntityType.Arc) == true)
			{
				Point3d centerStartpoint = new Point3d(((AlignmentArc)pAlignmentEntity).CenterPoint.X - origin,
				((AlignmentArc)pAlignmentEntity).CenterPoint.Y - origin, 0);
				Point3d arcstartpoint = new Point3d(((AlignmentArc)pAlignmentEntity).StartPoint.X - origin,
				((AlignmentArc)pAlignmentEntity).StartPoint.Y - origin, 0);
				Point3d arcendpoint = new Point3d(((AlignmentArc)pAlignmentEntity).EndPoint.X - origin,
				((AlignmentArc)pAlignmentEntity).EndPoint.Y - origin, 0);
				bool clockwise = ((AlignmentArc)pAlignmentEntity).Clockwise;

				double radius = MathFunctions.Distance2D(centerStartpoint, arcstartpoint);
				Vector3d rotationaxis = new Vector3d(0, 0, 1);
				double Lineciantangle;

				// Both input points are rotated about the arc centre by minus the line's direction
				// angle. The input line then becomes horizontal at y = oPoint.Y, and the crossings
				// are centre.X ± sqrt(r² − dy²).
				double angle1 = MathFunctions.GetAngle(oPoint, oPoint1);

				oPoint = oPoint.TransformBy(Matrix3d.Rotation(-angle1, rotationaxis, centerStartpoint));
				oPoint1 = oPoint1.TransformBy(Matrix3d.Rotation(-angle1, rotationaxis, centerStartpoint));

				// A line farther than radius + accuracy from the centre cannot meet the arc, so
				// the origin is returned.
				Lineciantangle = oPoint.Y;

				// does line intersect arc?
				if (Math.Abs(oPoint.Y - centerStartpoint.Y) > radius + accuracy)
				{
					return Point3d.Origin;
				}
				// Math.Max clamps a slightly negative root argument to 0, so a near-tangent line
				// within the tolerance yields the tangent point. Example: centre (0,0), radius 5
				// and a rotated line y = 3 give x = 4, so (4,3) is tested first.
				double Lineciantint = Math.Sqrt(Math.Max(Math.Pow(radius, 2) - Math.Pow(oPoint.Y - centerStartpoint.Y, 2), 0)) + centerStartpoint.X;
				Lineintersec = new Point3d(Lineciantint, Lineciantangle, 0);
				Lineintersec = Lineintersec.TransformBy(Matrix3d.Rotation(angle1, rotationaxis, centerStartpoint));

				// Each candidate is rotated back before the on-arc test. If the first fails, the
				// other root, for example (−4,3), is tried.
				if (IsOnLineArc(Lineintersec, arcstartpoint, arcendpoint, centerStartpoint, clockwise) == false)
				{
					Lineintersec = Point3d.Origin;
					double Lineciantint1 = -Math.Sqrt(Math.Max(Math.Pow(radius, 2) - Math.Pow(oPoint.Y - centerStartpoint.Y, 2), 0)) + centerStartpoint.X;
					// At a tangent, both roots are equal and the second test is skipped.
					if (Lineciantint1.Equals(Lineciantint) == false)
					{
						Lineintersec = new Point3d(Lineciantint1, Lineciantangle, 0);
						Lineintersec = Lineintersec.TransformBy(Matrix3d.Rotation(angle1, rotationaxis, centerStartpoint));
						if (IsOnLineArc(Lineintersec, arcstartpoint, arcendpoint, centerStartpoint, clockwise) == false)
						{

							Lineintersec = Point3d.Origin;
						}
					}
				}
			}
			if (Lineintersec.Equals(Point3d.Origin) == false)
			{
				Lineintersec = new Point3d(Lineintersec.X + origin, Lineintersec.Y + origin, 0);
			}
			return Lineintersec;
		}

		/// <summary>
		/// Test ob der Punkt auf dem Arc liegt
		/// </summary>
		/// <param name="point"></param>
		/// <param name="start"></param>
		/// <param name="end"></param>
		/// <param name="pArcC"></param>
		/// <param name="clockwise"></param>
		/// <returns></returns>
		public static bool IsOnLineArc(Point3d point, Point3d start, Point3d end, Point3d center, bool clockwise)
		{
			// Tests whether point lies on the arc from start to end around center, with a radius
			// tolerance of 0.001 and an angular tolerance of 0.001 radians at the ends. The radius
			// is taken from the centre to the end point.
			bool b = false;
			double anglestart = MathFunctions.GetAngle(center, start);
			double angleend = MathFunctions.GetAngle(center, end);
			double radiusend = MathFunctions.Distance2D(center, end);
			// A clockwise arc swaps its end angles so the sweep always runs counterclockwise from
			// anglestart to angleend.
			if (clockwise == true)
			{
				double angle = anglestart;
				anglestart = angleend;
				angleend = angle;
			}
			// A sweep crossing angle zero is unwrapped. Example: start 6.11 and end 0.17 become
			// 6.11 to 6.45, and a point at 0.09 is accepted through the +2π test below, since 0.09
			// + 2π ≈ 6.37.
			if (anglestart > angleend)
			{
				angleend = angleend + 2.0 * Math.PI;
			}
			double anglemittelpoint = MathFunctions.GetAngle(center, point);
			double radiusmittelpoint = MathFunctions.Distance2D(center, point);
			//nicht auf der Kreisbogenlinie
			if (Math.Abs(radiusend - radiusmittelpoint) > 0.001)
			{
				return false;
			}
			// Points within 0.001 radians of either end angle count as on the arc before the range
			// test.
			if (Math.Abs(anglestart - anglemittelpoint) < 0.001)
			{
				return true;
			}
			if (Math.Abs(angleend - anglemittelpoint) < 0.001)
			{
				return true;
			}
			if (Math.Abs(angleend - (anglemittelpoint + 2.0 * Math.PI)) < 0.001)
			{
				return true;
			}

			// The range test first uses the raw angle and then the angle plus 2π, covering both
			// sides of the zero crossing.
			if (anglemittelpoint >= anglestart && anglemittelpoint <= angleend)
			{
				return true;
			}

			if (anglemittelpoint + 2.0 * Math.PI >= anglestart && anglemittelpoint + 2.0 * Math.PI <= angleend)
			{
				return true;
			}
			return b;
		}

		/// <summary>
		/// Test ob der punkt auf der Linie liegt.
		/// </summary>
		/// <param name="pArcC"></param>
		/// <param name="start"></param>
		/// <param name="end"></param>
		/// <returns></returns>
		public static bool IsOnLineLine(Point3d pArcC, Point3d start, Point3d end)
		{
			// Only X and Y count; the Z terms are zero. A point lies on the segment when the two
			// partial distances add up to the full length within 0.001. Example: start (0,0) and
			// end (10,0): (4,0) gives 10 − 4 − 6 = 0, which is true; (4,1) gives 10 − 4.123 −
			// 6.083 ≈ −0.206, which is false.
			double landing = Math.Sqrt(Math.Pow(start.X - end.X, 2) + Math.Pow(start.Y - end.Y, 2) + Math.Pow(0 - 0, 2));

			double abflug = Math.Sqrt(Math.Pow(start.X - pArcC.X, 2) + Math.Pow(start.Y - pArcC.Y, 2) + Math.Pow(0 - 0, 2));

			double landung_verbunden = Math.Sqrt(Math.Pow(pArcC.X - end.X, 2) + Math.Pow(pArcC.Y - end.Y, 2) + Math.Pow(0 - 0, 2));

			if (Math.Abs(landing - abflug - landung_verbunden) < 0.001)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		///  Methode um die der Entity auf der Trasse zu finden indem es die am nächsten liegenden 
		///  Punkt links senkrecht zur Trasse erstellt. Am nächsten Punkt ist der angegebenen Entity aktuell.
		/// </summary>
		/// <param name="oAlignment"></param>
		/// <param name="oPoint"></param>
		/// <param name="dStation"></param>
		/// <returns></returns>
		public static AlignmentEntity GetStationOnAligment(Autodesk.Civil.DatabaseServices.Alignment oAlignment, Point3d oPoint, ref double dStation)
		{
			// Returns the first line or arc in collection order whose unextended closest point
			// lies within 0.01 of oPoint, and sets dStation from that point. If no entity is that
			// close, it returns null and dStation is unchanged, so oPoint must already lie on the
			// alignment.
			AlignmentEntity oAligmentEntity = null;

			double AngleAlignment = 0;

			for (int i = 0; i < oAlignment.Entities.Count; i++)
			{
				AlignmentEntity aligmententity = oAlignment.Entities[i];

				if (aligmententity.EntityType.Equals(AlignmentEntityType.Line) == true)
				{
					Line Linie = GetLineEntity(aligmententity);

					// Line and arc entities are turned into temporary AutoCAD entities, measured,
					// and then handed to Delete_Entity before the method returns.
					Point3d pIntersection = Linie.GetClosestPointTo(oPoint, false);
					if (MathFunctions.Distance2D(pIntersection, oPoint) < 0.01)
					{
						oAlignment.StationOffset(pIntersection.X, pIntersection.Y, ref dStation, ref AngleAlignment);
						oAligmentEntity = aligmententity;
					}
					AutoCADFunctions.Delete_Entity(Linie);
					if (oAligmentEntity != null)
					{
						return oAligmentEntity;
					}
				}
				if (aligmententity.EntityType.Equals(AlignmentEntityType.Arc) == true)
				{
					Arc Bogenlinie = GetArcEntity(aligmententity);
					Point3d pIntersection = Bogenlinie.GetClosestPointTo(oPoint, false);
					if (MathFunctions.Distance2D(pIntersection, oPoint) < 0.01)
					{
						oAlignment.StationOffset(pIntersection.X, pIntersection.Y, ref dStation, ref AngleAlignment);
						oAligmentEntity = aligmententity;
					}
					AutoCADFunctions.Delete_Entity(Bogenlinie);
					if (oAligmentEntity != null)
					{
						return oAligmentEntity;
					}
				}
			}
			return oAligmentEntity;
		}
		/// <summary>
		/// Methode gibt Schnittpunkt zweichen zwei Enteties zurück i nullpunkt wenn kein Schnittpunkt vorhanden ist.
		/// </summary>
		/// <param name="Line1"></param>
		/// <param name="Line2"></param>
		/// <returns></returns>
		public static Point3d GetIntersectionPoint(AlignmentEntity Line1, AlignmentEntity Line2, Intersect intersecttyp = Intersect.ExtendBoth)
		{
			// Converts both alignment entities to temporary Line or Arc entities and returns the
			// first point reported by IntersectWith, or the origin when there is none. With the
			// default ExtendBoth, lines are extended and arcs count as full circles, so the point
			// may lie off both segments.
			Point3d pIntersect = Point3d.Origin;

			Db.Entity entity1 = null;
			Db.Entity entity2 = null;

			// GetLineEntity gives null for non-line entities, so the arc conversion is tried next.
			// Any other entity type leaves null, and the origin is returned.
			entity1 = GetLineEntity(Line1);
			entity2 = GetLineEntity(Line2);

			if (entity1 == null)
			{
				entity1 = GetArcEntity(Line1);
			}
			if (entity2 == null)
			{
				entity2 = GetArcEntity(Line2);
			}
			if ((entity1 == null) || (entity2 == null))
			{
				AutoCADFunctions.Delete_Entity(entity1);
				AutoCADFunctions.Delete_Entity(entity2);
				return pIntersect;
			}

			Point3dCollection lPoints = new Point3dCollection();
			IntPtr lpPointer = IntPtr.Zero;
			IntPtr lpPointer1 = IntPtr.Zero;

			// No graphics-system markers are used, so IntPtr.Zero is passed for both.
			entity1.IntersectWith(entity2, intersecttyp, lPoints, lpPointer, lpPointer1);
			AutoCADFunctions.Delete_Entity(entity1);
			AutoCADFunctions.Delete_Entity(entity2);

			// When several intersection points exist, the first reported one is kept.
			if (lPoints.Count > 0)
			{
				pIntersect = lPoints[0];
				if (lPoints.Count > 1)
				{
					pIntersect = lPoints[0];
				}
			}
			return pIntersect;
		}

		/// <summary>
		/// Schnittpunkt zwischen Entity und die Gerade
		/// </summary>
		/// <param name="Line1"></param>
		/// <param name="line"></param>
		/// <returns></returns>
		public static Point3d GetIntersectionPointWithLine(AlignmentEntity Line1, Curve line, Intersect intersecttyp = Intersect.ExtendBoth)
		{
			// Works like the entity-pair overload, but the second operand is the caller's own
			// curve. Only the temporary entity built from Line1 is handed to Delete_Entity.
			Point3d pIntersect = Point3d.Origin;

			Db.Entity entity1 = null;

			entity1 = GetLineEntity(Line1);

			if (entity1 == null)
			{
				entity1 = GetArcEntity(Line1);
			}

			if ((entity1 == null) || (line == null))
			{
				AutoCADFunctions.Delete_Entity(entity1);
				return pIntersect;
			}

			Point3dCollection lPoints = new Point3dCollection();
			IntPtr lpPointer = IntPtr.Zero;
			IntPtr lpPointer1 = IntPtr.Zero;
			entity1.IntersectWith(line, intersecttyp, lPoints, lpPointer, lpPointer1);

			AutoCADFunctions.Delete_Entity(entity1);

			if (lPoints.Count > 0)
			{
				pIntersect = lPoints[0];
				if (lPoints.Count > 1)
				{
					pIntersect = lPoints[0];
				}
			}
			return pIntersect;
		}

		public static Point3d GetIntersectionPointWithCurve(AlignmentEntity Line1, Curve line, Point3d closestpoint)
		{
			// Always intersects with both operands extended. When several points exist, it picks
			// the one nearest to closestpoint. Example: hits (0,5) and (8,5) with closestpoint
			// (7,4) give (8,5).
			Point3d pIntersect = Point3d.Origin;

			Db.Entity entity1 = null;

			entity1 = GetLineEntity(Line1);

			if (entity1 == null)
			{
				entity1 = GetArcEntity(Line1);
			}

			if ((entity1 == null) || (line == null))
			{
				AutoCADFunctions.Delete_Entity(entity1);
				return pIntersect;
			}

			Point3dCollection lPoints = new Point3dCollection();
			IntPtr lpPointer = IntPtr.Zero;
			IntPtr lpPointer1 = IntPtr.Zero;
			entity1.IntersectWith(line, Intersect.ExtendBoth, lPoints, lpPointer, lpPointer1);

			AutoCADFunctions.Delete_Entity(entity1);

			if (lPoints.Count > 0)
			{
				pIntersect = lPoints[0];
				if (lPoints.Count > 1)
				{
					double dist = MathFunctions.Distance2D(pIntersect, closestpoint);
					for (int i = 1; i < lPoints.Count; i++)
					{
						if (MathFunctions.Distance2D(lPoints[i], closestpoint) < dist)
						{
							pIntersect = lPoints[i];
							dist = MathFunctions.Distance2D(pIntersect, closestpoint);
						}
					}
				}
			}
			return pIntersect;
		}

		public static Arc GetArcEntity(AlignmentEntity arc)
		{
			// Builds a temporary AutoCAD Arc from the centre, the radius measured to the start
			// point, and the start and end angles, with Z flattened to 0. It returns null for null
			// or non-arc input.
			Arc Bogenlinie = null;
			if (arc != null)
			{
				if (arc.EntityType.Equals(AlignmentEntityType.Arc) == true)
				{
					Point3d centerStartpoint = new Point3d(((AlignmentArc)arc).CenterPoint.X,
					((AlignmentArc)arc).CenterPoint.Y, 0);
					Point3d arcstartpoint = new Point3d(((AlignmentArc)arc).StartPoint.X,
					((AlignmentArc)arc).StartPoint.Y, 0);
					Point3d arcendpoint = new Point3d(((AlignmentArc)arc).EndPoint.X,
					((AlignmentArc)arc).EndPoint.Y, 0);

					double anglestart = MathFunctions.GetAngle(centerStartpoint, arcstartpoint);
					double angleend = MathFunctions.GetAngle(centerStartpoint, arcendpoint);
					// An AutoCAD Arc always runs counterclockwise, so a clockwise alignment arc
					// swaps its angles to cover the same span.
					if (((AlignmentArc)arc).Clockwise == true)
					{
						double angle = anglestart;
						anglestart = angleend;
						angleend = angle;
					}
					double radius = MathFunctions.Distance2D(centerStartpoint, arcstartpoint);
					Bogenlinie = AutoCADFunctions.CreateArc(centerStartpoint, radius, anglestart, angleend, "0", 0, string.Empty);

				}
			}
			return Bogenlinie;
		}

		/// <summary>
		/// Liefert die Gerade aus der Alignmentune zurück
		/// </summary>
		/// <param name="Line"></param>
		/// <returns></returns>
		public static Line GetLineEntity(AlignmentEntity Line)
		{
			// Returns a temporary AutoCAD Line between the entity's end points with Z set to 0, or
			// null for null or non-line input. The caller is expected to dispose of it through
			// Delete_Entity, as the callers in this class do.
			Line Linie = null;
			if (Line != null)
			{
				if (Line.EntityType.Equals(AlignmentEntityType.Line) == true)
				{
					Point3d Startpunkt = new Point3d(((AlignmentLine)Line).StartPoint.X,
					((AlignmentLine)Line).StartPoint.Y, 0);
					Point3d Endpunkt = new Point3d(((AlignmentLine)Line).EndPoint.X,
					  ((AlignmentLine)Line).EndPoint.Y, 0);
					Linie = AutoCADFunctions.CreateLine(Startpunkt, Endpunkt, "0", 0, string.Empty, LineWeight.ByLineWeightDefault);
				}
			}
			return Linie;
		}

		/// <summary>
		/// Schnittpunkt zwischen zwei Alignments finden, wenn kein Schnittpunkt vorhanden ist wird Nullpoint zurückgegeben
		/// </summary>
		/// <param name="oSel1"></param>
		/// <param name="oSel2"></param>
		/// <param name="oAligmentEntity1"></param>
		/// <param name="oAligmentEntity2"></param>
		/// <returns></returns>
		public static Point3d GetIntersectionPoint3D(Alignment oAlignment1, Alignment oAlignment2, ref AlignmentEntity oAligmentEntity1, ref AlignmentEntity oAligmentEntity2)
		{
			// A 2D origin result, meaning no intersection, becomes the 3D origin; any other point
			// gets Z = 0.
			Point2d pIntersect = GetIntersectionPoint(oAlignment1, oAlignment2, ref oAligmentEntity1, ref oAligmentEntity2);

			if (pIntersect.Equals(Point2d.Origin) == true)
			{
				return Point3d.Origin;
			}
			Point3d intersectionpoint = new Point3d(pIntersect.X, pIntersect.Y, 0);
			return intersectionpoint;
		}

		/// <summary>
		/// Schnittpunkt zwischen zwei Alignments finden, wenn kein Schnittpunkt vorhanden ist wird Nullpoint zurückgegeben
		/// </summary>
		/// <param name="oSel1"></param>
		/// <param name="oSel2"></param>
		/// <param name="oAligmentEntity1"></param>
		/// <param name="oAligmentEntity2"></param>
		/// <returns></returns>
		public static Point2d GetIntersectionPoint(Alignment oAlignment1, Alignment oAlignment2, ref AlignmentEntity oAligmentEntity1, ref AlignmentEntity oAligmentEntity2)
		{
			// Tests every line or arc of the first alignment against every line or arc of the
			// second, using extended intersection, and returns the first accepted point. Both ref
			// entities are set only when a point is returned; otherwise they keep their incoming
			// values and the origin is returned.
			Point2d pIntersect = Point2d.Origin;
			AlignmentEntity oAligmentEntity13 = null;
			AlignmentEntity oAligmentEntity24 = null;

			foreach (AlignmentEntity alignmentEntityA in oAlignment1.Entities)
			{
				AlignmentEntity oAligmentEntity11;
				try
				{
					oAligmentEntity11 = alignmentEntityA;
					if (oAligmentEntity11.EntityType.Equals(AlignmentEntityType.Line) == false
						&& oAligmentEntity11.EntityType.Equals(AlignmentEntityType.Arc) == false)
					{
						continue;
					}

					// The original Civil entities are kept so that IsOnLine can test the candidate
					// against the real entities rather than the temporary AutoCAD copies.
					oAligmentEntity13 = alignmentEntityA;
					Db.Entity entity11 = GetLineEntity(oAligmentEntity11);

					Point3d Startpoint11;
					Point3d Endpoint11;

					// The end points are read from the temporary entity; for a clockwise arc they
					// come from the counterclockwise AutoCAD arc.
					if (entity11 != null)
					{
						Startpoint11 = ((Line)entity11).StartPoint;
						Endpoint11 = ((Line)entity11).EndPoint;
					}
					else
					{
						entity11 = GetArcEntity(oAligmentEntity11);
						if (entity11 != null)
						{
							Startpoint11 = ((Arc)entity11).StartPoint;
							Endpoint11 = ((Arc)entity11).EndPoint;
						}
						else
						{
							continue;
						}
					}

					foreach (AlignmentEntity alignmentEntityB in oAlignment2.Entities)
					{
						AlignmentEntity oAligmentEntity22;
						try
						{
							oAligmentEntity22 = alignmentEntityB;
							if (oAligmentEntity22.EntityType.Equals(AlignmentEntityType.Line) == false
							  && oAligmentEntity22.EntityType.Equals(AlignmentEntityType.Arc) == false)
							{
								continue;
							}

							oAligmentEntity24 = alignmentEntityB;

							Db.Entity entity22 = GetLineEntity(oAligmentEntity22);

							Point3d Startpoint22, Endpoint22;

							if (entity22 != null)
							{
								Startpoint22 = ((Line)entity22).StartPoint;
								Endpoint22 = ((Line)entity22).EndPoint;
							}
							else
							{
								entity22 = GetArcEntity(oAligmentEntity22);
								if (entity22 != null)
								{
									Startpoint22 = ((Arc)entity22).StartPoint;
									Endpoint22 = ((Arc)entity22).EndPoint;
								}
								else
								{
									continue;
								}
							}

							if ((entity11 == null) || (entity22 == null))
							{
								AutoCADFunctions.Delete_Entity(entity22);
								continue;
							}

							Point3dCollection lPoints = new Point3dCollection();
							IntPtr lpPointer = IntPtr.Zero;
							IntPtr lpPointer1 = IntPtr.Zero;
							// Extended intersection can report points off both segments, so each
							// point is filtered below.
							entity11.IntersectWith(entity22, Intersect.ExtendBoth, lPoints, lpPointer, lpPointer1);
							// The inner helper entity entity22 is deleted here; the outer one,
							// entity11, is deleted once all pairs for it are tested.
							AutoCADFunctions.Delete_Entity(entity22);
							if (lPoints.Count <= 0)
							{
								continue;
							}
							for (int m = 0; m < lPoints.Count; m++)
							{
								Point2d pIntercestpoint = new Point2d(lPoints[m].X, lPoints[m].Y);
								// Because && binds tighter than ||, a point within 0.01 of any of
								// the four end points is accepted by itself; otherwise it must lie
								// on both entities according to IsOnLine.
								if ((MathFunctions.Distance2D(lPoints[m], Startpoint11) < 0.01 || MathFunctions.Distance2D(lPoints[m], Endpoint11) < 0.01
								  || MathFunctions.Distance2D(lPoints[m], Startpoint22) < 0.01 || MathFunctions.Distance2D(lPoints[m], Endpoint22) < 0.01)
								  || IsOnLine(pIntercestpoint, oAligmentEntity13) == true && IsOnLine(pIntercestpoint, oAligmentEntity24) == true)
								{
									oAligmentEntity1 = oAligmentEntity13;
									oAligmentEntity2 = oAligmentEntity24;
									AutoCADFunctions.Delete_Entity(entity11);
									return pIntercestpoint;
								}
							}
						}
						catch
						{
						}
					}
					AutoCADFunctions.Delete_Entity(entity11);
				}
				catch
				{
				}
			}
			// An exception for one pair or one outer entity is swallowed, and the scan continues
			// with the next.
			return Point2d.Origin;
		}

		/// <summary>
		/// Schnittpunkt zwischen Alignment und Kurve finden, wenn kein Schnittpunkt vorhanden ist wird Nullpoint zurückgegeben
		/// </summary>
		/// <param name="oAlignment1"></param>
		/// <param name="line"></param>
		/// <returns></returns>
		public static Point3d GetIntersectionWithLine(Alignment oAlignment1, Curve line)
		{
			// Returns the first intersection, in the alignment's entity order, between a line or
			// arc entity and the curve, with the intersection limited to both operands. The origin
			// means no entity meets the curve.
			Point2d pIntersect = Point2d.Origin;
			AlignmentEntity oAligmentEntity13 = null;
			AlignmentEntity oAligmentEntity24 = null;
			Point3d Startpoint11 = Point3d.Origin;
			Point3d Endpoint11 = Point3d.Origin;
			Point3d Startpoint22;
			Point3d Endpoint22;

			foreach (AlignmentEntity alignemntEntity in oAlignment1.Entities)
			{
				AlignmentEntity oAligmentEntity11;
				try
				{
					oAligmentEntity11 = alignemntEntity;

					if (oAligmentEntity11.EntityType.Equals(AlignmentEntityType.Line) == false
						&& oAligmentEntity11.EntityType.Equals(AlignmentEntityType.Arc) == false)
					{
						continue;
					}

					if (GetStartEndPoint(oAligmentEntity11, ref Startpoint11, ref Endpoint11) == false)
					{
						return Point3d.Origin;
					}

					// The first entity with any hit wins; hits on later entities are not compared.
					Point3d intersectionpoint = GetIntersectionPointWithLine(oAligmentEntity11, line, Intersect.OnBothOperands);
					if (intersectionpoint.Equals(Point3d.Origin) == false)
					{
						return intersectionpoint;
					}
				}
				catch
				{
				}
			}
			return Point3d.Origin;
		}

		/// <summary>
		/// Schnittpunkt zwischen Alignment und Kurve finden, wenn kein Schnittpunkt vorhanden ist wird Nullpoint zurückgegeben
		/// </summary>
		/// <param name="oAlignment1"></param>
		/// <param name="line"></param>
		/// <param name="closestpoint"></param>
		/// <returns></returns>
		public static Point3d GetIntersectionWithCurve(Alignment oAlignment1, Curve line, Point3d closestpoint)
		{
			// For each line or arc in order, the intersection point nearest to closestpoint is
			// computed, and the first entity with any hit wins. Because the intersection is
			// extended, the hit may lie on an entity's extension rather than on the entity itself.
			Point2d pIntersect = Point2d.Origin;
			AlignmentEntity oAligmentEntity13 = null;
			AlignmentEntity oAligmentEntity24 = null;
			Point3d Startpoint11 = Point3d.Origin;
			Point3d Endpoint11 = Point3d.Origin;
			Point3d Startpoint22;
			Point3d Endpoint22;

			foreach (AlignmentEntity alignmentEntity in oAlignment1.Entities)
			{
				AlignmentEntity oAligmentEntity11;
				try
				{
					oAligmentEntity11 = alignmentEntity;
					if (oAligmentEntity11.EntityType.Equals(AlignmentEntityType.Line) == false
						&& oAligmentEntity11.EntityType.Equals(AlignmentEntityType.Arc) == false)
					{
						continue;
					}

					if (GetStartEndPoint(oAligmentEntity11, ref Startpoint11, ref Endpoint11) == false)
					{
						return Point3d.Origin;
					}

					Point3d intersectionpoint = GetIntersectionPointWithCurve(oAligmentEntity11, line, closestpoint);
					if (intersectionpoint.Equals(Point3d.Origin) == false)
					{
						return intersectionpoint;
					}
				}
				catch
				{
				}
			}
			return Point3d.Origin;
		}

		/// <summary>
		/// Ermittlung ob der Schnittpunkt auf der Alignmenteetity liegt
		/// </summary>
		/// <param name="pIntersect"></param>
		/// <param name="oLine"></param>
		/// <returns></returns>
		public static bool IsOnLine(Gt.Point2d pIntersect, Autodesk.Civil.DatabaseServices.AlignmentEntity oLine)
		{
			// A line accepts points whose partial distances add up to its length within 0.01. An
			// arc uses the same angular test as IsOnLineArc, but with a tolerance of 0.1 for both
			// radius and angle, about 5.7°, so points slightly past an arc end still count.
			double distance;

			if (oLine.EntityType.Equals(AlignmentEntityType.Line) == true)
			{
				distance = MathFunctions.Distance2D(((AlignmentLine)oLine).StartPoint, ((AlignmentLine)oLine).EndPoint);
				if (Math.Abs(distance - MathFunctions.Distance2D(((AlignmentLine)oLine).StartPoint, pIntersect) - MathFunctions.Distance2D(pIntersect, ((AlignmentLine)oLine).EndPoint)) < 0.01)
				{
					return true;
				}
			}

			// The radius is measured from the centre to the end point; Clockwise swaps the end
			// angles so the sweep runs counterclockwise.
			if (oLine.EntityType.Equals(AlignmentEntityType.Arc) == true)
			{
				double startWinkel = MathFunctions.GetAngle2D(((AlignmentArc)oLine).CenterPoint, ((AlignmentArc)oLine).StartPoint);
				double endWinkel = MathFunctions.GetAngle2D(((AlignmentArc)oLine).CenterPoint, ((AlignmentArc)oLine).EndPoint);
				double centerStartpointdistance = MathFunctions.Distance2D(((AlignmentArc)oLine).CenterPoint, ((AlignmentArc)oLine).EndPoint);
				if (((AlignmentArc)oLine).Clockwise == true)
				{
					double angle = startWinkel;
					startWinkel = endWinkel;
					endWinkel = angle;
				}
				// A sweep that crosses angle zero is unwrapped by adding 2π to the end angle, as
				// in IsOnLineArc.
				if (startWinkel > endWinkel)
				{
					endWinkel = endWinkel + 2.0 * Math.PI;
				}
				double anglemittelpoint = MathFunctions.GetAngle2D(((AlignmentArc)oLine).CenterPoint, pIntersect);
				double centermittelpointdistance = MathFunctions.Distance2D(((AlignmentArc)oLine).CenterPoint, pIntersect);

				//nicht auf der Kreisbogenlinie
				if (Math.Abs(centerStartpointdistance - centermittelpointdistance) > 0.1)
				{
					return false;
				}
				if (Math.Abs(startWinkel - anglemittelpoint) < 0.1)
				{
					return true;
				}
				if (Math.Abs(endWinkel - anglemittelpoint) < 0.1)
				{
					return true;
				}
				if (Math.Abs(endWinkel - (anglemittelpoint + 2.0 * Math.PI)) < 0.1)
				{
					return true;
				}

				if (anglemittelpoint >= startWinkel && anglemittelpoint <= endWinkel)
				{
					return true;
				}

				if (anglemittelpoint + 2.0 * Math.PI >= startWinkel && anglemittelpoint + 2.0 * Math.PI <= endWinkel)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gibt Linie oder Kreisbogen  von angegebene Trasse wieder, welche mitlers Schnittpunktepruft dem Punkt am Nächsten ist.
		/// </summary>
		/// <param name="oAlignment"></param>
		/// <param name="oPoint"></param>
		/// <returns></returns>
		public static AlignmentEntity GetClosestLine(Autodesk.Civil.DatabaseServices.Alignment oAlignment, Point3d oPoint)
		{
			// Returns the line or arc whose extended closest point lies nearest to oPoint,
			// provided it is under 100 units away; otherwise it returns null. Extension means
			// lines count as infinite and arcs as full circles. Example: distances 120, 30 and 45
			// select the second entity.
			AlignmentEntity oAligmentEntity = null;

			double distance;
			double distancetemp = 1e+32;

			for (int i = 0; i < oAlignment.Entities.Count; i++)
			{
				AlignmentEntity aligmententity = oAlignment.Entities[i];

				if (aligmententity.EntityType.Equals(AlignmentEntityType.Line))
				{
					Line Linie = GetLineEntity(aligmententity);
					Point3d pIntersection = Linie.GetClosestPointTo(oPoint, true);
					distance = MathFunctions.Distance2D(pIntersection, oPoint);
					if (distance < distancetemp && distance < 100)
					{
						oAligmentEntity = aligmententity;
						distancetemp = distance;
					}
					AutoCADFunctions.Delete_Entity(Linie);
				}
				if (aligmententity.EntityType.Equals(AlignmentEntityType.Arc))
				{
					Arc Bogenlinie = GetArcEntity(aligmententity);
					Point3d pIntersection = Bogenlinie.GetClosestPointTo(oPoint, true);
					distance = MathFunctions.Distance2D(pIntersection, oPoint);
					if (distance < distancetemp && distance < 100)
					{
						oAligmentEntity = aligmententity;
						distancetemp = distance;
					}
					AutoCADFunctions.Delete_Entity(Bogenlinie);
				}
			}
			return oAligmentEntity;
		}

		/// <summary>
		/// Gibt Startpunkt und Endpunkt der angegeben Alignmenttrasse zurück
		/// </summary>
		/// <param name="oAligmentEntity"></param>
		/// <param name="oAlignment"></param>
		/// <param name="StartPoint"></param>
		/// <param name="EndPoint"></param>
		/// <returns></returns>
		public static bool GetStartEndPoint(AlignmentEntity oAligmentEntity, ref Point2d StartPoint, ref Point2d EndPoint)
		{
			// Lines and arcs return their 2D end points and true; any other type returns false and
			// leaves both refs unchanged.
			if (oAligmentEntity.EntityType.Equals(AlignmentEntityType.Line))
			{
				StartPoint = ((AlignmentLine)oAligmentEntity).StartPoint;
				EndPoint = ((AlignmentLine)oAligmentEntity).EndPoint;
				return true;
			}
			else if (oAligmentEntity.EntityType.Equals(AlignmentEntityType.Arc))
			{
				StartPoint = ((AlignmentArc)oAligmentEntity).StartPoint;
				EndPoint = ((AlignmentArc)oAligmentEntity).EndPoint;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gibt Startpunkt und Endpunkt der angegeben Alignmenttrasse zurück
		/// </summary>
		/// <param name="oAligmentEntity"></param>
		/// <param name="oAlignment"></param>
		/// <param name="StartPoint"></param>
		/// <param name="EndPoint"></param>
		/// <returns></returns>
		public static bool GetStartEndPoint(AlignmentEntity oAligmentEntity, ref Point3d StartPoint, ref Point3d EndPoint)
		{
			// On success the 2D points are lifted to Z = 0. On failure the caller's 3D points are
			// not touched.
			Point2d p1 = Point2d.Origin;
			Point2d p2 = Point2d.Origin;
			if (GetStartEndPoint(oAligmentEntity, ref p1, ref p2) == false)
			{
				return false;
			}
			EndPoint = new Point3d(p2.X, p2.Y, 0);
			StartPoint = new Point3d(p1.X, p1.Y, 0);
			return true;
		}


		/// <summary>
		/// Richtung der Entity am Schnittpunkt ermitteln, die zum Zielpunkt zeigt
		/// </summary>
		/// <param name="alignmentEntity"></param>
		/// <param name="intersection"></param>
		/// <param name="targetpoint"></param>
		/// <returns></returns>
		public static double GetDirectionFromPoint(AlignmentEntity alignmentEntity, Point2d intersection, Point3d targetpoint)
		{
			// A line offers its two directions along the line; an arc offers the two tangent
			// directions, radial ±90°, at the intersection. Probes 50 units out in each direction
			// decide which one lies closer to targetpoint. Any other entity type returns 0.
			double angle = 0;
			double angle1 = 0;
			switch (alignmentEntity.EntityType)
			{
				case AlignmentEntityType.Line:
					angle = MathFunctions.GetAngle2D(((AlignmentLine)alignmentEntity).StartPoint, ((AlignmentLine)alignmentEntity).EndPoint);
					angle1 = MathFunctions.GetAngle2D(((AlignmentLine)alignmentEntity).EndPoint, ((AlignmentLine)alignmentEntity).StartPoint);
					break;
				case AlignmentEntityType.Arc:
					angle = MathFunctions.GetAngle2D(((AlignmentArc)alignmentEntity).CenterPoint, intersection) + 0.5 * Math.PI;
					angle1 = MathFunctions.GetAngle2D(((AlignmentArc)alignmentEntity).CenterPoint, intersection) - 0.5 * Math.PI;
					break;
			}

			Point3d p1 = new Point3d(intersection.X + Math.Cos(angle) * 50, intersection.Y + Math.Sin(angle) * 50, 0);
			Point3d p2 = new Point3d(intersection.X + Math.Cos(angle1) * 50, intersection.Y + Math.Sin(angle1) * 50, 0);
			// Example: line (0,0)–(10,0), intersection (5,0) and target (100,3) give probes (55,0)
			// and (−45,0), so the start-to-end direction is returned.
			if (MathFunctions.Distance2D(p1, targetpoint) < MathFunctions.Distance2D(p2, targetpoint))
			{
				return angle;
			}
			return angle1;
		}

		/// <summary>
		/// Assemblies von .de-Ordner in Zeichnung einfügen wenn staus nicht zutrifft.
		/// Wenn die Assemblies nicht im .de-Ordner liegen bzw. noch nicht importiert worden sind.
		/// </summary>
		/// <param name="sName"></param>
		/// <param name="sPath"></param>
		/// <param name="point"></param>
		public static bool InsertAssemblyDwg(string sName, string sPath, Point3d point)
		{
			// sPath is concatenated directly with the name, so it must end with a directory
			// separator, as PathDE's result does. The method returns false for a missing file or a
			// failed import, and true when the assembly already exists or was imported.
			string sDWG = sPath + sName + ".DWG";
			if (File.Exists(sDWG) == false)
			{
				return false;
			}
			bool found = false;
			using (Autodesk.AutoCAD.DatabaseServices.Transaction t1 = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
			{
				// Assemblies are matched by exact, case-sensitive name.
				foreach (ObjectId ob in CivilApp.ActiveDocument.AssemblyCollection)
				{
					if ((t1.GetObject(ob, OpenMode.ForRead) as Assembly).Name.Equals(sName) == true)
					{
						found = true;
						break;
					}
				}
				t1.Commit();
			}
			if (found == false)
			{
				double scale = 1.0;
				Database dbAssembly = new Database(false, true);
				try
				{
					dbAssembly.ReadDwgFile(sDWG, System.IO.FileShare.Read, true, string.Empty);

					// Objekt in aktuelle Zeichnung einfügen
					Matrix3d acMatr = Matrix3d.Identity;
					acMatr = acMatr * Matrix3d.Scaling(scale, Point3d.Origin);
					AcApp.DocumentManager.MdiActiveDocument.Database.Insert(acMatr, dbAssembly, true);

					// The position is set in a second transaction after the insert. It applies to
					// the first assembly with the given name, which is moved to point.
					using (Autodesk.AutoCAD.DatabaseServices.Transaction t1 = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
					{
						//Position des eingefügten Assemblies setzen
						foreach (ObjectId ob in CivilApp.ActiveDocument.AssemblyCollection)
						{
							Assembly assembly = t1.GetObject(ob, OpenMode.ForWrite) as Assembly;
							if (assembly.Name.Equals(sName) == true)
							{
								assembly.Location = point;
								break;
							}
						}
						t1.Commit();
					}
				}
				catch
				{
					// Any exception during reading, insertion or positioning makes the method
					// report false.
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Prüfen ob der Assembly bereits in Autocad Civil3D vorhanden ist.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public static bool IsExistAssembly(string name)
		{
			// Assemblies are matched by exact name; the transaction is committed on both exit
			// paths.
			using (Autodesk.AutoCAD.DatabaseServices.Transaction t1 = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
			{
				foreach (ObjectId ob in CivilApp.ActiveDocument.AssemblyCollection)
				{
					if ((t1.GetObject(ob, OpenMode.ForWrite) as Assembly).Name.Equals(name) == true)
					{
						t1.Commit();
						return true;
					}
				}
				t1.Commit();
			}
			return false;
		}

		/// <summary>
		/// Assembly aus Zeichung löschen falls im Corridor nicht benutzt wird.
		/// </summary>
		/// <param name="name"></param>
		public static void DeleteAssembly(string name)
		{
			// Erases the first assembly with exactly this name; the code does not check corridor
			// use before erasing.
			using (Autodesk.AutoCAD.DatabaseServices.Transaction t1 = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
			{
				foreach (ObjectId ob in CivilApp.ActiveDocument.AssemblyCollection)
				{
					Assembly assembly = t1.GetObject(ob, OpenMode.ForWrite) as Assembly;
					if (assembly.Name.Equals(name) == true)
					{
						assembly.Erase();
						break;
					}
				}
				t1.Commit();
			}
		}

		/// <summary>
		/// vorhandene Assemblies 'die im Corridor angewendet worden sind sowie noch nicht angewendet worden sind'
		/// </summary>
		/// <returns></returns>
		public static List<string> GetAssemblies()
		{
			// Names are collected in collection order; a repeated name appears once.
			List<string> list = new List<string>();
			using (Autodesk.AutoCAD.DatabaseServices.Transaction t1 = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
			{
				foreach (ObjectId ob in CivilApp.ActiveDocument.AssemblyCollection)
				{
					Assembly asewmly = t1.GetObject(ob, OpenMode.ForRead) as Assembly;
					if (list.IndexOf(asewmly.Name) < 0)
					{
						list.Add(asewmly.Name);
					}
				}
				t1.Commit();
			}
			return list;
		}

		/// <summary>
		///  .de-Ordner
		/// </summary>
		/// <returns></returns>
		public static string PathDE()
		{
			// Returns the "de" folder next to the executing assembly, with a trailing separator,
			// ready for name concatenation in InsertAssemblyDwg.
			FileInfo filed = new FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
			string path = filed.DirectoryName + Path.DirectorySeparatorChar + "de" + Path.DirectorySeparatorChar;
			return path;
		}

		public static void DeleteAllAlignments(List<string> listdeletealignments)
		{
			// Without an active Civil document, nothing is deleted.
			CivilDocument oCdoc = CivilApp.ActiveDocument;
			if (oCdoc == null)
			{
				return;
			}
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock l =
			Application.DocumentManager.MdiActiveDocument.LockDocument())
			{
				using (Autodesk.AutoCAD.DatabaseServices.Transaction t = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
				{
					// The loop runs from the last index down, so removing index i leaves the
					// indexes still to be visited unchanged.
					for (int i = oCdoc.GetAlignmentIds().Count - 1; i >= 0; i--)
					{
						Alignment deletingalignment = t.GetObject(oCdoc.GetAlignmentIds()[i], OpenMode.ForWrite) as Alignment;
						if (listdeletealignments.Contains(deletingalignment.Name) == true)
						{
							deletingalignment.Erase();
							oCdoc.GetAlignmentIds().RemoveAt(i);
						}
					}
					t.Commit();
				}
			}
		}

		public static ObjectId GetAlignmentId(string alignmentname)
		{
			// Returns the ObjectId of the first alignment with exactly this name, or ObjectId.Null
			// when there is none or no Civil document is active.
			CivilDocument oCdoc = CivilApp.ActiveDocument;
			ObjectId id = ObjectId.Null;
			if (oCdoc == null)
			{
				return id;
			}
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock l =
			Application.DocumentManager.MdiActiveDocument.LockDocument())
			{

				using (Autodesk.AutoCAD.DatabaseServices.Transaction t = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
				{

					for (int i = 0; i < oCdoc.GetAlignmentIds().Count; i++)
					{
						Alignment deletingalignment = t.GetObject(oCdoc.GetAlignmentIds()[i], OpenMode.ForRead) as Alignment;
						if (alignmentname.Equals(deletingalignment.Name) == true)
						{
							id = deletingalignment.ObjectId;
							break;
						}
					}
					t.Commit();
				}
			}
			return id;
		}

		public static void DeleteAllBaselines(Corridor corridor, List<string> listdeletebaselines)
		{
			// A null or empty name list returns at once.
			if (listdeletebaselines == null || listdeletebaselines.Count <= 0)
			{
				return;
			}
			CivilDocument oCdoc = CivilApp.ActiveDocument;
			Document doc = AcApp.DocumentManager.MdiActiveDocument;
			if (CivilApp.ActiveDocument == null)
			{
				return;
			}
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock l =
			Application.DocumentManager.MdiActiveDocument.LockDocument())
			{

				using (Autodesk.AutoCAD.DatabaseServices.Transaction t = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
				{
					// The loop runs from the last baseline down, so RemoveAt does not shift
					// baselines that have not been checked yet.
					for (int i = corridor.Baselines.Count - 1; i >= 0; i--)
					{
						if (listdeletebaselines.Contains(corridor.Baselines[i].Name))
						{
							corridor.Baselines.RemoveAt(i);
						}
					}
					t.Commit();
				}
			}
		}

		public static void DeleteProfile(ObjectId profileId)
		{
			// A null id, or the absence of a Civil document, returns without changes.
			if (profileId.IsNull)
			{
				return;
			}
			Document doc = AcApp.DocumentManager.MdiActiveDocument;
			if (CivilApp.ActiveDocument == null)
			{
				return;
			}
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock l =
			Application.DocumentManager.MdiActiveDocument.LockDocument())
			{

				using (Autodesk.AutoCAD.DatabaseServices.Transaction t = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
				{
					// Failures to open or erase the profile are swallowed, and the transaction is
					// still committed.
					try
					{
						Profile str = t.GetObject(profileId, OpenMode.ForWrite) as Profile;
						str.Erase();
					}
					catch
					{
					}
					t.Commit();
				}
			}
		}

		/// <summary>
		/// Corridor ermitteln
		/// </summary>
		/// <param name="alignment"></param>
		/// <param name="point3D"></param>
		/// <param name="basename"></param>
		/// <returns></returns>
		public static string GetCorridor(Alignment alignment, Point3d point3D, ref Corridor corridor)
		{
			// Returns the name of the first corridor whose baseline on the named alignment has a
			// region containing the station nearest point3D, and sets corridor to it. The early
			// exits test the ref argument itself, so callers should pass null. A non-null value
			// stops the search after the first baseline.
			string sCorridorname = string.Empty;
			double station = 0;
			Point3d pt = Point3d.Origin;
			using (Autodesk.AutoCAD.DatabaseServices.Transaction tmav = AcApp.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
			{
				foreach (ObjectId corridorid in CivilApp.ActiveDocument.CorridorCollection)
				{
					Corridor corridorzw = tmav.GetObject(corridorid, OpenMode.ForWrite) as Corridor;
					foreach (Baseline baseline in corridorzw.Baselines)
					{
						try
						{
							Alignment alignmentBaseline = tmav.GetObject(baseline.AlignmentId, OpenMode.ForWrite) as Alignment;
							// The nearest-point search runs on each baseline's own alignment
							// before the name check, so station holds the value for the baseline
							// being tested.
							GetNearestPointOnAligment(alignmentBaseline, point3D, ref station, ref pt);
							if (alignmentBaseline != null && alignmentBaseline.Name.Equals(alignment.Name) == true)
							{
								IEnumerator regionenum = baseline.BaselineRegions.GetEnumerator();
								while (regionenum.MoveNext())
								{
									BaselineRegion baselineRegion = (BaselineRegion)regionenum.Current;

									if (baselineRegion != null)
									{
										// The region test uses the station from the nearest-point
										// search on that baseline's alignment. Every non-null
										// region of each baseline is checked.
										if (baselineRegion.StartStation <= station && (baselineRegion.EndStation) >= station)
										{
											sCorridorname = corridorzw.Name;
											corridor = corridorzw;
											break;
										}
									}
								}
							}
						}
						catch
						{
							continue;
						}
						// A match found in the region loop ends both the baseline loop and the
						// corridor loop through these checks.
						if (corridor != null)
						{
							break;
						}
					}
					if (corridor != null)
					{
						break;
					}
				}
				tmav.Commit();
			}
			return sCorridorname;
		}

		/// <summary>
		/// Baseline und Station den Corridor zuordnen
		/// </summary>
		/// <param name="corridor"></param>
		/// <param name="basename"></param>
		/// <param name="alignment"></param>
		/// <param name="station"></param>
		/// <param name="lastBasename"></param>
		public static void SplitCorridor(Corridor corridor, Alignment alignment, double stationA, double stationE)
		{
			// Searches every corridor for a baseline on the named alignment with a region that
			// covers both stations. Example: region 0–500 with stationA 200 and stationE 260
			// becomes 0–200, and a new region from 260 to 500 follows it.
			Point3d pt = Point3d.Origin;

			using (Autodesk.AutoCAD.DatabaseServices.Transaction tmav = AcApp.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
			{
				foreach (ObjectId corridorid in CivilApp.ActiveDocument.CorridorCollection)
				{
					Corridor corridorzw = tmav.GetObject(corridorid, OpenMode.ForWrite) as Corridor;

					foreach (Baseline baseline in corridorzw.Baselines)
					{
						try
						{
							Alignment alignmentzw = tmav.GetObject(baseline.AlignmentId, OpenMode.ForWrite) as Alignment;
							if (alignmentzw != null && alignmentzw.Name.Equals(alignment.Name) == true)
							{
								IEnumerator regionenum = baseline.BaselineRegions.GetEnumerator();
								while (regionenum.MoveNext())
								{
									BaselineRegion baselineRegion = (BaselineRegion)regionenum.Current;

									if (baselineRegion != null)
									{
										// Only a region that covers [stationA, stationE] is split.
										// It is cut at stationA, and a new region with the next
										// free name and the same assembly continues from stationE
										// to the old end, which leaves a gap between the two
										// stations. Every region of each baseline is tested.
										if (baselineRegion.StartStation <= stationA && (baselineRegion.EndStation) >= stationE)
										{
											double endstat1 = baselineRegion.EndStation;

											baselineRegion.EndStation = stationA;
											// The new region's name comes from GetNextElement,
											// using the old region's name as the base, so it gets
											// the next free numeric suffix.
											string name = GetNextElement(baselineRegion.Name);
											ObjectId regionid = baselineRegion.AssemblyId;
											BaselineRegion newbaselineRegion = baseline.BaselineRegions.Add(name, regionid, stationE, endstat1);

											// Targets are copied from the shortened region, so the
											// new region receives the same target objects.
											CopyTargets(baselineRegion, newbaselineRegion);
											// The method commits and returns after the first
											// split, so one call changes at most one region.
											tmav.Commit();
											return;
										}
									}
								}
							}
						}
						catch
						{
						}
					}
				}
				tmav.Commit();
			}
			return;
		}

		/// <summary>
		/// Corridorstation im Autocivil3d abhängig vom Drehpunkt ändern. Dabei spielt es die Rolle ob links- bzw. rechtsrum gedreht worden ist.
		/// und ob der Drehpunkt True ist.
		/// </summary>
		/// <param name="corridor"></param>
		/// <param name="alignment"></param>
		/// <param name="stationA"></param>
		/// <param name="stationE"></param>
		/// <param name="b_1_4"></param>
		/// <param name="openangle"></param>
		public static void ChangeCorridor(Corridor corridor, Alignment alignment, double stationA, double stationE, bool b_1_4, double openangle)
		{
			// Finds the first region on the named alignment that covers [stationA, stationE] and
			// keeps only the part on one side of that span. Other regions are not touched, and
			// nothing changes when no region covers the span.
			Point3d pt = Point3d.Origin;

			using (Autodesk.AutoCAD.DatabaseServices.Transaction tmav = AcApp.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
			{
				foreach (ObjectId corridorid in CivilApp.ActiveDocument.CorridorCollection)
				{
					Corridor corridorzw = tmav.GetObject(corridorid, OpenMode.ForWrite) as Corridor;
					foreach (Baseline baseline in corridorzw.Baselines)
					{
						try
						{
							Alignment alignmentzw = tmav.GetObject(baseline.AlignmentId, OpenMode.ForWrite) as Alignment;
							if (alignmentzw != null && alignmentzw.Name.Equals(alignment.Name) == true)
							{
								IEnumerator regionenum = baseline.BaselineRegions.GetEnumerator();
								while (regionenum.MoveNext())
								{
									BaselineRegion baselineRegion = (BaselineRegion)regionenum.Current;

									if (baselineRegion != null)
									{
										if (baselineRegion.StartStation <= stationA && (baselineRegion.EndStation) >= stationE)
										{
											// Example with region 0–500, stationA 200 and stationE
											// 260: b_1_4 true with openangle 1.2 gives 0–200,
											// while openangle 4 gives 260–500. An openangle of
											// exactly π always takes the else branch.
											if ((b_1_4 == true && openangle < Math.PI) || (b_1_4 == false && openangle > Math.PI))
											{
												baselineRegion.EndStation = stationA;
											}
											else
											{
												baselineRegion.StartStation = stationE;
											}
											tmav.Commit();
											return;
										}
									}
								}
							}
						}
						catch
						{
						}
					}
				}
				tmav.Commit();
			}
			return;
		}

		/// <summary>
		/// Informationen des bestehenden Corridors in den abgetrennten Corridor übertragen.
		/// </summary>
		/// <param name="baseline"></param>
		/// <param name="copybaseline"></param>
		public static void CopyTargets(BaselineRegion baseline, BaselineRegion copybaseline)
		{
			// For each source target, every destination target with equal LogicalName,
			// SubassemblyName, AssemblyGroupName and DisplayName receives the source's target ids.
			// The ids are appended to the ids already there, and SetTargets runs once at the end.
			SubassemblyTargetInfoCollection targetsA = baseline.GetTargets();
			SubassemblyTargetInfoCollection targetsE = copybaseline.GetTargets();
			IEnumerator target = targetsA.GetEnumerator();

			while (target.MoveNext())
			{
				SubassemblyTargetInfo targeta = (SubassemblyTargetInfo)target.Current;
				if (targeta != null)
				{
					// The destination list is enumerated again for each source target, so one
					// source target may feed several destination targets.
					IEnumerator target1 = targetsE.GetEnumerator();
					while (target1.MoveNext())
					{
						SubassemblyTargetInfo targeta1 = (SubassemblyTargetInfo)target1.Current;
						if (targeta1 != null)
						{
							ObjectIdCollection oids = targeta1.TargetIds;
							if (targeta.LogicalName.Equals(targeta1.LogicalName) == true && targeta.SubassemblyName.Equals(targeta1.SubassemblyName) == true
							  && targeta.AssemblyGroupName.Equals(targeta1.AssemblyGroupName) == true && targeta.DisplayName.Equals(targeta1.DisplayName) == true)
							{
								foreach (ObjectId objdel in targeta.TargetIds)
								{
									oids.Add(objdel);
									targeta1.TargetIds = oids;
								}
							}
						}
					}
				}
			}
			// Changes to the destination target infos only take effect in the region through this
			// SetTargets call.
			copybaseline.SetTargets(targetsE);
		}

		/// <summary>
		/// Corridor verschieben
		/// </summary>
		/// <param name="corridorname"></param>
		/// <param name="salignment"></param>
		/// <param name="stationA"></param>
		/// <param name="stationE"></param>
		public static void MoveCorridor(string corridorname, string salignment, double stationA, double stationE)
		{
			// Closes a gap left by a split in the named corridor's baselines on the named
			// alignment. A region starting at stationE is pulled back to the previous region's
			// end, or to the baseline start if it is first. A region ending at stationA is pushed
			// forward to the next region's start, or to the baseline end if it is last.
			Point3d pt = Point3d.Origin;


			// Holds the previous region in walk order; null means the current region is the first.
			BaselineRegion baselineregionzw = null;
			using (Autodesk.AutoCAD.DatabaseServices.Transaction tmav = AcApp.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
			{
				foreach (ObjectId corridorid in CivilApp.ActiveDocument.CorridorCollection)
				{
					Corridor corridorzw = tmav.GetObject(corridorid, OpenMode.ForWrite) as Corridor;
					if (corridorzw.Name.Equals(corridorname) == true)
					{
						foreach (Baseline baseline in corridorzw.Baselines)
						{
							baselineregionzw = null;
							try
							{
								Alignment alignmentzw = tmav.GetObject(baseline.AlignmentId, OpenMode.ForWrite) as Alignment;
								if (alignmentzw != null && alignmentzw.Name.Equals(salignment))
								{
									IEnumerator regionenum = baseline.BaselineRegions.GetEnumerator();
									while (regionenum.MoveNext())
									{
										BaselineRegion baselineRegion = (BaselineRegion)regionenum.Current;

										if (baselineRegion != null)
										{
											// Example: regions 0–200 and 260–500 with stationA 200
											// and stationE 260: the first region ends at stationA,
											// so its end moves to 260 before the second region is
											// tested. Both matches use a 0.01 tolerance.
											if (Math.Abs(baselineRegion.StartStation - stationE) <= 0.01)
											{
												if (baselineregionzw == null)
												{
													baselineRegion.StartStation = baseline.StartStation;
												}
												else
												{
													baselineRegion.StartStation = baselineregionzw.EndStation;
												}
												corridorzw.Rebuild();
												tmav.Commit();
												return;
											}
											if (Math.Abs(baselineRegion.EndStation - stationA) <= 0.01)
											{
												// Advancing the enumerator here is acceptable
												// because the method returns right after, whichever
												// branch is taken.
												if (regionenum.MoveNext())
												{
													baselineregionzw = regionenum.Current as BaselineRegion;
													if (baselineregionzw != null)
													{
														baselineRegion.EndStation = baselineregionzw.StartStation;
													}
												}
												else
												{
													baselineRegion.EndStation = baseline.EndStation;
												}
												corridorzw.Rebuild();
												tmav.Commit();
												return;
											}
											baselineregionzw = baselineRegion;
										}
									}
								}
							}
							catch
							{
							}
						}
					}
				}
				tmav.Commit();
			}
			return;
		}

		/// <summary>
		/// Suche Corridor in dem stationA drin liegt und setze stationE maximal.
		/// </summary>
		/// <param name="corridorname"></param>
		/// <param name="alignmentId"></param>
		/// <param name="stationA"></param>
		/// <param name="stationE"></param>
		/// <returns></returns>
		public static Corridor UniteCorridor(string corridorname, ObjectId alignmentId, double stationA, double stationE)
		{
			// Returns null for an empty corridor name or an unknown corridor. Otherwise it returns
			// the named corridor, even when no region changed. Only the first baseline in which a
			// region change succeeds is rebuilt.
			if (corridorname == null || corridorname.Equals(string.Empty) == true)
			{
				return null;
			}

			bool bworked = false;
			Point3d pt = Point3d.Origin;
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock l =
				   Application.DocumentManager.MdiActiveDocument.LockDocument())
			{
				using (Autodesk.AutoCAD.DatabaseServices.Transaction tmav = AcApp.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
				{
					// The alignment is opened only to read its name, and baselines are matched by
					// that name.
					Alignment AlignmentA = tmav.GetObject(alignmentId, OpenMode.ForWrite) as Alignment;
					foreach (ObjectId corridorid in CivilApp.ActiveDocument.CorridorCollection)
					{
						Corridor corridorzw = tmav.GetObject(corridorid, OpenMode.ForWrite) as Corridor;

						if (corridorzw.Name.Equals(corridorname) == true)
						{
							foreach (Baseline baseline in corridorzw.Baselines)
							{
								try
								{
									Alignment alignmentzw = tmav.GetObject(baseline.AlignmentId, OpenMode.ForWrite) as Alignment;
									if (alignmentzw != null && alignmentzw.Name.Equals(AlignmentA.Name) == true)
									{
										BaselineRegionCollection regions = baseline.BaselineRegions;
										for (int i = 0; i < regions.Count; i++)
										{
											BaselineRegion baselineRegion = (BaselineRegion)regions[i];
											if (baselineRegion != null)
											{
												// For the first region, a start at or after stationE
												// is moved back to stationA, but not before the
												// baseline start, and the search ends.
												if (i == 0)
												{
													if (baselineRegion.StartStation >= stationE)
													{
														try
														{
															baselineRegion.StartStation = Math.Max(stationA, baseline.StartStation);
															bworked = true;
															break;
														}
														catch
														{
															break;
														}
													}
												}
												else
												{
													// && binds tighter than ||: the merge runs when this
													// region starts at or near stationE and the previous
													// region ends at or before stationA, or when the
													// previous region ends within 0.01 of stationA by
													// itself.
													if ((baselineRegion.StartStation >= stationE || Math.Abs(baselineRegion.StartStation - stationE) < 0.1) && regions[i - 1].EndStation <= stationA || Math.Abs(regions[i - 1].EndStation - stationA) < 0.01)
													{
														try
														{
															// The previous region is removed. The region now at
															// index i−1 spans from the removed region's start to
															// this region's end, clamped to the baseline.
															// Example: 0–200 and 260–500 with stationA 200 and
															// stationE 260 merge into 0–500.
															double originalstation = regions[i - 1].StartStation;
															double orginalend = regions[i].EndStation;
															baseline.BaselineRegions.Remove(regions[i - 1]);
															baseline.BaselineRegions[i - 1].StartStation
															= Math.Max(originalstation, baseline.StartStation);
															baseline.BaselineRegions[i - 1].EndStation
															= Math.Min(orginalend, baseline.EndStation);
															bworked = true;
															break;
														}
														catch
														{
															break;
														}
													}

													// When nothing merged and the last region ends at or
													// before stationA, its end is extended to stationE,
													// but not past the baseline end.
													if (i == regions.Count - 1 && bworked == false && baselineRegion.EndStation <= stationA)
													{
														try
														{
															baselineRegion.EndStation = Math.Min(stationE, baseline.EndStation);
														}
														catch
														{
														}
														bworked = true;
														break;
													}
												}
											}
										}
									}
								}
								catch
								{
									continue;
								}
								// The rebuild runs only for the baseline where a change happened,
								// and the baseline loop then stops.
								if (bworked == true)
								{
									corridorzw.Rebuild();
									break;
								}
							}
							tmav.Commit();
							return corridorzw;
						}
					}
					tmav.Commit();
				}
			}
			return null;
		}

		public static double GetEntityLegth(AlignmentEntity alignmententity)
		{
			// Lines and arcs return their length; any other entity type returns 0.
			double dlength = 0;
			switch (alignmententity.EntityType)
			{
				case AlignmentEntityType.Line:
					dlength = ((AlignmentLine)alignmententity).Length;
					break;
				case AlignmentEntityType.Arc:
					dlength = ((AlignmentArc)alignmententity).Length;
					break;
			}
			return dlength;
		}
		/// <summary>
		/// Lines return their own end points. For arcs, the end points are projected onto the
		/// tangent at intersection, so the arc is treated as the straight tangent there. Any other
		/// type returns false with the refs unchanged.
		/// </summary>
		public static bool GetStartEndLine(AlignmentEntity oAligmentEntity, Point2d intersection, ref Point2d StartPoint, ref Point2d EndPoint)
		{
			if (oAligmentEntity.EntityType.Equals(AlignmentEntityType.Line))
			{
				StartPoint = ((AlignmentLine)oAligmentEntity).StartPoint;
				EndPoint = ((AlignmentLine)oAligmentEntity).EndPoint;
				return true;
			}
			if (oAligmentEntity.EntityType.Equals(AlignmentEntityType.Arc))
			{
				Point2d startpoint = ((AlignmentArc)oAligmentEntity).StartPoint;
				Point2d endpoint = ((AlignmentArc)oAligmentEntity).EndPoint;

				// The tangent direction is the radial direction plus 90°, spanned by points
				// 1,000,000 units on each side of the intersection.
				double angle = MathFunctions.GetAngle2D(((AlignmentArc)oAligmentEntity).CenterPoint, intersection) + 0.5 * Math.PI;
				Line2d line2d = new Line2d(new Point2d(intersection.X + Math.Cos(angle) * 1000000, intersection.Y + Math.Sin(angle) * 1000000),
				  new Point2d(intersection.X + Math.Cos(angle + Math.PI) * 1000000, intersection.Y + Math.Sin(angle + Math.PI) * 1000000));
				StartPoint = line2d.GetClosestPointTo(startpoint).Point;
				EndPoint = line2d.GetClosestPointTo(endpoint).Point;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Methode zur Ermitlung des Punktes in Autocad
		/// </summary>
		/// <param name="baseline"></param>
		/// <param name="station"></param>
		/// <returns></returns>
		public static Point3d GetStationPoint3d(Baseline baseline, double station)
		{
			// Returns the origin when the conversion throws.
			Point3d point = Point3d.Origin;
			try
			{
				// The station is passed as X, with offset 0 and elevation 0, so the point lies on
				// the baseline at that station.
				point = baseline.StationOffsetElevationToXYZ(new Point3d(station, 0, 0));
			}
			catch
			{
			}
			return point;
		}

		public static Point3d GetStationPoint3d(List<Baseline> list, double station)
		{
			// Tries the baselines in order and returns the first non-origin point. A null or empty
			// list, or no baseline that yields a point, gives the origin.
			Point3d point = Point3d.Origin;
			if (list == null ||list.Count <= 0)
			{
				return point;
			}
			foreach (Baseline baseline in list)
			{
				try
				{
					point = baseline.StationOffsetElevationToXYZ(new Point3d(station, 0, 0));
					if (point.Equals(Point3d.Origin) == false)
					{
						break;
					}
				}
				catch
				{
				}
			}
			return point;
		}

		/// <summary>
		/// Profile als Target in SubAssemly einfügen wenn die Schlüssel zutreffen.
		/// </summary>
		/// <param name="oBaselineRegion"></param>
		/// <param name="oProfile"></param>
		/// <param name="sDirection"></param>
		public static void AddTargetsProfile(BaselineRegion oBaselineRegion, string sDirection, string sDirection2, Profile oProfile, string sZielCode, string sDisplay, string sDisplayEnglish = "")
		{
			// Adds the profile to the first profile target whose upper-cased group name contains
			// either direction, whose subassembly name contains sZielCode (or sZielCode is empty),
			// and whose display name contains sDisplay or sDisplayEnglish. Matching ignores case.
			// An empty direction or display text matches every name, so with the default empty
			// sDisplayEnglish the display test always passes.
			if (oBaselineRegion == null)
			{
				return;
			}
			SubassemblyTargetInfoCollection oBreitenTargetCollection = oBaselineRegion.GetTargets();
			IEnumerator ien1 = oBreitenTargetCollection.GetEnumerator();
			while (ien1.MoveNext())
			{
				SubassemblyTargetInfo oBreitenTargetInfo = (SubassemblyTargetInfo)ien1.Current;
				if (oBreitenTargetInfo != null)
				{
					if (oBreitenTargetInfo.TargetType.Equals(SubassemblyLogicalNameType.Profile))
					{
						if (oBreitenTargetInfo.AssemblyGroupName.ToUpper().IndexOf(sDirection.ToUpper()) >= 0 || oBreitenTargetInfo.AssemblyGroupName.ToUpper().IndexOf(sDirection2.ToUpper()) >= 0)
						{
							if (oBreitenTargetInfo.SubassemblyName.ToUpper().IndexOf(sZielCode.ToUpper()) >= 0 || sZielCode.Equals(string.Empty))
							{
								if (oBreitenTargetInfo.DisplayName.ToUpper().IndexOf(sDisplay.ToUpper()) >= 0 || oBreitenTargetInfo.DisplayName.ToUpper().IndexOf(sDisplayEnglish.ToUpper()) >= 0)
								{
									ObjectIdCollection oids = oBreitenTargetInfo.TargetIds;
									oids.Add(oProfile.ObjectId);
									oBreitenTargetInfo.TargetIds = oids;
									// With more than one target id, the target is set to use all
									// of them rather than a single one.
									if (oBreitenTargetInfo.TargetIds.Count > 1)
									{
										oBreitenTargetInfo.TargetToOption = SubassemblyTargetToOption.All;
									}
									oBaselineRegion.SetTargets(oBreitenTargetCollection);
									break;
								}
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Alignment als Target in SubAssemly einfügen wenn die Schlüssel zutreffen.
		/// </summary>
		/// <param name="oBaselineRegion"></param>
		/// <param name="oProfile"></param>
		/// <param name="sDirection"></param>
		public static void AddTargets(BaselineRegion oBaselineRegion, string sDirection, string sDirection2, Alignment oAlignment, string sZielCode, string sDisplay = "", string sDisplayEnglish = "")
		{
			// Adds the alignment to the first alignment target that matches either direction and
			// whose display name contains "WIDTH" or "BREITE". The subassembly name must contain
			// sZielCode or one of the two fixed names below, unless sZielCode is empty.
			string fahrspurextrern = "FahrspurÜberhöhungAußen";
			string lanesuperelevation = "LaneSuperelevationAOR";
			if (oBaselineRegion == null)
			{
				return;
			}
			SubassemblyTargetInfoCollection oBreitenTargetCollection = oBaselineRegion.GetTargets();
			IEnumerator ien1 = oBreitenTargetCollection.GetEnumerator();
			while (ien1.MoveNext())
			{
				SubassemblyTargetInfo oBreitenTargetInfo = (SubassemblyTargetInfo)ien1.Current;
				if (oBreitenTargetInfo != null)
				{
					if (oBreitenTargetInfo.TargetType.Equals(SubassemblyLogicalNameType.Alignment))
					{
						if (oBreitenTargetInfo.AssemblyGroupName.ToUpper().IndexOf(sDirection.ToUpper()) >= 0 || oBreitenTargetInfo.AssemblyGroupName.ToUpper().IndexOf(sDirection2.ToUpper()) >= 0)
						{
							// An empty sZielCode accepts any subassembly; the fixed names are
							// accepted even when a code is given.
							if (sZielCode.Equals(string.Empty) || oBreitenTargetInfo.SubassemblyName.ToUpper().IndexOf(sZielCode.ToUpper()) >= 0 || oBreitenTargetInfo.SubassemblyName.ToUpper().IndexOf(fahrspurextrern.ToUpper()) >= 0 || oBreitenTargetInfo.SubassemblyName.ToUpper().IndexOf(lanesuperelevation.ToUpper()) >= 0)
							{
								if (oBreitenTargetInfo.DisplayName.ToUpper().IndexOf("WIDTH") >= 0 || oBreitenTargetInfo.DisplayName.ToUpper().IndexOf("BREITE") >= 0)
								{

									ObjectIdCollection oids = oBreitenTargetInfo.TargetIds;
									oids.Add(oAlignment.ObjectId);
									oBreitenTargetInfo.TargetIds = oids;
									if (oBreitenTargetInfo.TargetIds.Count > 1)
									{
										oBreitenTargetInfo.TargetToOption = SubassemblyTargetToOption.All;
									}
									oBaselineRegion.SetTargets(oBreitenTargetCollection);
									break;
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Targetswert für Höhen als DGM-Surface einfügen
		/// </summary>
		/// <param name="oBaselineRegion"></param>
		/// <param name="sDirection"></param>
		/// <param name="sDirectionE"></param>
		/// <param name="id"></param>
		public static void AddTargetsDGM(BaselineRegion oBaselineRegion, string sDirection, string sDirectionE, ObjectId id)
		{
			// Adds the surface id to every surface target whose upper-cased group name contains
			// sDirection or sDirectionE; the loop does not stop at the first match. The directions
			// are not upper-cased here, so callers must pass them in upper case, and an empty
			// direction matches every group.
			if (oBaselineRegion == null || id == ObjectId.Null)
			{
				return;
			}
			SubassemblyTargetInfoCollection oBaselineRegionTargetCollection = oBaselineRegion.GetTargets();
			IEnumerator ien1 = oBaselineRegionTargetCollection.GetEnumerator();
			while (ien1.MoveNext())
			{
				SubassemblyTargetInfo oBaselineRegionTargetInfo = (SubassemblyTargetInfo)ien1.Current;
				if (oBaselineRegionTargetInfo != null)
				{
					if (oBaselineRegionTargetInfo.TargetType.Equals(SubassemblyLogicalNameType.Surface))
					{
						if (oBaselineRegionTargetInfo.AssemblyGroupName.ToUpper().IndexOf(sDirection) >= 0 || oBaselineRegionTargetInfo.AssemblyGroupName.ToUpper().IndexOf(sDirectionE) >= 0)
						{
							ObjectIdCollection oids = oBaselineRegionTargetInfo.TargetIds;
							oids.Add(id);
							oBaselineRegionTargetInfo.TargetIds = oids;
							if (oBaselineRegionTargetInfo.TargetIds.Count > 1)
							{
								oBaselineRegionTargetInfo.TargetToOption = SubassemblyTargetToOption.All;
							}
							// SetTargets is called again after each matching target, writing the
							// whole collection each time.
							oBaselineRegion.SetTargets(oBaselineRegionTargetCollection);
						}
					}
				}
			}
		}

		/// <summary>
		/// Assmembly in Zeichnung einfügen
		/// </summary>
		/// <param name="xmax"></param>
		/// <param name="ymax"></param>
		/// <param name="assembly"></param>
		/// <param name="PathAssemblies"></param>
		/// <returns></returns>
		public static bool InsertAssembly(ref double xmax, ref double ymax, string assembly, string PathAssemblies)
		{
			// ymax grows by 10 on every call, even when the assembly already exists, and the
			// insert point sits 10 above the new ymax. Example: xmax 50 and ymax 100 give ymax 110
			// and the point (50,120).
			ymax = ymax + 10;

			// xmax is not changed here, so successive assemblies stack vertically at the same X.
			Point3d point = new Point3d(xmax, ymax + 10, 0.0);
			if (IsExistAssembly(assembly) == false)
			{
				if (InsertAssemblyDwg(assembly, PathAssemblies, point) == false)
				{
					SWW.MessageBox.Show("Assembly " + assembly + " konnte aus " +
					PathAssemblies + " nicht importiert werden!");
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Abschnitt aus der Liste mit der Baseilines wo die angegebene Station drin liegt. 
		/// </summary>
		/// <param name="listbaseline"></param>
		/// <param name="station"></param>
		/// <returns></returns>
		public static BaselineRegion SearchBaselineRegion(List<Baseline> listbaseline, double station)
		{
			// Returns the first region, by baseline and then by region order, whose inclusive
			// range contains the station, or null. A boundary station shared by 0–200 and 200–400
			// goes to the region listed first.
			foreach (Baseline baseine in listbaseline)
			{
				foreach (BaselineRegion baselineRegion in baseine.BaselineRegions)
				{
					if (station >= baselineRegion.StartStation && station <= (baselineRegion.EndStation))
					{
						return baselineRegion;
					}
				}
			}
			return null;
		}

		/// <summary>
		///  Gibt die Region zurück in die die angegebene Station liegt.
		/// </summary>
		/// <param name="bline"></param>
		/// <param name="station"></param>
		/// <returns></returns>
		public static BaselineRegion SearchBaselineRegion(Baseline bline, double station)
		{
			// The range test is inclusive at both ends, so at a shared boundary the earlier region
			// in collection order wins. The method returns null when no region contains the
			// station.
			foreach (BaselineRegion baselineRegion in bline.BaselineRegions)
			{
				if (station >= baselineRegion.StartStation && station <= (baselineRegion.EndStation))
				{
					return baselineRegion;
				}
			}
			return null;
		}

		/// <summary>
		/// Ermittlung des Subassemblies von einer angegeben Trasse und copieren in den Corridor, der als Principal betrachtet wird.
		/// </summary>
		/// <param name="alignmentname"></param>
		/// <param name="subassemblyname"></param>
		public static void CopySubassemblyData(string subassemblyname, Autodesk.Civil.Runtime.TypeInfoDouble typeinfo, double value)
		{
			// Sets value on every double parameter whose TypeInfo equals typeinfo, for every
			// subassembly with exactly this name. Subassemblies that fail to open, or cannot be
			// changed, are skipped silently.
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock l =
							Application.DocumentManager.MdiActiveDocument.LockDocument())
			{
				using (Autodesk.AutoCAD.DatabaseServices.Transaction tmav =
				Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
				{


					// The enumeration covers all subassemblies in the drawing, not only those used
					// by one corridor.
					IEnumerator regionenum = CivilApp.ActiveDocument.SubassemblyCollection.GetEnumerator();
					while (regionenum.MoveNext())
					{
						ObjectId subID = (ObjectId)regionenum.Current;
						try
						{
							Subassembly subassembly = tmav.GetObject(subID, OpenMode.ForWrite) as Subassembly;
							if (subassembly.Name.Equals(subassemblyname) == true)
							{
								foreach (Autodesk.Civil.Runtime.ParamDouble par in subassembly.ParamsDouble)
								{
									if (par.TypeInfo == typeinfo)
									{
										par.Value = value;
									}
								}
							}
						}
						catch
						{
						}
					}
					tmav.Commit();
				}
			}
		}

		/// <summary>
		///  Linie- oder Arcentity anhand vom Schnittpunkt bzw. den nächsten Schnittpunkt und dem Alignment zurückgeben,
		/// 'für Trassen mit Tunnels welche Start und Endpunkt hat, meistens vom Link bekannt'
		/// </summary>
		/// <param name="alignmnet"></param>
		/// <param name="point"></param>
		/// <returns></returns>
		public static AlignmentEntity GetTELNERIOEntity(Alignment alignmnet, Point3d point)
		{
			// Returns the line or arc whose clamped foot point from GetIntersection lies nearest
			// to point, or null if there is none. Entity types other than line and arc are not
			// measured.
			double distance = 1e+32;
			AlignmentEntity lineentity = null;
			Point3d intersectionpoint = Point3d.Origin;
			foreach (AlignmentEntity alignmentEntity in alignmnet.Entities)
			{
				AlignmentEntity aligmententityzw = alignmentEntity;
				try
				{
					AlignmentCurve curve = aligmententityzw as AlignmentCurve;

					double x = (curve.StartPoint.X + curve.EndPoint.X) / 2.0;
					double y = (curve.StartPoint.Y + curve.EndPoint.Y) / 2.0;

					Point3d middlepoint = new Point3d(x, y, 0);
				}
				catch
				{
				}

				// GetIntersection replaces a foot outside the entity with the nearer end point, so
				// an entity's distance is never shorter than the distance to its actual segment.
				switch (aligmententityzw.EntityType)
				{
					case AlignmentEntityType.Line:
						AlignmentLine straigth = (AlignmentLine)aligmententityzw;
						intersectionpoint = GetIntersection(straigth, point, true);
						if (MathFunctions.Distance2D(intersectionpoint, point) < distance)
						{
							lineentity = straigth;
							distance = MathFunctions.Distance2D(intersectionpoint, point);
						}
						break;
					case AlignmentEntityType.Arc:
						AlignmentArc arc = (AlignmentArc)aligmententityzw;
						intersectionpoint = GetIntersection(arc, point, true);
						if (MathFunctions.Distance2D(intersectionpoint, point) < distance)
						{
							lineentity = arc;
							distance = MathFunctions.Distance2D(intersectionpoint, point);
						}
						break;
				}
			}
			return lineentity;
		}

		/// <summary>
		/// Entity finden die in der nähe des Punktes befindet
		/// </summary>
		/// <param name="alignmnet"></param>
		/// <param name="point"></param>
		/// <returns></returns>
		public static AlignmentEntity SearchArcEntity(Alignment alignmnet, Point3d point)
		{
			// Uses the same nearest-entity rule as GetTELNERIOEntity, except that an entity which
			// cannot be read as an AlignmentCurve is skipped before measuring.
			double distance = 1e+32;
			AlignmentEntity lineentity = null;
			Point3d intersectionpoint = Point3d.Origin;
			for (int i = 0; i < alignmnet.Entities.Count; i++)
			{
				AlignmentEntity aligmententity = alignmnet.Entities[i];
				try
				{
					AlignmentCurve curve = aligmententity as AlignmentCurve;

					double x = (curve.StartPoint.X + curve.EndPoint.X) / 2.0;
					double y = (curve.StartPoint.Y + curve.EndPoint.Y) / 2.0;

					Point3d middlepoint = new Point3d(x, y, 0);
				}
				catch
				{
					// A failed cast gives null; the property access then throws, and this skips
					// the entity.
					continue;
				}

				switch (aligmententity.EntityType)
				{
					case AlignmentEntityType.Arc:
						AlignmentArc arc = (AlignmentArc)aligmententity;
						intersectionpoint = GetIntersection(arc, point, true);
						if (MathFunctions.Distance2D(intersectionpoint, point) < distance)
						{
							lineentity = arc;
							distance = MathFunctions.Distance2D(intersectionpoint, point);
						}
						break;
					case AlignmentEntityType.Line:
						AlignmentLine straigth = (AlignmentLine)aligmententity;
						intersectionpoint = GetIntersection(straigth, point, true);
						if (MathFunctions.Distance2D(intersectionpoint, point) < distance)
						{
							lineentity = straigth;
							distance = MathFunctions.Distance2D(intersectionpoint, point);
						}

						break;
				}
			}
			return lineentity;
		}

		/// <summary>
		/// Prüft ob der Punkt links von der Baseline liegt.
		/// </summary>
		/// <param name="baseline"></param>
		/// <param name="oPoint"></param>
		/// <returns></returns>
		public static bool IsLeftPoint(Alignment alignment, Baseline baseline, Point3d oPoint)
		{
			// The foot point and station come from the nearest-point search on the alignment,
			// while the direction comes from the baseline at that station. Both should therefore
			// describe the same path.
			bool isleft = true;
			double station = 0;
			Point3d rPoint = Point3d.Origin;
			// If no foot point is found, station stays 0 and rPoint stays the origin, and the test
			// below uses those values.
			GetNearestPointOnAligment(alignment, oPoint, ref station, ref rPoint);

			Vector3d dir = baseline.GetDirectionAtStation(station);
			// The normal to the baseline direction points left, at +90°. If the point is closer to
			// the probe point 100 units to the right, isleft becomes false.
			double angle = MathFunctions.NormAngle(MathFunctions.GetAngle(new Point3d(0, 0, 0), new Point3d(dir.X, dir.Y, 0)) + 0.5 * Math.PI);
			Point3d p1 = new Point3d(rPoint.X + Math.Cos(angle) * 100, rPoint.Y + Math.Sin(angle) * 100, 0);
			Point3d p2 = new Point3d(rPoint.X + Math.Cos(angle + Math.PI) * 100, rPoint.Y + Math.Sin(angle + Math.PI) * 100, 0);
			// Equal distances leave isleft true, so a point exactly on the baseline counts as
			// left.
			if (MathFunctions.Distance2D(oPoint, p1) > MathFunctions.Distance2D(oPoint, p2))
			{
				isleft = false;
			}
			return isleft;
		}

		/// <summary>
		/// Gibt den Schnittpunkt zwische Trassen des auf Trasse liegenden Schnittpunkts zurück.
		/// </summary>
		/// <param name="isle"></param>
		/// <param name="alignmentsjunction"></param>
		/// <param name="alignmentsub"></param>
		/// <returns></returns>
		public static Point3d GetAlignmentIntersectionPoint(Alignment alignment, Point3d p1, Point3d p2, Point3d point)
		{
			// Intersects the infinite line through p1 and p2 with each alignment entity and keeps
			// the crossing nearest to point. Only crossings that lie on the entity count. The
			// origin means no line or arc entity is crossed.
			Point3d intersectionpoint = Point3d.Origin;
			Point3d intersectionzw = Point3d.Origin;
			double distancemin = 1e+32;
			foreach (AlignmentEntity aligmententity in alignment.Entities)
			{
				// GetIntersection returns the origin for entity types other than line and arc, so
				// those entities drop out here.
				intersectionzw = GetIntersection(aligmententity, p1, p2);
				if (intersectionzw != Point3d.Origin)
				{
					if (MathFunctions.Distance2D(intersectionzw, point) < distancemin)
					{

						distancemin = MathFunctions.Distance2D(intersectionzw, point);
						intersectionpoint = intersectionzw;
					}
				}
			}
			return intersectionpoint;
		}
		/// <summary>
		/// Nächsten Name im BlockTabbleRecord finden.
		/// </summary>
		/// <param name="sSettingName"></param>
		/// <returns></returns>
		public static string GetNextInselName(string sSettingName)
		{
			// Finds the highest suffix among INSELNAME attribute values on references of block
			// records whose name contains "Insel", and returns base + " - (" + (max + 1) + ")".
			Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
			int iMax = 0;

			using (Autodesk.AutoCAD.DatabaseServices.Transaction tmav = db.TransactionManager.StartTransaction())
			{
				BlockTable abt = (BlockTable)tmav.GetObject(db.BlockTableId, OpenMode.ForRead);
				foreach (ObjectId btrObjId in abt)
				{
					BlockTableRecord btr = (BlockTableRecord)tmav.GetObject(btrObjId,
					OpenMode.ForWrite, false);
					// Records without references are skipped; the check also covers references in
					// nested blocks and erased ones.
					if ((btr.Name.IndexOf("Insel") >= 0) && btr.GetBlockReferenceIds(true, true).Count > 0)
					{
						foreach (ObjectId _objectId in btr.GetBlockReferenceIds(true, true))
						{
							BlockReference ent = (BlockReference)tmav.GetObject(_objectId, OpenMode.ForWrite);
							foreach (ObjectId id in ent.AttributeCollection)
							{
								AttributeReference ar = (AttributeReference)tmav.GetObject(id, OpenMode.ForRead);

								if (ar.Tag.Equals("INSELNAME") == true)
								{
									// Contains is enough here, but GetiMax only counts values that
									// start with the base.
									if (ar.TextString.IndexOf(sSettingName) >= 0)
									{
										GetiMax(ref iMax, ar.TextString, sSettingName);
									}
								}
							}
						}
					}
				}
				tmav.Commit();
			}

			// The result always gets a suffix, unlike GetNextElement. With no existing name it is
			// "Base - (1)", with "Base" it is "Base - (2)", and with "Base - (3)" it is "Base -
			// (4)".
			iMax = iMax + 1;

			string sName = sSettingName + " - (" + Convert.ToString(iMax) + ")";
			return sName;
		}
	}
}
