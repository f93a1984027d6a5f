/*
 * Checks the curve geometry of a Civil 3D alignment's entities and records each finding twice: as
 * a child node in a Windows Forms tree and as a line in a text report. Check_Adjacent_Entity takes
 * an arc by its order index and asks NextEntityIsASpiral whether its neighbours start with a
 * spiral. Verifica_Allargamento flags radii small enough to need widening. Each finding sets an
 * icon through IconaNodo on three nodes: the new node, the node passed in, and that node's parent.
 * The arc check compares against the shared m_RMax field, and NextEntityIsASpiral returns one of
 * the TrovataSpirale, NonTrovataSpirale or NonSoCosaHoTrovato codes.
 */
#pragma warning disable CS1591

using System;
using Microsoft.VisualBasic.CompilerServices;

namespace VerificaNormativa
{
	public partial class VerificaNormativa : Autodesk.AutoCAD.Runtime.IExtensionApplication
	{
		/// <summary>
		/// Adds a widening notice under Nodo when the radius is at most 45/0.2 = 225, and writes
		/// the same text to the report. The widening shown is E = 45/R rounded to three places. For
		/// R = 200 the note reads E = 0.225; for R = 250 nothing is added or written.
		/// </summary>
		private void Verifica_Allargamento(object i, string subelement, double Radius, System.Windows.Forms.TreeNode Nodo, System.IO.StreamWriter writer)
		{
			checked
			{
				// The comparison is inclusive, so R = 225 also produces a notice, with E = 0.2.
				if (Radius <= 45.0 / 0.2)
				{
					System.Windows.Forms.TreeNode treeNode = Nodo.Nodes.Add("Allargamento in curva");
					IconaNodo(treeNode, "BLUE_WARNING");
					// The icon is pushed up two levels so the finding is visible with the branch
					// collapsed.
					IconaNodo(treeNode.Parent, "BLUE_WARNING");
					IconaNodo(treeNode.Parent.Parent, "BLUE_WARNING");

					var stringn = "Necessario allargamento in curva: raggio R = " + Conversions.ToString(Math.Round(Radius, 3)) + " < 45/0.2 = 225; E = " + Conversions.ToString(Math.Round(45.0 / Radius, 3));
					writer.WriteLine(" ????? > " + stringn);
					System.Windows.Forms.TreeNode treeNode2 = treeNode.Nodes.Add(stringn);
					IconaNodo(treeNode2, "BLUE_WARNING");
				}
			}
		}

		/// <summary>
		/// Returns true when the entity at order i needs no note, either because it is not an arc
		/// or because a neighbour starts with a spiral. Otherwise it adds exactly one node under
		/// Nodo, writes one report line and returns false. The direction argument selects which
		/// neighbour is checked first.
		/// </summary>
		private bool Check_Adjacent_Entity(int i, Autodesk.Civil.DatabaseServices.AlignmentEntityCollection Alignment, int direction, System.Windows.Forms.TreeNode Nodo, System.IO.StreamWriter writer)
		{
			var result = default(bool);
			string text = "Curva circolare non preceduta/seguita da una curva a raggio variabile ma di raggio maggiore di R'";
			string text2 = "Curva circolare non preceduta/seguita da una curva a raggio variabile";
			checked
			{
				try
				{
					object EntityByOrder = Alignment.GetEntityByOrder(i);
					// EntityType is read by late binding on the untyped entity and converted
					// through an integer back to the enum.
					Autodesk.Civil.DatabaseServices.AlignmentEntityType alignmentEntityType = (Autodesk.Civil.DatabaseServices.AlignmentEntityType)Conversions.ToInteger(NewLateBinding.LateGet(EntityByOrder, null, "EntityType", new object[0], null, null, null));
					if (alignmentEntityType != Autodesk.Civil.DatabaseServices.AlignmentEntityType.Arc)
					{
						result = true;
						return result;
					}
					// Only arcs tighter than m_RMax need a spiral neighbour. An arc of radius
					// m_RMax or more skips the neighbour lookups and keeps the first message,
					// which is logged as a mild notice rather than an error.
					if (((Autodesk.Civil.DatabaseServices.AlignmentArc)EntityByOrder).Radius < m_RMax)
					{
						// Any failure in these lookups or casts, including overflow of i +
						// direction in the checked block, lands in the catch and returns false
						// before any node is added.
						object EntityByOrder2 = Alignment.GetEntityByOrder(i + direction);
						if (NextEntityIsASpiral((Autodesk.Civil.DatabaseServices.AlignmentEntity)EntityByOrder2) >= 1)
						{
							result = true;
							return result;
						}
						text = text2;
						// The opposite neighbour at i - direction is looked at only when i is not
						// 0. If it has no spiral either, or i is 0, the arc is reported with the
						// second message.
						if (i != 0)
						{
							object EntityByOrder3 = Alignment.GetEntityByOrder(i - direction);
							if (NextEntityIsASpiral((Autodesk.Civil.DatabaseServices.AlignmentEntity)EntityByOrder3) >= 1)
							{
								result = true;
								return result;
							}
							text = text2;
						}
					}
					System.Windows.Forms.TreeNode treeNode = Nodo.Nodes.Add(text);
					// The chosen message decides severity. The second message gets STOP on the new
					// node, WARNING above it and a **NO** prefix in the report. The first gets
					// GREEN_WARNING on all three nodes and is written as a plain line.
					if (Operators.CompareString(text, text2, TextCompare: false) == 0)
					{
						IconaNodo(treeNode, "STOP");
						IconaNodo(treeNode.Parent, "WARNING");
						IconaNodo(treeNode.Parent.Parent, "WARNING");
						writer.WriteLine("**NO** > " + text);
					}
					else
					{
						IconaNodo(treeNode, "GREEN_WARNING");
						IconaNodo(treeNode.Parent, "GREEN_WARNING");
						IconaNodo(treeNode.Parent.Parent, "GREEN_WARNING");
						writer.WriteLine(text);
					}
				}
				catch (Exception ex)
				{
					// The VB error state is set and cleared, and the exception is swallowed so a
					// bad entity does not stop the caller's loop.
					ProjectData.SetProjectError(ex);
					result = false;
					ProjectData.ClearProjectError();
					return result;
				}
				// Both the error and the notice paths end here, so false alone does not tell which
				// kind of node was added.
				result = false;
				return result;
			}
		}

		/// <summary>
		/// Inspects only the neighbour at i + direction, whatever the type of the entity at i. A
		/// neighbour that starts with a spiral gives true. Otherwise a STOP node is added, and its
		/// message depends on the entity's own type: Line gives the first text and any other type
		/// gives the second.
		/// </summary>
		private bool Check_Adjacent_Entity_OLD(int i, Autodesk.Civil.DatabaseServices.AlignmentEntityCollection Alignment, int direction, System.Windows.Forms.TreeNode Nodo, System.IO.StreamWriter writer)
		{
			var result = default(bool);
			string text = "Rettilineo non seguito da una curva a raggio variabile";
			string text2 = "Curva circolare non seguita da una curva a raggio variabile";
			checked
			{
				try
				{
					object EntityByOrder = Alignment.GetEntityByOrder(i);
					Autodesk.Civil.DatabaseServices.AlignmentEntityType alignmentEntityType = (Autodesk.Civil.DatabaseServices.AlignmentEntityType)Conversions.ToInteger(NewLateBinding.LateGet(EntityByOrder, null, "EntityType", new object[0], null, null, null));
					object EntityByOrder2 = Alignment.GetEntityByOrder(i + direction);
					Autodesk.Civil.DatabaseServices.AlignmentEntityType type = (Autodesk.Civil.DatabaseServices.AlignmentEntityType)Conversions.ToInteger(NewLateBinding.LateGet(EntityByOrder2, null, "EntityType", new object[0], null, null, null));
					string EMessaggio;
					switch (type)
					{
						case Autodesk.Civil.DatabaseServices.AlignmentEntityType.Arc:
							if (NextEntityIsASpiral((Autodesk.Civil.DatabaseServices.AlignmentEntity)EntityByOrder2) >= 1)
							{
								result = true;
								return result;
							}
							EMessaggio = ((alignmentEntityType != Autodesk.Civil.DatabaseServices.AlignmentEntityType.Line) ? text2 : text);
							break;
						case Autodesk.Civil.DatabaseServices.AlignmentEntityType.Line:
							if (NextEntityIsASpiral((Autodesk.Civil.DatabaseServices.AlignmentEntity)EntityByOrder2) >= 1)
							{
								result = true;
								return result;
							}
							EMessaggio = ((alignmentEntityType != Autodesk.Civil.DatabaseServices.AlignmentEntityType.Line) ? text2 : text);
							break;
						// A plain Spiral neighbour returns true directly, without calling
						// NextEntityIsASpiral.
						case Autodesk.Civil.DatabaseServices.AlignmentEntityType.Spiral:
							result = true;
							return result;
						default:
							if (NextEntityIsASpiral((Autodesk.Civil.DatabaseServices.AlignmentEntity)EntityByOrder2) >= 1)
							{
								result = true;
								return result;
							}
							// For neighbour types other than Arc, Line and Spiral, the message
							// names both types. For example, a Line followed by a CurveSpiral
							// reads "(Line-> CurveSpiral)".
							EMessaggio = "Segmento non seguito da una curva a raggio variabile (" + DecodeEntityType(alignmentEntityType) + "-> " + DecodeEntityType(type) + ")";
							break;
					}
					System.Windows.Forms.TreeNode treeNode = Nodo.Nodes.Add(EMessaggio);
					IconaNodo(treeNode, "STOP");
					IconaNodo(treeNode.Parent, "WARNING");
					IconaNodo(treeNode.Parent.Parent, "WARNING");
					writer.WriteLine("**NO** > " + EMessaggio);
				}
				catch (Exception ex)
				{
					ProjectData.SetProjectError(ex);
					result = false;
					ProjectData.ClearProjectError();
					return result;
				}
				result = false;
				return result;
			}
		}

		/// <summary>
		/// Maps each listed enum value to its member name as text. Any value not listed gives
		/// "&lt;&lt;Sconosciuto&gt;&gt;".
		/// </summary>
		private string DecodeEntityType(Autodesk.Civil.DatabaseServices.AlignmentEntityType Type)
		{
			switch (Type)
			{
				case Autodesk.Civil.DatabaseServices.AlignmentEntityType.Line:
					return "Line";
				case Autodesk.Civil.DatabaseServices.AlignmentEntityType.LineSpiral:
					return "LineSpiral";
				case Autodesk.Civil.DatabaseServices.AlignmentEntityType.Spiral:
					return "Spiral";
				case Autodesk.Civil.DatabaseServices.AlignmentEntityType.SpiralSpiral:
					return "SpiralSpiral";
				case Autodesk.Civil.DatabaseServices.AlignmentEntityType.SpiralLine:
					return "SpiralLine";
				case Autodesk.Civil.DatabaseServices.AlignmentEntityType.SpiralCurve:
					return "SpiralCurve";
				case Autodesk.Civil.DatabaseServices.AlignmentEntityType.SpiralLineSpiral:
					return "SpiralLineSpiral";
				case Autodesk.Civil.DatabaseServices.AlignmentEntityType.SpiralCurveSpiral:
					return "SpiralCurveSpiral";
				case Autodesk.Civil.DatabaseServices.AlignmentEntityType.SpiralSpiralCurve:
					return "SpiralSpiralCurve";
				case Autodesk.Civil.DatabaseServices.AlignmentEntityType.SpiralCurveSpiralSpiralCurveSpiral:
					return "SpiralCurveSpiralSpiralCurveSpiral";
				case Autodesk.Civil.DatabaseServices.AlignmentEntityType.SpiralCurveSpiralCurveSpiral:
					return "SpiralCurveSpiralCurveSpiral";
				case Autodesk.Civil.DatabaseServices.AlignmentEntityType.SpiralSpiralCurveSpiralSpiral:
					return "SpiralSpiralCurveSpiralSpiral";
				case Autodesk.Civil.DatabaseServices.AlignmentEntityType.Arc:
					return "Arc";
				case Autodesk.Civil.DatabaseServices.AlignmentEntityType.CurveCurveReverseCurve:
					return "CurveCurveReverseCurve";
				case Autodesk.Civil.DatabaseServices.AlignmentEntityType.CurveReverseCurve:
					return "CurveReverseCurve";
				case Autodesk.Civil.DatabaseServices.AlignmentEntityType.CurveLineCurve:
					return "CurveLineCurve";
				case Autodesk.Civil.DatabaseServices.AlignmentEntityType.CurveSpiral:
					return "CurveSpiral";
				case Autodesk.Civil.DatabaseServices.AlignmentEntityType.CurveSpiralSpiral:
					return "CurveSpiralSpiral";
				case Autodesk.Civil.DatabaseServices.AlignmentEntityType.MultipleSegments:
					return "MultipleSegments";
				default:
					return "<<Sconosciuto>>";
			}
		}

		/// <summary>
		/// Classifies an entity by whether it begins with a spiral, and callers treat a result of 1
		/// or more as a spiral found. Types that begin with a line or a curve, such as LineSpiral
		/// or CurveSpiral, reach the default case.
		/// </summary>
		private int NextEntityIsASpiral(Autodesk.Civil.DatabaseServices.AlignmentEntity Entity)
		{
			checked
			{
				int result;
				switch (Entity.EntityType)
				{
					case Autodesk.Civil.DatabaseServices.AlignmentEntityType.Spiral:
					case Autodesk.Civil.DatabaseServices.AlignmentEntityType.SpiralSpiral:
					case Autodesk.Civil.DatabaseServices.AlignmentEntityType.SpiralSpiralCurve:
					case Autodesk.Civil.DatabaseServices.AlignmentEntityType.SpiralSpiralCurveSpiralSpiral:
						// Types whose layout begins with a spiral are accepted from the enum
						// alone, without reading any sub-entity.
						result = TrovataSpirale;
						break;
					case Autodesk.Civil.DatabaseServices.AlignmentEntityType.SpiralLineSpiral:
					case Autodesk.Civil.DatabaseServices.AlignmentEntityType.SpiralLine:
						// The SpiralIn read checks that the entity starts with a spiral, read as an
						// AlignmentSTS or, when it is not one (as a spiral-tangent may not be), as an
						// AlignmentSCS, as the command reads it; if the read throws, the entity is
						// reported as unsupported rather than stopping the check.
						try
						{
							var advancedAlignmentEntity = Entity as Autodesk.Civil.DatabaseServices.AlignmentSTS;
							// The as-cast gives null instead of throwing, so an entity that is not
							// an AlignmentSTS goes on to the direct AlignmentSCS cast, and a
							// failure of that cast is caught below.
							Autodesk.Civil.DatabaseServices.AlignmentSubEntitySpiral spiralIn = advancedAlignmentEntity != null ? advancedAlignmentEntity.SpiralIn : ((Autodesk.Civil.DatabaseServices.AlignmentSCS)Entity).SpiralIn;
							result = TrovataSpirale;
						}
						catch (Exception ex)
						{
							ProjectData.SetProjectError(ex);
							ScriviMsgRigaComando("Entità ID=" + Conversions.ToString(Entity.EntityId) + " di tipo non supportato");
							result = NonSoCosaHoTrovato;
							ProjectData.ClearProjectError();
						}
						break;
					case Autodesk.Civil.DatabaseServices.AlignmentEntityType.SpiralCurveSpiral:
					case Autodesk.Civil.DatabaseServices.AlignmentEntityType.SpiralCurve:
						try
						{
							// This is a direct cast, so an entity of these types that is not an
							// AlignmentSCS throws here and is reported as unsupported.
							var advancedAlignmentEntity = (Autodesk.Civil.DatabaseServices.AlignmentSCS)Entity;
							Autodesk.Civil.DatabaseServices.AlignmentSubEntitySpiral spiralIn2 = advancedAlignmentEntity.SpiralIn;
							result = TrovataSpirale;
						}
						catch (Exception ex3)
						{
							ProjectData.SetProjectError(ex3);
							ScriviMsgRigaComando("Entità ID=" + Conversions.ToString(Entity.EntityId) + " di tipo non supportato");
							result = NonSoCosaHoTrovato;
							ProjectData.ClearProjectError();
						}
						break;
					// These two longest compound types are not inspected and are always reported
					// as unsupported.
					case Autodesk.Civil.DatabaseServices.AlignmentEntityType.SpiralCurveSpiralSpiralCurveSpiral:
					case Autodesk.Civil.DatabaseServices.AlignmentEntityType.SpiralCurveSpiralCurveSpiral:
						ScriviMsgRigaComando("Entità ID=" + Conversions.ToString(Entity.EntityId) + " di tipo non supportato");
						result = NonSoCosaHoTrovato;
						break;
					default:
						// The default covers Line, Arc, the layouts that begin with a line or a
						// curve, MultipleSegments and any other enum value.
						result = NonTrovataSpirale;
						break;
				}
				return result;
			}
		}
	}
}
