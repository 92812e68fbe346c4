/*
 * Describes one error code: its text factory, its severity, and whether SendError shows it and
 * reports it to the server. Both flags default to on.
 */
using FENLAVIA.Extensions.Controls;
using System;

namespace ModConflictDetector
{
	public class RegisteredError
	{
		public Int32 Code { get; set; }
		public Func<String> LoadText { get; set; }

		public TypesMessages Rating { get; set; }

		public Boolean ReportToServer { get; set; } = true;

		public Boolean ReportToScreen { get; set; } = true;
	}
}
