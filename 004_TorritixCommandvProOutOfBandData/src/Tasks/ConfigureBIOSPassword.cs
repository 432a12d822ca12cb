/*
 * A task that carries BIOS admin and system password changes, each with set, clear and
 * length-limit flags, plus error and reboot flags. Both passwords are kept only in the form
 * produced by Cryptor.ProtectPassword. The plain properties protect on write and unprotect on
 * every read. The Encrypted properties read and write that stored form unchanged. ToString reports
 * the flags and limits but neither password.
 */
using System;
using System.Text;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Utils;
using Torritix.Command.vProOutOfBand.Utils.Encryption;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
  public class ConfigureBIOSPassword : Task
  {
    public ConfigureBIOSPassword()
    {
      TaskType = TaskType.ConfigureBIOSPassword;
      // These assignments go through the property setters, so the fields end up holding the
      // protected form of an empty string rather than null.
      AdminPassword = String.Empty;
      // The length limits are written to their fields directly. Zero is also the int default, so
      // these lines only make the starting values explicit.
      _adminPasswordMin = 0;
      _adminPasswordMax = 0;
      SystemPassword = String.Empty;
      _systemPasswordMin = 0;
      _systemPasswordMax = 0;
      ContinueOnError = true;
      Reboot = true;
    }

    private string _adminPassword;
    public string AdminPassword
    {
      get
      {
        // Nothing keeps the plaintext. Each read calls UnprotectPassword on the stored value
        // afresh.
        return Cryptor.UnprotectPassword(_adminPassword); 
      }
      set
      {
        // The value is protected before it is stored, so the field never holds the plaintext
        // passed in here.
        _adminPassword = Cryptor.ProtectPassword(value);
      }
    }
    /// <summary>
    /// This returns and accepts the stored protected value as-is. Anything assigned here must
    /// already be in the protected form, because the AdminPassword getter will unprotect it.
    /// </summary>
    public string AdminPasswordEncrypted
    {
      get { return _adminPassword; }
      set { _adminPassword = value; }
    }

    private bool _adminPasswordSet;
    public bool AdminPasswordSet
    {
      get
      {
        return _adminPasswordSet;
      }
      set
      {
        _adminPasswordSet = value;
      }
    }

    private bool _adminPasswordLengthSet;
    public bool AdminPasswordLengthSet
    {
      get
      {
        return _adminPasswordLengthSet;
      }
      set
      {
        _adminPasswordLengthSet = value;
      }
    }

    private int _adminPasswordMin;
    public int AdminPasswordMin
    {
      get
      {
        return _adminPasswordMin;
      }
      set
      {
        _adminPasswordMin = value;
      }
    }

    private int _adminPasswordMax;
    public int AdminPasswordMax
    {
      get
      {
        return _adminPasswordMax;
      }
      set
      {
        _adminPasswordMax = value;
      }
    }

    private bool _adminPasswordClear;
    public bool AdminPasswordClear
    {
      get
      {
        return _adminPasswordClear;
      }
      set
      {
        _adminPasswordClear = value;
      }
    }

    private string _systemPassword;
    public string SystemPassword
    {
      get {
        // This works the same way as AdminPassword: it unprotects the stored system password on
        // every read.
        return Cryptor.UnprotectPassword(_systemPassword); 
      }
      set
      {
        _systemPassword = Cryptor.ProtectPassword(value);
      }
    }
    /// <summary>
    /// This is the raw protected counterpart of SystemPassword. It bypasses protection, so it must
    /// be given an already protected value.
    /// </summary>
    public string SystemPasswordEncrypted
    {
      get { return _systemPassword; }
      set { _systemPassword = value; }
    }

    private bool _systemPasswordSet;
    public bool SystemPasswordSet
    {
      get
      {
        return _systemPasswordSet;
      }
      set
      {
        _systemPasswordSet = value;
      }
    }

    private bool _systemPasswordLengthSet;
    public bool SystemPasswordLengthSet
    {
      get
      {
        return _systemPasswordLengthSet;
      }
      set
      {
        _systemPasswordLengthSet = value;
      }
    }

    private int _systemPasswordMin;
    public int SystemPasswordMin
    {
      get
      {
        return _systemPasswordMin;
      }
      set
      {
        _systemPasswordMin = value;
      }
    }

    private int _systemPasswordMax;
    public int SystemPasswordMax
    {
      get
      {
        return _systemPasswordMax;
      }
      set
      {
        _systemPasswordMax = value;
      }
    }

    private bool _systemPasswordClear;
    public bool SystemPasswordClear
    {
      get
      {
        return _systemPasswordClear;
      }
      set
      {
        _systemPasswordClear = value;
      }
    }

  private bool _continueOnError;
	public bool ContinueOnError
	{
		get
		{
			return _continueOnError;
		}
		set
		{
			 _continueOnError = value;
		}
	}

  private bool _reboot;
  public bool Reboot
  {
    get
    {
      return _reboot;
    }
    set
    {
      _reboot = value;
    }
  }

    /// <summary>
    /// Only flags and length limits are appended. Neither the password properties nor their
    /// Encrypted forms are read, so no password text reaches the log string.
    /// </summary>
    public override string ToString()
    {
      StringBuilder sbStr = new StringBuilder(base.ToString() + Log.STR_DELIM);
      sbStr.Append("AdminPasswordClear: " + AdminPasswordClear + Log.STR_DELIM);
      sbStr.Append("AdminPasswordSet: " + AdminPasswordSet + Log.STR_DELIM);
      sbStr.Append("AdminPasswordLengthSet: " + AdminPasswordLengthSet + Log.STR_DELIM);
      sbStr.Append("AdminPasswordMin: " + AdminPasswordMin + Log.STR_DELIM);
      sbStr.Append("AdminPasswordMax: " + AdminPasswordMax + Log.STR_DELIM);

      sbStr.Append("SystemPasswordClear: " + SystemPasswordClear + Log.STR_DELIM);
      sbStr.Append("SystemPasswordSet: " + SystemPasswordSet + Log.STR_DELIM);
      sbStr.Append("SystemPasswordLengthSet: " + SystemPasswordLengthSet + Log.STR_DELIM);
      sbStr.Append("SystemPasswordMin: " + SystemPasswordMin + Log.STR_DELIM);
      sbStr.Append("SystemPasswordMax: " + SystemPasswordMax + Log.STR_DELIM);

      sbStr.Append("ContinueOnError: " + ContinueOnError + Log.STR_DELIM);
      sbStr.Append("Reboot: " + Reboot + Log.CLASS_END);
      return sbStr.ToString();

    }
  }
}
