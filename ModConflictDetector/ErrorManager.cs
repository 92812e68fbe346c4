/*
 * Maps numeric error codes to registered descriptions and reports an error in up to three ways: an
 * on-screen message sent through the default messenger, a log file in the Errors folder, and a
 * report to the server. SendError looks up the code, builds the text, and does all of this on a
 * thread-pool task. Because SendError returns void, callers cannot await its completion.
 */
using FENLAVIA.Extensions.Controls;
using GalaSoft.MvvmLight.Messaging;
using ModConflictDetector.Model;
using ModConflictDetector.Network;
using ModConflictDetector.ViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace ModConflictDetector
{
    public class ErrorManager
	{
		public static String FileError
		{
			get
			{
				return SystemPaths.GetPathsDir(Path.Combine(SystemPaths.ApplicationDataApp, "Errors"));
			}
		}

		private static Random rnd = new Random();

		/// <summary>
		/// Each entry's Code matches its key. Texts are lambdas, so they are translated at report
		/// time in the current language. Unset flags keep RegisteredError's defaults. The
		/// Program_error entry is the only one left reporting to the server. Entry 1 is also kept
		/// off screen and leaves Rating at the enum's default.
		/// </summary>
		public static Dictionary<Int32, RegisteredError> RegisteredErrors = new Dictionary<Int32, RegisteredError>()
		{
			[ErrorMessageEnum.Program_error] = new RegisteredError
			{
				Code = ErrorMessageEnum.Program_error,
				LoadText = () => Translator.String("U20_Exception_0"),
				Rating = TypesMessages.Warnings

			},
			[1] = new RegisteredError
			{
				Code = 1,
				LoadText = () => Translator.String("U20_Exception_1"),
				ReportToScreen = false,
                ReportToServer = false
			},
			[ErrorMessageEnum.Cannot_open_at_file] = new RegisteredError
			{
				Code = ErrorMessageEnum.Cannot_open_at_file,
				LoadText = () => Translator.String("U20_Exception_2"),
				Rating = TypesMessages.Error,
                ReportToServer = false
			},
			[3] = new RegisteredError
			{
				Code = 3,
				LoadText = () => Translator.String("U11_s_mb_t3"),
				Rating = TypesMessages.Error,
                ReportToServer = false
			},
            [ErrorMessageEnum.GetGameFile] = new RegisteredError
			{
				Code = ErrorMessageEnum.GetGameFile,
				LoadText = () => Translator.String("U20_Exception_3"),
				Rating = TypesMessages.Warnings,
                ReportToServer = false
			},
            [ErrorMessageEnum.No_confirmation_of_updates] = new RegisteredError
			{
				Code = ErrorMessageEnum.No_confirmation_of_updates,
				LoadText = () => Translator.String("U20_Exception_4"),
				Rating = TypesMessages.Error,
                ReportToServer = false
			},
            [6] = new RegisteredError
			{
				Code = 6,
				LoadText = () => Translator.String("U20_Exception_5"),
				Rating = TypesMessages.Error,
                ReportToServer = false
			},
            [7] = new RegisteredError
			{
				Code = 7,
				LoadText = () => Translator.String("U20_Exception_6"),
				Rating = TypesMessages.Error,
                ReportToServer = false
			},
            [8] = new RegisteredError
			{
				Code = 8,
				LoadText = () => Translator.String("U20_Exception_7"),
				Rating = TypesMessages.Error,
                ReportToServer = false
			},
            [9] = new RegisteredError
            {
                Code = 9,
                LoadText = () => Translator.String("U21_Exception_1"),
                Rating = TypesMessages.Warnings,
                ReportToServer = false
            },
            [10] = new RegisteredError
            {
                Code = 10,
                LoadText = () => Translator.String("U21_Exception_2"),
                Rating = TypesMessages.Error,
                ReportToServer = false
            },
            [11] = new RegisteredError
            {
                Code = 11,
                LoadText = () => Translator.String("U22_Exception_1"),
                Rating = TypesMessages.Warnings,
                ReportToServer = false
            }
        };

		private static object logLock = new object();

		public static async void SendError(Int32 Code, String data = "", Exception ex = null)
		{
			await Task.Run(async () =>
			{

                // A code missing from RegisteredErrors throws KeyNotFoundException inside the
                // task.
                var Error = RegisteredErrors[Code];
                String txt = string.Format("{0}", Error.LoadText());
				// Example: with the text "Cannot open" and data "mods.cfg", txt becomes "Cannot
				// open: mods.cfg". With empty data, the bare text is used.
				if (data.Length > 0)
				{
					txt = string.Format("{0}: {1}", txt, data);
				}

                if (Error.ReportToScreen)
                    Messenger.Default.Send(new InformationMessageOnScreen(txt, Error.Rating, false));
                                  
                // With no exception, the ex?. parts are null and format as empty, leaving only the
                // timestamp, code and text.
                String text = String.Format("[{0}] - [{1}] {2}. Info:  {3}  {4} {5}", DateTime.Now, Error.Code, txt, ex?.Message, ex?.Source, ex?.StackTrace);

				// The lock serializes file writes and also keeps calls to the shared Random on one
				// thread at a time.
				lock (logLock)
				{
					// The name is the unpadded day, month and year plus the time to the second,
					// followed by a random value from 100 to 9999 written as 16 hex digits; 255
					// gives 0x00000000000000FF.
					var fileName = String.Format("{0} 0x{1}.log",
						DateTime.Now.ToString("dMyyyy HHmmss"),
						rnd.Next(100, 10000).ToString("X16"));
					File.WriteAllText(Path.Combine(FileError, fileName), text);
				}

                // Sent only when the entry allows it, the user enabled statistics and error
                // reporting, and an authorization result exists to supply the user ID.
                if (Error.ReportToServer && AppSettings.Default.StatisticsAndErrorReporting && App.AuthorizeResult != null)
                    await InternetConnection.SendErrorReport(App.AuthorizeResult.IDUser, text, String.Empty);

            });
        }
	}
}
