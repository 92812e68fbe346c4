/*
 * Plain data holder pairing a resource's name and image with its type.
 */
using System.Windows.Media.Imaging;

namespace ModConflictDetector.Model.ResoursePackage
{
    public class InfoResourse
    {
        public string Name { get; set; }
        public BitmapImage Image { get; set; }
        public InfoResourseType Type { get; set; }
    }
}
