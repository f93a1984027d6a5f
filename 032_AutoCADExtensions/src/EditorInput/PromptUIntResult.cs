/*
 * Result of GetUInt. When it is built from a value alone, the string result is the value's decimal
 * text, e.g. 42 gives "42".
 */
using Autodesk.AutoCAD.EditorInput;

namespace AutoCAD.Extensions.EditorInput
{
	public class PromptUIntResult : PromptResult
	{
		public uint Value { get; set; }

		public PromptUIntResult(uint value, PromptStatus status)
			: this(value, status, value.ToString()) { }

		public PromptUIntResult(uint value, PromptStatus status, string stringResult)
			: base(status, stringResult)
		{
			Value = value;
		}
	}
}
