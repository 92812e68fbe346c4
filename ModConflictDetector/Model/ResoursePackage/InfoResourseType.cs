/*
 * Two resource kinds, with CASP as 0 and CWAL as 1.
 */
namespace ModConflictDetector.Model.ResoursePackage
{
    public enum InfoResourseType
    {
        CASP,
        CWAL
    }
}
