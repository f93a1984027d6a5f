/*
 * Prompt options for GetUInt: an inclusive range that defaults to the full uint range, and a value
 * returned when no number is entered.
 */
using Autodesk.AutoCAD.EditorInput;

namespace AutoCAD.Extensions.EditorInput
{
	public class PromptUIntOptions : PromptOptions
	{
		public uint DefaultValue = default(uint);
		public uint LowerLimit = default(uint);
		public uint UpperLimit = uint.MaxValue;

		public PromptUIntOptions(string message)
			: base(message) { }
	}
}
