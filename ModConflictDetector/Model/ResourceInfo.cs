/*
 * Pairs a package index resource with the ModInfo it came from. It formats the resource's
 * type-group-instance key, compares keys between resources and releases the resource on disposal.
 */
using PribeTo.SimsMods;
using System;
using System.Windows;

namespace ModConflictDetector.Model
{
    public class ResourceInfo : IDisposable
    {
        bool disposed = false;
        public TheSims4PackageIndexResource Resource { get; set; }
        public ModInfo File { get; set; }
        /// <summary>
        /// Derived from the resource type on every read; throws if Resource is null.
        /// </summary>
        public string Tag { get { return PackageTags.LoadTag(this.Resource.Type); } }

        public string GetResourceString()
        {
            // Type and Group are padded to 8 hex digits and Instance to 16, so type 1, group 0 and
            // instance 2 give "0x00000001-0x00000000-0x0000000000000002".
            return "0x" + Resource.Type.ToString("X8") + "-0x" + Resource.Group.ToString("X8") + "-0x" + Resource.Instance.ToString("X16");
        }

        public bool EqualsTGI(ResourceInfo obj)
        {
                return EqualsTGI(obj.Resource);
        }

        public void CopyResourceKey()
        {
            Clipboard.SetText(GetResourceString());
        }

        internal bool EqualsTGI(TheSims4PackageIndexResource obj)
        {
            // Two resources are equal only when instance, group and type all match, and the first
            // mismatch returns false.
            if (!Resource.Instance.Equals(obj.Instance))
                return false;

            if (!Resource.Group.Equals(obj.Group))
                return false;

            if (!Resource.Type.Equals(obj.Type))
                return false;
            return true;
        }

        public void Dispose()
        {
            // The disposed flag turns repeated Dispose calls into no-ops, so the resource is
            // released only once.
            if (disposed)
                return;
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // File is only dereferenced here, not disposed, while Resource must be non-null
                // because it is disposed directly.
                File = null;
                Resource.Dispose();
            }
            disposed = true;
        }
    }
}
