/*
 * User control whose IsStart dependency property begins or stops the storyboard held in resource
 * lr1. The storyboard is looked up once, in the constructor, after InitializeComponent has loaded
 * the XAML resources.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ModConflictDetector
{
    public partial class LoadingAnimation : UserControl
    {
        private Storyboard sb;

        public bool IsStart
        {
            get { return (bool)GetValue(IsStartProperty); }
            set { SetValue(IsStartProperty, value); }
        }

        public static readonly DependencyProperty IsStartProperty =
          DependencyProperty.Register("IsStart", typeof(bool), typeof(LoadingAnimation), new PropertyMetadata(IsStartChanged));

        /// <summary>
        /// Called only when IsStart actually changes. Since the default is false, the animation
        /// starts the first time IsStart becomes true.
        /// </summary>
        private static void IsStartChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool isStart = (bool)e.NewValue;
            LoadingAnimation loadingAnimation = (LoadingAnimation)d;

            if (isStart)
            {
                loadingAnimation.sb.Begin();
            }
            else
            {
                loadingAnimation.sb.Stop();
            }
        }

        public LoadingAnimation()
        {
            InitializeComponent();
            // This lookup must follow InitializeComponent, because lr1 is defined in the control's
            // XAML resources.
            sb = FindResource("lr1") as Storyboard;
        }

    }
}
