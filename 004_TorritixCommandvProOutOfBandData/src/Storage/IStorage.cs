using System;
using System.Collections.Generic;
using Torritix.Command.vProOutOfBand.Data.Reports;
using Torritix.Command.vProOutOfBand.Data.Settings;
using Torritix.Command.vProOutOfBand.Data.Settings.KVM;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.Defs;
using ConnectionInfo = Torritix.Command.vProOutOfBand.Data.Settings.Connection.Connection;

namespace Torritix.Command.vProOutOfBand.Data.Storage
{
    /// <summary>
    /// The storage layer of the out-of-band plugin: tasks, their results, reports, systems and settings.
    /// </summary>
    public interface IStorage
    {
        ICollection<TaskResults> GetTaskResults(int taskID);
        TaskResults GetTaskResults(int taskID, string networkAddress);
        bool SetTaskResults(int taskID, TaskResults taskResults);
        bool CancelTask(int taskID);
        ConnectionInfo GetConnection();
        bool SetCredentials(string username, string password, string winUsername, string winPassword);
        TaskStatus GetTaskStatus(int taskID);
        bool SetTaskStatus(int taskID, TaskStatus status);
        List<int> DeleteAllTasks();
        bool ForceDeleteTask(int taskID);
        bool DeleteTask(int taskID);
        ICollection<Report> GetReportContent(Report.ReportType reportType, ICollection<string> networkAddresses);
        bool SetReportContent(Report report);
        Torritix_OOBCertificateLocation GetCertificateLocation(int ID);
        int getCertificateLocationTableCount();
        void addCertificateLocationTable();
        bool CertificateLocationIDExists(int ID);
        void SetCertificateLocation(Torritix_OOBCertificateLocation cl);
        bool UpdateTaskBegin(int taskID);
        bool UpdateTaskEnd(int taskID);
        bool UpdateTask(Task task);
        int GetTaskExecutionTime(int taskID);
        bool SetTaskExecutionTime(int taskID, int executionTime);
        IEnumerable<SccmSystem> GetSccmSystems();
        IEnumerable<DiscoveredSystem> GetDiscoveredSystems();
        void CleanTorritix_OOBSystems(List<string> systems);
        void ClearTorritix_OOBSystems();
        IEnumerable<SccmSystem> SetSbsSystems(List<DiscoveredSystem> DiscoveredClients);
        Torritix_OOBCountryCode getCountryCode(int ID);
        List<Torritix_OOBCountryCode> getCountryCodeList();
        void addCountryCodeTable();
        void populateCountryCodeTable();
        SystemInfo GetSystemInfo(string networkAddress);
        bool SetSystemInfo(SystemInfo systemInfo);
        int CreateTask(Task task);
        bool RerunTask(int taskID, DateTime? scheduledTime);
        bool RerunTask(int taskID, DateTime? scheduledTime, bool rerunAll);
        void ManageTaskHistory();
        bool ExportCertificateHash(string currentPassword, string newPassword, string usbDrive, string setupVersion, FileSystemType? fileSystem,
            bool startOOBProv, int maxSystems, bool enableUCPolicyConfig, Certificate certificates);
        FormatDriveErrorType FormatDrive(string usbDrive, FileSystemType? fileSystem);
        Torritix_OOBTaskList GetTaskList(int CategoryID);
        int getTaskListTableCount();
        void addTaskListTable();
        bool TaskListIDExists(int CategoryID);
        void SetTaskList(Torritix_OOBTaskList cl);
        bool EstablishKVMSession(Client client, UserKVMSettings userKVMSettings);
        KVMSettings GetKVMSettings();
        bool SetKVMSettings(KVMSettings kvmSettings);
        Task GetTask(int taskID);
        ICollection<Task> GetTasks(TaskFilter taskFilter);
        ICollection<Task> GetTasks(TaskFilter taskFilter, int maximum);
        ICollection<Task> GetTasks(TaskFilter taskFilter, int maximum, bool readOnly);
    }
}
