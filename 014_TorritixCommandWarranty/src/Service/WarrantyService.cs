/*
 * Runs a batch lookup of warranty data for a list of service tags against the AssetService web
 * service, spread over several background threads. StartWarrantyRetrieval fills a shared queue and
 * starts one monitor thread. That thread sizes and starts the worker threads and then polls them
 * until all have stopped. Each worker repeatedly takes up to ServiceTagsPerQuery tags from the
 * queue, sends them as one comma-joined request with retries, adds the results to the shared list
 * and raises WarrantyInfoReceived. The queue, result list, cancel flag and one lazily built
 * AssetService client are shared by all threads, and WarrantyRequestCompleted fires last from the
 * monitor thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net;

using Torritix.CommonFramework.Logging;
using Torritix.Command.Warranty.DataObject;
using Torritix.Command.Warranty.com.torritix.xserv;

namespace Torritix.Command.Warranty.Service
{
    public delegate void WarrantyInfoReceivedEventHandler(object sender, WarrantyEventArgs e);
    public delegate void WarrantyRetrievalCompletedEventHandler(object sender, WarrantyEventArgs e);

    public class WarrantyService
    {
        /// <summary>
        /// Sent as the application name argument of every GetAssetInformation call, both in the
        /// access check and in the batch requests.
        /// </summary>
        private const string APPLICATION_NAME_DEFAULT = "Torritix Command | Warranty";
        private const string SERVICE_TAG_SEPARATOR = ",";
        /// <summary>
        /// MILLISECONDS_PER_SECOND turns the retry interval, which is kept in seconds, into the
        /// milliseconds that Thread.Sleep takes. THREAD_CHECK_INTERVAL is already in milliseconds
        /// and sets how often the monitor polls its workers.
        /// </summary>
        private const int MILLISECONDS_PER_SECOND = 1000;
        private const int THREAD_CHECK_INTERVAL = 2000;
        /// <summary>
        /// The public setters enforce these MINIMUM and MAXIMUM bounds by clamping, so an
        /// out-of-range value is replaced by the nearest bound rather than rejected.
        /// </summary>
        public const int MINIMUM_THREAD_COUNT = 1;
        public const int MAXIMUM_THREAD_COUNT = 10;
        private const int DEFAULT_THREAD_COUNT = MAXIMUM_THREAD_COUNT;
        public const int MINIMUM_RETRIES = 0;
        public const int MAXIMUM_RETRIES = 10;
        private const int DEFAULT_RETRIES = 3;
        public const int MINIMUM_RETRY_INTERVAL = 1 /* seconds */;
        public const int MAXIMUM_RETRY_INTERVAL = 30 /* seconds */;
        private const int DEFAULT_RETRY_INTERVAL = 2 /* seconds */;
        /// <summary>
        /// Caps how many service tags are joined into one request string, so 250 queued tags at the
        /// default of 100 become three requests of 100, 100 and 50.
        /// </summary>
        public const int MAXIMUM_SERVICE_TAGS_PER_QUERY = 100;
        public const int MINIMUM_SERVICE_TAGS_PER_QUERY = 1;
        private const int DEFAULT_SERVICE_TAGS_PER_QUERY = MAXIMUM_SERVICE_TAGS_PER_QUERY;

        /// <summary>
        /// Raised by worker threads once per batch, with the batch's tag string and a
        /// RetriesExceeded, Unknown, Success or Cancelled status. Handlers therefore run on
        /// background threads, and several may run at the same time.
        /// </summary>
        public event WarrantyInfoReceivedEventHandler WarrantyInfoReceived;
        /// <summary>
        /// Raised exactly once per retrieval, from the monitor thread after every worker has
        /// stopped. It carries a null list, an empty tag string and either Success or Cancelled.
        /// </summary>
        public event WarrantyRetrievalCompletedEventHandler WarrantyRequestCompleted;

        protected virtual void OnWarrantyInfoReceived(WarrantyEventArgs e)
        {
            if (this.WarrantyInfoReceived != null) 
            {
                this.WarrantyInfoReceived(this, e);
            }
        }
        protected virtual void OnWarrantyRequestCompleted(WarrantyEventArgs e)
        {
            if (this.WarrantyRequestCompleted != null)
            {
                this.WarrantyRequestCompleted(this, e);
            }
        }

        private string _applicationName = APPLICATION_NAME_DEFAULT;
        public string ApplicationName
        {
            get
            {
                return _applicationName;
            }
            set
            {
                _applicationName = value;
            }
        }

        int _threadCount = DEFAULT_THREAD_COUNT;
        /// <summary>
        /// Clamped to 1 through 10, so setting 0 stores 1 and setting 25 stores 10. MonitorThreads
        /// may also lower it through this setter before starting workers.
        /// </summary>
        public int ThreadCount
        {
            get
            {
                return _threadCount;
            }
            set
            {
                if (value < MINIMUM_THREAD_COUNT)
                {
                    _threadCount = MINIMUM_THREAD_COUNT;
                }
                else if (value > MAXIMUM_THREAD_COUNT)
                {
                    _threadCount = MAXIMUM_THREAD_COUNT;
                }
                else
                {
                    _threadCount = value;
                }
            }
        }

        public string ProxyServer { get; set; }
        public string ProxyUserName { get; set; }
        public string ProxyUserPassword { get; set; }
        public string ProxyUserDomain { get; set; }

        /// <summary>
        /// Picks credentials in three cases. With no user name it uses the process's default
        /// credentials, with a name but no domain it builds a name/password pair, and otherwise it
        /// builds a name/password/domain credential.
        /// </summary>
        private ICredentials ProxyUserCredentials
        {
            get
            {
                if (String.IsNullOrEmpty(this.ProxyUserName))
                {
                    return CredentialCache.DefaultCredentials;
                }
                else if (String.IsNullOrEmpty(this.ProxyUserDomain))
                {
                    return new NetworkCredential(this.ProxyUserName, this.ProxyUserPassword);
                }
                else
                {
                    return new NetworkCredential(this.ProxyUserName, this.ProxyUserPassword, this.ProxyUserDomain);
                }
            }
        }

        int _retries = DEFAULT_RETRIES;
        /// <summary>
        /// Number of extra attempts after the first failure, clamped to 0 through 10. Each loop
        /// therefore makes up to Retries + 1 calls, so the default of 3 gives four calls.
        /// </summary>
        public int Retries
        {
            get
            {
                return _retries;
            }
            set
            {
                if (value < MINIMUM_RETRIES)
                {
                    _retries = MINIMUM_RETRIES;
                }
                else if (value > MAXIMUM_RETRIES)
                {
                    _retries = MAXIMUM_RETRIES;
                }
                else
                {
                    _retries = value;
                }
            }
        }

        int _retryInterval = DEFAULT_RETRY_INTERVAL;
        /// <summary>
        /// Stored in seconds and clamped to 1 through 30. It is multiplied by 1000 before each
        /// sleep, so the default of 2 waits 2000 ms between attempts.
        /// </summary>
        public int SecondsBetweenRetries
        {
            get
            {
                return _retryInterval;
            }
            set
            {
                if (value < MINIMUM_RETRY_INTERVAL)
                {
                    _retryInterval = MINIMUM_RETRY_INTERVAL;
                }
                else if (value > MAXIMUM_RETRY_INTERVAL)
                {
                    _retryInterval = MAXIMUM_RETRY_INTERVAL;
                }
                else
                {
                    _retryInterval = value;
                }
            }
        }

        public LogLevelEnum LogLevel { get; set; }

        /// <summary>
        /// Only as fresh as the monitor's last poll, which runs every two seconds. It reads 0 once
        /// the monitor sees no live workers.
        /// </summary>
        public int ActiveThreads
        {
            get
            {
                return _activeThreads;
            }
        }

        int _serviceTagsPerQuery = DEFAULT_SERVICE_TAGS_PER_QUERY;
        public int ServiceTagsPerQuery
        {
            get
            {
                return _serviceTagsPerQuery;
            }
            set
            {
                if (value < MINIMUM_SERVICE_TAGS_PER_QUERY)
                {
                    _serviceTagsPerQuery = MINIMUM_SERVICE_TAGS_PER_QUERY;
                }
                else if (value > MAXIMUM_SERVICE_TAGS_PER_QUERY)
                {
                    _serviceTagsPerQuery = MAXIMUM_SERVICE_TAGS_PER_QUERY;
                }
                else
                {
                    _serviceTagsPerQuery = value;
                }
            }
        }

        /// <summary>
        /// Set by CancelWarrantyRetrieval and cleared by StartWarrantyRetrieval. Workers read it
        /// between batches and between retries, and the monitor reads it on each poll, all without
        /// a lock.
        /// </summary>
        private bool _cancelRequest;
        public bool IsCancelling
        {
            get { return _cancelRequest; }
        }

        /// <summary>
        /// Tracks the monitor thread, not the workers. It stays true until the completed event
        /// handlers have returned, because that event is raised at the end of the monitor thread.
        /// </summary>
        public bool IsRetrieving
        {
            get
            {
                return (_mainThread != null) && _mainThread.IsAlive;
            }
        }

        private Queue<string> _jobQueue;
        /// <summary>
        /// Receives the deduplicated results of every batch, with writes made under a lock on the
        /// list itself. It is never cleared, so results from earlier retrievals remain in it.
        /// </summary>
        private List<WarrantyObject> _warrantyList;
        public List<WarrantyObject> WarrantyInfo
        {
            get
            {
                return _warrantyList;
            }
        }

        public WarrantyService()
        {
            _assetServiceLock = new object();
            _jobQueue = new Queue<string>();
            _warrantyList = new List<WarrantyObject>();
        }

        private AssetService _assetService;
        private object _assetServiceLock;

        private Thread _mainThread;
        private int _serviceTagsQueued;
        private int _activeThreads;

        /// <summary>
        /// Builds the shared client once, using double-checked locking so that concurrent workers
        /// do not each create one. Proxy and credential settings are read only on this first call,
        /// so later changes to those properties do not reach the existing client.
        /// </summary>
        private AssetService GetAssetService()
        {
            if (_assetService == null)
            {
                lock (_assetServiceLock)
                {
                    if (_assetService == null)
                    {
                        _assetService = new AssetService();

                        if (String.IsNullOrWhiteSpace(this.ProxyServer))
                        {
                            _assetService.Proxy = WebRequest.DefaultWebProxy;
                            Log.Write(LogLevelEnum.DEBUG, "WARRSRV-GAS01", "Using default web proxy");
                        }
                        else
                        {
                            _assetService.Proxy = new WebProxy(this.ProxyServer, true);
                            Log.Write(LogLevelEnum.DEBUG, "WARRSRV-GAS02", String.Format("Using web proxy server: {0}", this.ProxyServer));
                        }

                        _assetService.Credentials = this.ProxyUserCredentials;
                        Log.Write(LogLevelEnum.DEBUG, "WARRSRV-GAS03", String.Format("Proxy credentials: user domain = \"{0}\", user name = \"{1}\"", this.ProxyUserDomain, this.ProxyUserName));
                    }
                }
            }

            return _assetService;
        }

        /// <summary>
        /// Treats a call that does not throw as proof of access; the returned assets are ignored.
        /// It uses the same retry count and interval as the batch requests, so with defaults it can
        /// block the caller for about six seconds before returning false.
        /// </summary>
        public bool IsAccessible()
        {
            bool result = false;

            AssetService assetService = GetAssetService();
            int failCount = 0;
            // A fixed tag string; only whether the call succeeds matters here.
            string serviceTags = "1111111";
            if (assetService != null)
            {
                Guid taskId = System.Guid.NewGuid();
                Log.Write(LogLevelEnum.DEBUG, "WARRSRV-IA01", "Checking for access to web service");
                // failCount rises only on exceptions, so the loop allows Retries + 1 attempts:
                // with Retries = 3, failures 1 to 3 sleep and retry, and the fourth ends the loop.
                while ((failCount <= _retries) && !_cancelRequest)
                {
                    try
                    {
                        Asset[] assetInfo = assetService.GetAssetInformation(taskId, _applicationName, serviceTags);
                        // If no exception is thrown here, then the web service is accessible.
                        break;
                    }
                    catch (Exception ex)
                    {
                        failCount++;
                        if (failCount > _retries)
                        {
                            Log.Write(LogLevelEnum.ERROR, "WARRSRV-IA02", String.Format("Retries exceeded - Reason: {0}", ex.Message));
                        }
                        else
                        {
                            Log.Write(LogLevelEnum.ERROR, "WARRSRV-IA03", String.Format("Time out - Retrying in {0} seconds (retry #{1})", _retryInterval, failCount));
                            Log.Write(LogLevelEnum.ERROR, "WARRSRV-IA03", String.Format("Time out - Reason: {0}", ex.Message));
                            Thread.Sleep(_retryInterval * MILLISECONDS_PER_SECOND);
                        }
                    }
                }
                // The result is true unless failCount passed the retry limit. Leaving the loop
                // through break or through the cancel flag both keep failCount within the limit.
                result = (failCount <= _retries);

                Log.Write(LogLevelEnum.DEBUG, "WARRSRV-IA04", String.Format("Warranty web service accessible: {0}", result));
            }

            return result;
        }

        public void CancelWarrantyRetrieval()
        {
            _cancelRequest = true;

            Log.Write(LogLevelEnum.DEBUG, "WARRSRV-CWR01", "Cancelling warranty retrieval");
        }

        /// <summary>
        /// Validates the input and queues the tags under the queue lock, then hands all further
        /// work to a new monitor thread and returns at once. Results arrive only through the two
        /// events and WarrantyInfo.
        /// </summary>
        public void StartWarrantyRetrieval(IEnumerable<string> serviceTags)
        {
            if (serviceTags == null)
            {
                throw new ArgumentNullException("serviceTags");
            }
            else if (serviceTags.Count() <= 0)
            {
                throw new ArgumentException("A non-empty IEnumerable is required.", "serviceTags");
            }
            else if (this.IsRetrieving)
            {
                throw new InvalidOperationException("A warranty retrieval is already in progress.");
            }
            // Must be reset before the new thread starts, or a flag left over from an earlier
            // cancel would stop the workers at once.
            _cancelRequest = false;

            Log.Write(LogLevelEnum.DEBUG, "WARRSRV-SWR01", "Queueing service tags for warranty information retrieval");
            lock (_jobQueue)
            {
                _jobQueue.Clear();
                foreach (string serviceTag in serviceTags)
                {
                    _jobQueue.Enqueue(serviceTag);
                }
                // Counts duplicates too, because every queued item is counted. MonitorThreads uses
                // this number to decide how many workers to start.
                _serviceTagsQueued = _jobQueue.Count;
            }

            _mainThread = new Thread(MonitorThreads);

            Log.Write(LogLevelEnum.DEBUG, "WARRSRV-SWR02", "Starting warranty retrieval");
            _mainThread.Start();
        }

        /// <summary>
        /// Sends one comma-joined batch with retries and turns the outcome into one
        /// WarrantyInfoReceived event. A blank tag string or a missing client makes it return
        /// without any event.
        /// </summary>
        private void RetrieveServiceTags(string serviceTags)
        {
            AssetService assetService = GetAssetService();
            int failCount = 0;
            if (assetService != null && !String.IsNullOrWhiteSpace(serviceTags))
            {
                Guid taskId = System.Guid.NewGuid();

                Log.Write(LogLevelEnum.DEBUG, "WARRSRV-RST01", String.Format("Task ID {0} - Retrieving warranty information (service tags: {1})",
                                                                        taskId,
                                                                        serviceTags));
                Asset[] assetInfo = null;
                // Cancellation ends this loop early. If no answer had arrived yet, assetInfo is
                // still null and the batch is reported below as Unknown rather than Cancelled.
                while ((failCount <= _retries) && !_cancelRequest)
                {
                    try
                    {
                        assetInfo = assetService.GetAssetInformation(taskId, _applicationName, serviceTags);
                        break;
                    }
                    catch (Exception ex)
                    {
                        failCount++;
                        if (failCount > _retries)
                        {
                            Log.Write(LogLevelEnum.ERROR, "WARRSRV-RST02", String.Format("Task ID {0} - Retries exceeded", taskId));
                            Log.Write(LogLevelEnum.ERROR, "WARRSRV-RST02", String.Format("Task ID {0} - Reason: {1}", taskId, ex.Message));
                        }
                        else
                        {
                            Log.Write(LogLevelEnum.ERROR, "WARRSRV-RST03", String.Format("Task ID {0} - Retrying in {1} seconds (retry #{2})", 
                                taskId, _retryInterval, failCount));
                            Log.Write(LogLevelEnum.ERROR, "WARRSRV-RST03", String.Format("Task ID {0} - Reason: {1}", taskId, ex.Message));

                            Thread.Sleep(_retryInterval * MILLISECONDS_PER_SECOND);
                        }
                    }
                }

                // Exhausted retries are reported as RetriesExceeded, and an empty or null answer
                // as Unknown; in both cases the event carries a null list and the batch's tag
                // string.
                if (failCount > _retries)
                {
                    OnWarrantyInfoReceived(new WarrantyEventArgs(null, serviceTags, WarrantyEventArgs.WarrantyEvents.RetriesExceeded));
                }
                else if ((assetInfo == null) || (assetInfo.Count() <= 0))
                {
                    OnWarrantyInfoReceived(new WarrantyEventArgs(null, serviceTags, WarrantyEventArgs.WarrantyEvents.Unknown));
                }
                else if ((assetInfo != null) && (assetInfo.Count() > 0))
                {
                    DateTime timestamp = System.DateTime.Now;
                    List<string> validTag = new List<string>();

                    List<WarrantyObject> warrantyList = new List<WarrantyObject>();
                    // Keeps only the first asset converted for each service tag. If the service
                    // returns two assets that map to the same tag, the second is dropped from both
                    // the list and the count.
                    foreach (Asset asset in assetInfo)
                    {
                        WarrantyObject warranty = Utils.AssetToWarrantyObject(asset, timestamp);
                        if (!validTag.Contains(warranty.ServiceTag))
                        {
                            warrantyList.Add(warranty);
                            validTag.Add(warranty.ServiceTag);
                        }
                    }

                    string message = String.Format("Task ID {0} - Received warranty information for {1} service tags ({2})",
                                                    taskId,
                                                    validTag.Count,
                                                    String.Join(SERVICE_TAG_SEPARATOR, validTag.ToArray()));
                    Log.Write(LogLevelEnum.DEBUG, "WARRSRV-RST04", message);

                    lock (_warrantyList)
                    {
                        _warrantyList.AddRange(warrantyList);
                    }

                    // A cancel that arrives after the answer still delivers the received list, but
                    // marks it Cancelled instead of Success.
                    WarrantyEventArgs.WarrantyEvents status = (_cancelRequest ? WarrantyEventArgs.WarrantyEvents.Cancelled : WarrantyEventArgs.WarrantyEvents.Success);
                    Log.Write(LogLevelEnum.DEBUG, "WARRSRV-RST05", String.Format("Task ID {0} - Task execution status = {1}", taskId, status));
                    OnWarrantyInfoReceived(new WarrantyEventArgs(warrantyList, serviceTags, status));
                }
            }
        }

        /// <summary>
        /// Worker loop that runs until the queue is empty or a cancel is requested. Dequeuing
        /// happens under the queue lock so that no two workers take the same tag, while the web
        /// call itself runs outside the lock so other workers can proceed.
        /// </summary>
        private void JobQueueWorker()
        {
            int count = 0;
            lock (_jobQueue)
            {
                count = _jobQueue.Count();
            }

            while ((count > 0) && !_cancelRequest)
            {
                StringBuilder tagList = new StringBuilder();
                lock (_jobQueue)
                {
                    int index = 0;
                    // index++ compares before incrementing, so exactly _serviceTagsPerQuery tags
                    // are taken when enough are queued. At 100 per query, a queue of 130 yields a
                    // batch of 100, leaving 30 for the next pass.
                    while ((_jobQueue.Count > 0) && (index++ < _serviceTagsPerQuery))
                    {
                        if (tagList.Length > 0)
                        {
                            tagList.Append(SERVICE_TAG_SEPARATOR);
                        }
                        tagList.Append(_jobQueue.Dequeue());
                    }
                    count = _jobQueue.Count;
                }

                Log.Write(LogLevelEnum.DEBUG, "WARRSRV-JQW01", String.Format("Service tags in job queue: {0}", count));
                if (tagList.Length > 0)
                {
                    this.RetrieveServiceTags(tagList.ToString());
                }

                // The count is read again after the slow web call, because other workers may have
                // emptied the queue meanwhile.
                lock (_jobQueue)
                {
                    count = _jobQueue.Count();
                }
            }
        }

        /// <summary>
        /// Starts _threadCount workers right away, each running JobQueueWorker, and returns them so
        /// the monitor can poll them.
        /// </summary>
        private List<Thread> CreateWorkerThreads()
        {
            List<Thread> thread = new List<Thread>();

            Log.Write(LogLevelEnum.DEBUG, "WARRSRV-CWT01", String.Format("Starting {0} threads", _threadCount));
            while (thread.Count < _threadCount)
            {
                ThreadStart threadStart = new ThreadStart(JobQueueWorker);

                Thread queueWorker = new Thread(threadStart);
                queueWorker.Start();
                thread.Add(queueWorker);

                Log.Write(LogLevelEnum.DEBUG, "WARRSRV-CWT01", String.Format("Thread {0} started", thread.Count));
            }

            return thread;
        }

        /// <summary>
        /// Runs on the monitor thread: it sizes the worker pool, waits for every worker to stop and
        /// then raises the single completed event.
        /// </summary>
        private void MonitorThreads()
        {
            int threadsNeeded = _threadCount;
            if (_serviceTagsPerQuery > 0)
            {
                // Integer division sizes the pool. For example, 350 tags at 100 per query gives 3
                // workers, while 50 tags gives 0, which the ThreadCount setter clamps to 1. The
                // value is applied only when it is below the current count.
                threadsNeeded = _serviceTagsQueued / _serviceTagsPerQuery;
                if (threadsNeeded < _threadCount)
                {
                    ThreadCount = threadsNeeded;
                }
            }

            List<Thread> threadList = this.CreateWorkerThreads();

            Log.Write(LogLevelEnum.DEBUG, "WARRSRV-MT01", "Monitoring warranty retrieval threads");
            if (threadList != null)
            {
                int aliveCount = threadList.Count;
                while (aliveCount > 0)
                {
                    // The first poll comes two seconds after start, so even a quick retrieval
                    // takes at least that long to raise the completed event.
                    Thread.Sleep(THREAD_CHECK_INTERVAL);

                    aliveCount = 0;
                    foreach (Thread thread in threadList)
                    {
                        if (thread.IsAlive)
                        {
                            aliveCount++;

                            if (_cancelRequest)
                            {
                                // On cancel, each worker still alive is aborted at every poll,
                                // including one that is waiting out a retry sleep. It is counted
                                // as alive for that round, so the loop continues until a later
                                // poll finds no live workers.
                                thread.Abort();
                            }
                        }
                    }

                    Log.Write(LogLevelEnum.DEBUG, "WARRSRV-MT02", String.Format("{0}: Active threads = {1}", System.DateTime.Now.ToString("G"), aliveCount));
                    _activeThreads = aliveCount;
                }
            }

            WarrantyEventArgs.WarrantyEvents status = (_cancelRequest ? WarrantyEventArgs.WarrantyEvents.Cancelled : WarrantyEventArgs.WarrantyEvents.Success);
            Log.Write(LogLevelEnum.DEBUG, "WARRSRV-MT03", String.Format("Job execution status = {0}", status));
            // The status depends only on the cancel flag at this moment; failed batches have
            // already been reported through WarrantyInfoReceived and do not change it.
            OnWarrantyRequestCompleted(new WarrantyEventArgs(null, string.Empty, status));
        }
    }
}
