/*
 * Shows help text for analysis results. Selecting or double-clicking a tree node calls
 * AggiornaRTBox, which walks from that node up through its ancestors to find a rule title, loads
 * the matching RTF resource embedded in the assembly through GetRTFfile and shows it in the
 * read-only text box. The two buttons open the report file in Notepad or rebuild it.
 */
using System;

using System.Reflection;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic;



namespace VerificaNormativa
{
	public partial class FormMostraRisultatiAnalisi
	{
		public static Stream GetRTFfile(string RTFName)
		{
			Assembly asm = Assembly.GetExecutingAssembly();
			// Get the embedded resource as a stream
			string RTFFullName = RTFName;

			// InStr is 1-based and returns 0 only when ".rtf" occurs nowhere in the name, so
			// "Criterio_Ottico" becomes "Criterio_Ottico.rtf".
			if (Strings.InStr(RTFFullName.ToLower(), ".rtf") == 0)
			{
				RTFFullName = RTFFullName + ".rtf";
			}
			string resourceName = VerificaNormativa.AssemblyName() + RTFFullName;
			// A name with no matching resource yields null, which AggiornaRTBox treats as no help
			// text.
			Stream stream = asm.GetManifestResourceStream(resourceName);
			if (stream != null)
				return stream;
			return default;
		}

		private void AggiornaRTBox(TreeNode nodo)
		{

			TreeNode node = nodo;
			Stream stream = null;

			// The first seven titles stop the walk at once. The last four do not, so a matching
			// ancestor replaces their file: an "Allargamento in curva" node under a "Raggio minimo
			// curva" parent shows Raggio_minimo_curva.rtf.
			do
			{
				string st = node.Text.ToUpper();
				if (string.Equals(st, "Lunghezza minima rettifilo".ToUpper()))
				{
					stream = GetRTFfile("Rettilineo_L_Min.rtf");
					break;
				}
				else if (string.Equals(st, "Lunghezza massima rettifilo".ToUpper()))
				{
					stream = GetRTFfile("Rettilineo_L_Max.rtf");
					break;
				}
				else if (string.Equals(st, "Relazione rettifilo <-> curve".ToUpper()))
				{
					stream = GetRTFfile("Relazione_rettifilo_curve.rtf");
					break;
				}
				else if (string.Equals(st, "Sviluppo minimo curva".ToUpper()))
				{
					stream = GetRTFfile("Sviluppo_minimo_curva.rtf");
					break;
				}
				else if (string.Equals(st, "Raggio minimo curva".ToUpper()))
				{
					stream = GetRTFfile("Raggio_minimo_curva.rtf");
					break;
				}
				else if (string.Equals(st, "Limitazione del contraccolpo".ToUpper()))
				{
					stream = GetRTFfile("Limitazione_contraccolpo.rtf");
					break;
				}
				else if (string.Equals(st, "Criterio Ottico".ToUpper()))
				{
					stream = GetRTFfile("Criterio_Ottico.rtf");
					break;
				}
				else if (string.Equals(st, "Campo di utilizzazione clotoidi".ToUpper()))
					stream = GetRTFfile("Campo_utilizzazione_clotoidi.rtf");
				else if (string.Equals(st, "Allargamento in curva".ToUpper()))
					stream = GetRTFfile("Allargamento_in_Curva.rtf");
				else if (string.Equals(st, "Limitazione del rollio".ToUpper()))
					stream = GetRTFfile("Criterio_Limitazione_Rollio.rtf");
				else
				{
					if (string.Equals(st, "Rettilineo non seguito da una curva a raggio variabile".ToUpper()) | string.Equals(st, "Curva circolare non seguita da una curva a raggio variabile".ToUpper()))
						stream = GetRTFfile("Necessita_clotoidi.rtf");
				}
				node = node.Parent;
			}
			while (node != null);

			if (stream != null)
			{
				RichTextBox1.LoadFile(stream, RichTextBoxStreamType.RichText);
				// The heading is the clicked node's own text, not the text of the ancestor that
				// matched.
				RichTextBox1.Text = nodo.Text + "\r\n---\r\n\r\n" + RichTextBox1.Text;
			}
			else
			{
				RichTextBox1.Text = " ";
			}
		}

		private void ButtonOpenReport_Click(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start("Notepad.Exe", VerificaNormativa.ReportFileName());
		}

		private void ButtonRefreshReport_Click(object sender, EventArgs e)
		{
			VerificaNormativa vn = new VerificaNormativa();
			vn.creaReport();
		}
	}
}
