using System;
using System.ComponentModel;
using System.Reflection;
using Torritix.Command.vProOutOfBand.Utils;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
  /// <summary>
  /// This class is the base class for all Tasks
  /// </summary>
  public class Task
  {
    
    // Task member variables
    private string _description;
    /// <summary>
    /// Null means no scheduled time; PrepareForClone resets the value to this state.
    /// </summary>
    private DateTime? _scheduledTime = null;
    private bool _runNow;
    private string _tempTime;
    private string _clientName;
    private System.Collections.Generic.ICollection<Client> _clients;

    /// <summary>
    /// Gets or sets the task ID.
    /// </summary>
    /// <value> default = 0.
    /// </value>
    public int TaskID { get; set; }
    /// <summary>
    /// Gets or sets the type of the task.
    /// </summary>
    /// <value>
    /// The type of the task.
    /// </value>
    public TaskType TaskType { get; set; }
    /// <summary>
    /// Gets or sets the status.
    /// </summary>
    /// <value>
    /// The status.
    /// </value>
    public TaskStatus Status { get; internal set; }
    /// <summary>
    /// Gets or sets the execution time.
    /// </summary>
    /// <value>
    /// The execution time.
    /// </value>
    public int ExecutionTime { get; internal set; }
    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    /// <value>
    /// The description.
    /// </value>
    public string Description
    {
      get
      {
        return _description;
      }
      set
      {
        _description = value;
      }
    }
    /// <summary>
    /// Gets or sets the scheduled time.
    /// </summary>
    /// <value>
    /// The scheduled time.
    /// </value>
    public DateTime? ScheduledTime
    {
      get
      {
        return _scheduledTime;
      }
      set
      {
        _scheduledTime=value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [run now].
    /// </summary>
    /// <value>
    /// <c>true</c> if [run now]; otherwise, <c>false</c>.
    /// </value>
    public bool RunNow
    {
      get
      {
        return _runNow;
      }
      set
      {
        _runNow = value;
      }
    }
    /// <summary>
    /// Gets or sets the temporary time.
    /// </summary>
    /// <value>
    /// The temporary time.
    /// </value>
    public string TempTime
    {
      get
      {
        return _tempTime;
      }
      set
      {
        _tempTime = value;
      }
    }

    /// <summary>
    /// Gets or sets the name of the client.
    /// </summary>
    /// <value>
    /// The name of the client.
    /// </value>
    public string ClientName
    {
      get
      {
        return _clientName;
      }
      set
      {
        _clientName = value;
      }
    }

    /// <summary>
    /// Gets or sets the clients.
    /// Useful for displaying the client associated with the task.
    /// </summary>
    /// <value>
    /// The clients.
    /// </value>
    public System.Collections.Generic.ICollection<Client> Clients
    {
      get
      {
        return _clients;
      }
      set
      {
        _clients = value;
      }
    }
    /// <summary>
    /// Temporary minimum time between the scheduled task execution time and the end of the maintenance window
    /// </summary>
    public static int PostrunMin = 10;

    #region ConstructorsMethods

    /// <summary>
    /// Initializes a new instance of the <see cref="Task"/> class.
    /// By default the run now is true.
    /// </summary>
    public Task()
    {
      // run the task next time the service runs, true by default.
      RunNow = true;

    }

    /// <summary>
    /// Gets the description for a task type.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns>The task type description.</returns>
    public static string GetDescription(Enum value)
    {
      // GetField looks the member up by the enum's name, so a value with no named member (for
      // example a cast integer or a combination of flags) gives null here and the next line throws
      // NullReferenceException.
      FieldInfo fi = value.GetType().GetField(value.ToString());
      DescriptionAttribute[] attrs = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
      Log.Write(LogLevelEnum.TRACE, "TASKS-GDM1", "returning task attributes");
      // Without a Description attribute the member name itself is returned, so every named enum
      // value gets some text.
      return attrs.Length > 0 ? attrs[0].Description : value.ToString();
    }

    /// <summary>
    /// Prepares for clone adding a new task.
    /// </summary>
    public void PrepareForClone()
    {
      Log.Write(LogLevelEnum.TRACE, "TASKS-PFC1", " Initializing Clone");
      // Zeroing TaskID marks the copy as a new task that has not been stored yet; the 0 matches
      // the documented default.
      this.TaskID = 0;
      this.ExecutionTime = 0;
      // Clearing the schedule keeps the copy from inheriting the source's time slot, while RunNow,
      // Description and ClientName carry over unchanged.
      this.ScheduledTime = null;
    }

    /// <summary>
    /// Returns a string that represents the current object.
    /// </summary>
    /// <returns>
    /// A string that represents the current object.
    /// </returns>
    public override string ToString()
    {
      // Only the opening marker is written here; derived classes append their own fields and the
      // closing Log.CLASS_END. A null Description or ScheduledTime appears as empty text instead
      // of throwing.
      return Log.CLASS_BEGIN + "taskType: " + TaskType + Log.STR_DELIM +
        "description: " + Description + Log.STR_DELIM +
        "scheduledTime: " + ScheduledTime + Log.STR_DELIM +
        "runNow: " + RunNow + Log.STR_DELIM + "clientName: " + ClientName;
    }

    #endregion ConstructorsMethods
  }
}
