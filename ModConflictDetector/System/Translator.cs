/*
 * Shortcut placed in the System namespace that passes a resource key and format arguments to
 * Translation.GetInLine_string and returns the resulting string.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using ModConflictDetector.Model;
using System.Resources;
using System.Windows.Controls;
using ModConflictDetector.Translation;
using FENLAVIA.Extensions.Controls;
using System.Windows.Interop;
using Microsoft.Shell;
using ModConflictDetector.ViewModel;

namespace System
{
    public class Translator
    {
        public static string String(string s, params object[] f)
        {
            return ModConflictDetector.Translation.Translation.GetInLine_string(s, f);
        }
    }

}
