/*
 * Wraps one mod file on disk and classifies it by extension. FileOpen picks the subclass for the
 * file's extension, and the constructor opens a shared read/write stream and derives ExtType and
 * TypeISimsMod from the same extension check. TypeISimsMod then drives Categories, the To*
 * conversions, ToString and Dispose. Each To* conversion throws SimsModBaseCanNotConvert when the
 * tag doesn't match, so reading Categories or ToString after Dispose (tag None) ends in that
 * exception.
 */
using PribeTo.SimsMods.Enums;
using PribeTo.SimsMods.Exceptions;
using PribeTo.SimsMods.Interfaces;
using System;
using System.IO;

namespace PribeTo.SimsMods
{
  public class SimsModBase : ISimsMod, IDisposable
  {
    public static SimsModBase FileOpen(string file)
    {
      // Both cfg and Unknown fall through to SimsModOther, so "x.cfg" and "x.txt" get the same
      // subclass.
      ExtensionsTypeFile extensionsTypeFile = GetExtensionsTypeFile(new FileInfo(file));
      if (extensionsTypeFile == ExtensionsTypeFile.Package)
      {
        return new SimsModPackage(file);
      }
      else if (extensionsTypeFile == ExtensionsTypeFile.ScriptMod)
      {
        return new SimsModScript(file);
      }
      else if (extensionsTypeFile == ExtensionsTypeFile.Disabled)
      {
        return new SimsModDisabled(file);
      }
      return new SimsModOther(file);
    }


    #region Polia

    public FileInfo AboutFile { get; }


    public ExtensionsTypeFile ExtType { get; private set; }


    public bool IsIndefined { get; private set; }


    public FileStream StreamFile { get; }


    /// <summary>
    /// Dispatches on TypeISimsMod to the matching subclass's own Categories and casts it to int.
    /// </summary>
    public int Categories
    {
      get
      {
        if (this.TypeISimsMod == TypeISimsModEnum.Package)
        {
          return (int)this.ToSimsModPackage().Categories;
        }
        else if (this.TypeISimsMod == TypeISimsModEnum.ScriptMod)
        {
          return (int)this.ToSimsModScript().Categories;
        }
        else if (this.TypeISimsMod == TypeISimsModEnum.Disabled)
        {
          return (int)this.ToSimsModDisabled().Categories;
        }
        return (int)this.ToSimsModOther().Categories;
      }
    }


    internal string ModFile { get; set; }


    public TypeISimsModEnum TypeISimsMod { get; private set; } = TypeISimsModEnum.Other;


    #endregion

    /// <summary>
    /// ModFile must be set before AboutFile, and AboutFile before the extension check, since each
    /// step reads the previous one.
    /// </summary>
    internal SimsModBase(string file)
    {
      this.ModFile = file;
      this.AboutFile = new FileInfo(this.ModFile);
      // OpenOrCreate creates an empty file if the path does not exist. The share flags let other
      // handles read, write or delete the file while this stream is held.
      this.StreamFile = this.AboutFile.Open(FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete | FileShare.Inheritable);

      this.ExtType = this.GetExtensionsTypeFile();

      if (this.ExtType == ExtensionsTypeFile.Package)
      {
        this.TypeISimsMod = TypeISimsModEnum.Package;
      }
      else if (this.ExtType == ExtensionsTypeFile.Disabled)
      {
        this.TypeISimsMod = TypeISimsModEnum.Disabled;
      }
      else if (this.ExtType == ExtensionsTypeFile.ScriptMod)
      {
        this.TypeISimsMod = TypeISimsModEnum.ScriptMod;
      }
      else
      {
        // Covers cfg and Unknown, and also None, which the extension check never returns.
        this.TypeISimsMod = TypeISimsModEnum.Other;
      }
    }


    private bool disposed = false;


    public ExtensionsTypeFile GetExtensionsTypeFile()
    {
      return SimsModBase.GetExtensionsTypeFile(this.AboutFile);
    }

    /// <summary>
    /// Matching ignores case through ToLower. For example, "Mod.PACKAGE" gives ".package", so the
    /// result is Package. A name with no extension gives "" and so Unknown.
    /// </summary>
    private static ExtensionsTypeFile GetExtensionsTypeFile(FileInfo AboutFile)
    {
      string ext = AboutFile.Extension.ToLower();
      if (ext == ".zip" || ext == ".rar" || ext == ".ts4script")
      {
        return ExtensionsTypeFile.ScriptMod;
      }
      else if (ext == ".package")
      {
        return ExtensionsTypeFile.Package;
      }
      else if (ext == ".cfg")
      {
        return ExtensionsTypeFile.cfg;
      }
      else if (ext == ".disabled")
      {
        return ExtensionsTypeFile.Disabled;
      }

      return ExtensionsTypeFile.Unknown;
    }

    /// <summary>
    /// The check uses the TypeISimsMod tag rather than the runtime type.
    /// </summary>
    public SimsModPackage ToSimsModPackage()
    {
      if (this.TypeISimsMod == TypeISimsModEnum.Package)
      {
        return this as SimsModPackage;
      }
      throw new SimsModBaseCanNotConvert(typeof(SimsModPackage));
    }

    public SimsModScript ToSimsModScript()
    {
      if (this.TypeISimsMod == TypeISimsModEnum.ScriptMod)
      {
        return this as SimsModScript;
      }
      throw new SimsModBaseCanNotConvert(typeof(SimsModScript));
    }

    public SimsModOther ToSimsModOther()
    {
      if (this.TypeISimsMod == TypeISimsModEnum.Other)
      {
        return this as SimsModOther;
      }
      throw new SimsModBaseCanNotConvert(typeof(SimsModOther));
    }

    public new string ToString()
    {
      string str = "";

      // The subclasses declare no ToString, so object's is called: theirs would be this method again.
      if (this.TypeISimsMod == TypeISimsModEnum.Package)
      {
        str += ((object)this.ToSimsModPackage()).ToString();
      }
      else if (this.TypeISimsMod == TypeISimsModEnum.ScriptMod)
      {
        str += ((object)this.ToSimsModScript()).ToString();
      }
      else if (this.TypeISimsMod == TypeISimsModEnum.Disabled)
      {
        str += ((object)this.ToSimsModDisabled()).ToString();
      }
      else
      {
        str += ((object)this.ToSimsModOther()).ToString();
      }

      return str;
    }

    public void Dispose()
    {
      // Repeated calls return here once disposed is set.
      if (this.disposed)
        return;

      this.Dispose(true);

      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (this.TypeISimsMod == TypeISimsModEnum.Package)
        {
          this.ToSimsModPackage()?.Dispose();
        }
        else if (this.TypeISimsMod == TypeISimsModEnum.ScriptMod)
        {
          this.ToSimsModScript()?.Dispose();
        }
        else if (this.TypeISimsMod == TypeISimsModEnum.Disabled)
        {
          this.ToSimsModDisabled()?.Dispose();
        }
        else
        {
          this.ToSimsModOther()?.Dispose();
        }

        // After this, TypeISimsMod is None, so every To* conversion throws.
        this.ModFile = string.Empty;
        this.ExtType = ExtensionsTypeFile.None;

        this.StreamFile?.Close();
        this.TypeISimsMod = TypeISimsModEnum.None;
      }

      // Set in both paths, so the finalizer run marks the object disposed without touching managed
      // members.
      this.disposed = true;
    }

    public void Disabling()
    {
      // Appends rather than replaces, so "a.package" becomes "a.package.disabled". FileInfo.MoveTo
      // updates AboutFile's path, but ExtType and TypeISimsMod keep their old values.
      this.AboutFile.MoveTo(this.AboutFile.FullName + ".disabled");
    }

    public SimsModDisabled ToSimsModDisabled()
    {
      if (this.TypeISimsMod == TypeISimsModEnum.Disabled)
      {
        return this as SimsModDisabled;
      }
      throw new SimsModBaseCanNotConvert(typeof(SimsModDisabled));
    }
    /// <summary>
    /// Nothing in this class sets IsIndefined back to false.
    /// </summary>
    public void ToIndefined()
    {
      this.IsIndefined = true;
    }


    ~SimsModBase()
    {
      this.Dispose(false);
    }
  }
}
