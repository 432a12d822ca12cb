/*
 * A task that carries a set of BIOS attribute changes as name-to-value pairs, plus three behaviour
 * flags. The constructor stamps the task type, starts with an empty attribute map and turns all
 * three flags on. ToString extends the base Task text with each attribute pair and two of the
 * flags.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Torritix.CommonFramework.Logging;
using Torritix.Command.vProOutOfBand.Utils;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
  public class ConfigureBIOS : Task
  {
    public ConfigureBIOS()
    {
      TaskType = TaskType.ConfigureBIOS;
      // ToString enumerates this map without a null check, so it must hold a dictionary, even an
      // empty one, whenever the task is logged.
      SelectedBIOSAttributes = new Dictionary<String, String>();
      ContinueOnError = true;
      ContinueOnUnavailableBiosAttribute = true;
      Reboot= true; 

    }
    public Dictionary<String, String> SelectedBIOSAttributes { get; set; }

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

    private bool _continueOnUnavailableBiosAttribute;
    public bool ContinueOnUnavailableBiosAttribute
    {
      get
      {
        return _continueOnUnavailableBiosAttribute;
      }
      set
      {
        _continueOnUnavailableBiosAttribute = value;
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

    public override string ToString()
    {
      StringBuilder sbStr = new StringBuilder(base.ToString() + Log.STR_DELIM);
      // Each pair is written as "key = value" followed by the delimiter, so {"A":"1"} adds "A = 1"
      // and then the delimiter before the flag entries.
      foreach (KeyValuePair<String, String> attribute in SelectedBIOSAttributes)
      {
        sbStr.Append(attribute.Key);
        sbStr.Append(" = ");
        sbStr.Append(attribute.Value);
        sbStr.Append(Log.STR_DELIM);
      }
      sbStr.Append("ContinueOnError: " + ContinueOnError + Log.STR_DELIM);
      sbStr.Append("Reboot: " + Reboot + Log.CLASS_END);
      return sbStr.ToString();
    }
  }
}
