/*
 * Reads a non-negative whole number through a keyword prompt that accepts any text. It asks again
 * until the text matches a keyword, gives an in-range number, or the prompt ends with another
 * status.
 */
using Autodesk.AutoCAD.EditorInput;
using System;
using System.Linq;

namespace AutoCAD.Extensions.EditorInput
{
	public static class PromptUIntExtension
	{
		public static PromptUIntResult GetUInt(this Editor editor, PromptUIntOptions options)
		{
			var pno = new PromptKeywordOptions(options.Message)
			{
				AllowNone = true,
				AllowArbitraryInput = true,
				AppendKeywordsToMessage = options.AppendKeywordsToMessage
			};
			foreach (Keyword keyw in options.Keywords)
			{
				pno.Keywords.Add(keyw.GlobalName, keyw.LocalName, keyw.DisplayName, keyw.Visible, keyw.Enabled);
			}
			// Each retry rebuilds the message from options.Message with a single error line in
			// front, so errors do not pile up.
			while (true)
			{
				Autodesk.AutoCAD.EditorInput.PromptResult pr = editor.GetKeywords(pno);
				switch (pr.Status)
				{
					case PromptStatus.OK:
						break;
					case PromptStatus.Keyword:
						return new PromptUIntResult(options.DefaultValue, PromptStatus.Keyword, pr.StringResult);
					default:
						// Enter, cancel and other statuses return DefaultValue together with that
						// status.
						return new PromptUIntResult(options.DefaultValue, pr.Status, pr.StringResult);
				}
				// Input counts as a keyword when a keyword's global name starts with it, and the
				// full global name is reported.
				Keyword match = pno.Keywords.Cast<Keyword>().FirstOrDefault(kw => kw.GlobalName.StartsWith(pr.StringResult, StringComparison.OrdinalIgnoreCase));
				if (match != null)
				{
					return new PromptUIntResult(options.DefaultValue, PromptStatus.Keyword, match.GlobalName);
				}
				try
				{
					// Negative or non-numeric text such as -3 or abc makes Parse throw; the
					// exception message is shown on the next try.
					uint res = uint.Parse(pr.StringResult);
					// Both limits are inclusive: with limits 1 and 10, input 10 is accepted and 12
					// asks again.
					if (res >= options.LowerLimit && res <= options.UpperLimit)
					{
						return new PromptUIntResult(res, PromptStatus.OK);
					}
					else
					{
						pno.Message = $"Value must be between {options.LowerLimit} and {options.UpperLimit}\n" + options.Message;
					}
				}
				catch (Exception ex)
				{
					pno.Message = ex.Message + "\n" + options.Message;
				}
			}
		}
	}
}
