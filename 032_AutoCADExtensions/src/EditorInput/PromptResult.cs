/*
 * Holds a prompt's status and its text reply; the typed result classes in this namespace derive
 * from it.
 */
using Autodesk.AutoCAD.EditorInput;

namespace AutoCAD.Extensions.EditorInput
{
	public class PromptResult
	{
		public PromptStatus Status { get; }
		public string StringResult { get; }

		public PromptResult(PromptStatus status, string stringResult)
		{
			Status = status;
			StringResult = stringResult;
		}
	}
}
