/*
 * Holds the hints keyed by FlagKeys codes and shows one on screen through the default messenger
 * when the UseToolTip setting is on. Hint texts are translated when shown and can be format
 * strings filled from the caller's arguments. Every hint carries the Information rating.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Resources;
using ModConflictDetector.Model;
using System.Threading.Tasks;

namespace ModConflictDetector
{
    public class HelpManager
    {
		private static Random rnd = new Random();

        /// <summary>
        /// Коды подсказок RegisteredHelp.
        /// </summary>
        public static class FlagKeys
        {
            public const int FirstPageSearchResult = 0;
            public const int HelpScanGameS = 1;
            public const int HelpDelayS = 2;
            public const int HelpFindDuplicatesS = 3;
            public const int ChangeSettingsLang = 4;
        }
		
        /// <summary>
        /// Keys come from FlagKeys, and each entry's Code equals its key.
        /// </summary>
        public static Dictionary<Int32, RegisteredHelp> RegisteredHelp = new Dictionary<Int32, RegisteredHelp>()
        {
            [FlagKeys.FirstPageSearchResult] = new RegisteredHelp
            {
                Code = FlagKeys.FirstPageSearchResult,
                LoadText = () => Translator.String("U11_s_mb_t2")
            },
            [FlagKeys.HelpScanGameS] = new RegisteredHelp
            {
                Code = FlagKeys.HelpScanGameS,
                LoadText = () => Translator.String("U21_Help_1")
            },
            [FlagKeys.HelpDelayS] = new RegisteredHelp
            {
                Code = FlagKeys.HelpDelayS,
                LoadText = () => Translator.String("U21_Help_2")
            },
            [FlagKeys.HelpFindDuplicatesS] = new RegisteredHelp
            {
                Code = FlagKeys.HelpFindDuplicatesS,
                LoadText = () => Translator.String("U21_Help_3")
            },
            [FlagKeys.ChangeSettingsLang] = new RegisteredHelp
            {
                Code = FlagKeys.ChangeSettingsLang,
                LoadText = () => Translator.String("U21_Help_4")
            }
        };

        /// <summary>
        /// The setting is checked before any work is scheduled, so nothing runs while hints are
        /// off. An unknown code throws KeyNotFoundException inside the task.
        /// </summary>
        public static async void SendHelp(Int32 Code, params String[] data)
        {
            if (AppSettings.Default.UseToolTip)
                await Task.Run(() =>
                {
                    var Help = RegisteredHelp[Code];
                    String txt = string.Format("{0}", Help.Text);
                    if (data.Length > 0)
                    {
                        // Only when arguments are given is the text treated as a format string.
                        // Example: the text "Found {0} mods" with data "3" becomes "Found 3 mods".
                        // Without arguments, braces are shown literally.
                        txt = string.Format(txt, data);
                    }
                    Messenger.Default.Send(new InformationMessageOnScreen(txt, Help.Rating, false));
                });
        }
    }
}
