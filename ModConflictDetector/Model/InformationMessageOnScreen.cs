/*
 * Messenger payload that carries on-screen text, a TypesMessages rating and a flag for persistent
 * display. The three constructors set the same fields and differ only in whether a sender, or a
 * sender and target, are forwarded to MessageBase.
 */
using FENLAVIA.Extensions.Controls;
using GalaSoft.MvvmLight.Messaging;

namespace ModConflictDetector.Model
{
    public class InformationMessageOnScreen : MessageBase
    {
        public string TextMessage { get; }
        public bool AlwaysDisplay { get; }
        public TypesMessages Rating { get; }

        public InformationMessageOnScreen(string text, TypesMessages Rating, bool AlwaysDisplay = false)
        {
            // The parameters Rating and AlwaysDisplay share the property names, so the "this."
            // qualifier is what makes these lines assign the properties rather than the
            // parameters.
            this.TextMessage = text;
            this.Rating = Rating;
            this.AlwaysDisplay = AlwaysDisplay;
        }

        public InformationMessageOnScreen(object sender, string text, TypesMessages Rating, bool AlwaysDisplay = false)
            : base(sender)
        {
            this.TextMessage = text;
            this.Rating = Rating;
            this.AlwaysDisplay = AlwaysDisplay;
        }

        public InformationMessageOnScreen(object sender, object target, string text, TypesMessages Rating, bool AlwaysDisplay = false)
            : base(sender, target)
        {
            this.TextMessage = text;
            this.Rating = Rating;
            this.AlwaysDisplay = AlwaysDisplay;
        }
    }
}
