/*
 * Describes one hint: its code, a factory whose text is rebuilt on every read of Text, and a fixed
 * Information rating.
 */
using FENLAVIA.Extensions.Controls;
using System;

namespace ModConflictDetector
{
    public class RegisteredHelp
    {
        public Int32 Code { get; set; }
        public String Text
        {
            get
            {
                return LoadText();
            }
        }
		
        public Func<String> LoadText { get; set; }

		public TypesMessages Rating { get; } = TypesMessages.Information;
    }
}
