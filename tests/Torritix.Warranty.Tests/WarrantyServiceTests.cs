using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Torritix.Command.Warranty.DataObject;
using Torritix.Command.Warranty.Properties;
using Torritix.Command.Warranty.Service;
using Xunit;

namespace Torritix.Warranty.Tests
{
    public class WarrantyServiceTests
    {
        /// <summary>
        /// Runs a retrieval against a stand-in service that fails its first calls, and returns the
        /// batch events, the completion event and the service.
        /// </summary>
        private static WarrantyEventArgs Run(string[] tags, int callsToFail, Action<WarrantyService> setUp,
            out List<WarrantyEventArgs> batches, out WarrantyService service, Action<WarrantyService> whileRunning = null, WarrantyService reuse = null)
        {
            // A reused service keeps its proxy, and so the address of the stand-in it was first given.
            const string url = "Torritix_Command_Warranty_com_torritix_xserv_AssetService";
            WarrantyServiceStub stub = new WarrantyServiceStub("assets.xml", reuse == null ? 0 : new Uri((string)Settings.Default[url]).Port, callsToFail);
            try
            {
                Settings.Default[url] = stub.Url;
                WarrantyService warranty = reuse ?? new WarrantyService { SecondsBetweenRetries = 1 };
                setUp(warranty);
                List<WarrantyEventArgs> received = new List<WarrantyEventArgs>();
                WarrantyEventArgs completed = null;
                ManualResetEvent done = new ManualResetEvent(false);
                warranty.WarrantyInfoReceived += (s, e) => { lock (received) received.Add(e); };
                warranty.WarrantyRequestCompleted += (s, e) => { completed = e; done.Set(); };
                warranty.StartWarrantyRetrieval(tags);
                if (whileRunning != null) whileRunning(warranty);
                Assert.True(done.WaitOne(60000));
                batches = received;
                service = warranty;
                return completed;
            }
            finally
            {
                stub.Stop();
            }
        }

        [Fact]
        public void W2_FetchesWarrantyOfSeveralBatchesOnSeveralThreads()
        {
            List<WarrantyEventArgs> batches;
            WarrantyService service;
            WarrantyEventArgs completed = Run(new[] { "ABC1234", "DEF5678", "GHI9012", "NOSUCH1" }, 0,
                s => { s.ServiceTagsPerQuery = 2; s.ThreadCount = 5; Assert.True(s.IsAccessible()); },
                out batches, out service);

            Assert.Equal(WarrantyEventArgs.WarrantyEvents.Success, completed.Status);
            Assert.Equal(2, service.ThreadCount);
            Assert.Equal(new[] { "ABC1234,DEF5678", "GHI9012,NOSUCH1" }, batches.Select(b => b.ServiceTags).OrderBy(t => t));
            Assert.All(batches, b => Assert.Equal(WarrantyEventArgs.WarrantyEvents.Success, b.Status));
            Assert.Equal(new[] { "ABC1234", "DEF5678", "GHI9012" }, service.WarrantyInfo.Select(w => w.ServiceTag).OrderBy(t => t));
            WarrantyObject abc = service.WarrantyInfo.Single(w => w.ServiceTag == "ABC1234");
            Assert.Equal("M100", abc.SystemModel);
            Assert.Equal("Meridian", abc.SystemType);
            Assert.Equal(new[] { TypeOfEntitlement.Expired, TypeOfEntitlement.Active }, abc.Entitlements.Select(e => e.Entitlement).ToArray());
            Assert.Equal(1176, abc.Entitlements[1].DaysLeft);
            Assert.Equal(new DateTime(2030, 3, 4), abc.Entitlements[1].EndDate);
        }

        [Fact]
        public void Batches_HoldServiceTagsPerQueryConsecutiveTags_AndBatchesWithNoAssetAreUnknown()
        {
            List<WarrantyEventArgs> batches;
            WarrantyService service;
            Run(new[] { "A1", "B2", "C3", "D4", "E5" }, 0, s => { s.ServiceTagsPerQuery = 2; s.ThreadCount = 1; }, out batches, out service);

            Assert.Equal(new[] { "A1,B2", "C3,D4", "E5" }, batches.Select(b => b.ServiceTags));
            Assert.All(batches, b => Assert.Equal(WarrantyEventArgs.WarrantyEvents.Unknown, b.Status));
            Assert.Empty(service.WarrantyInfo);
        }

        [Fact]
        public void Retries_AreMadeUntilRetriesIsExceeded()
        {
            List<WarrantyEventArgs> batches;
            WarrantyService service;
            Run(new[] { "GHI9012" }, 2, s => s.Retries = 2, out batches, out service);
            Assert.Equal(WarrantyEventArgs.WarrantyEvents.Success, batches.Single().Status);

            WarrantyEventArgs completed = Run(new[] { "GHI9012" }, 2, s => s.Retries = 1, out batches, out service);
            Assert.Equal(WarrantyEventArgs.WarrantyEvents.RetriesExceeded, batches.Single().Status);
            Assert.Null(batches.Single().WarrantyList);
            Assert.Equal(WarrantyEventArgs.WarrantyEvents.Success, completed.Status);
            Assert.Empty(service.WarrantyInfo);

            Run(new[] { "GHI9012" }, 5, s => { s.Retries = 1; Assert.False(s.IsAccessible()); }, out batches, out service);
        }

        [Fact]
        public void DuplicateRecordsOfOneServiceTag_GiveOneWarrantyObject()
        {
            List<WarrantyEventArgs> batches;
            WarrantyService service;
            Run(new[] { "DEF5678" }, 0, s => { }, out batches, out service);

            Assert.Single(batches.Single().WarrantyList);
            WarrantyObject def = service.WarrantyInfo.Single();
            Assert.Equal(TypeOfEntitlement.Future, def.Entitlements.Single().Entitlement);
        }

        [Fact]
        public void Cancel_StopsARunningRetrieval()
        {
            List<WarrantyEventArgs> batches;
            WarrantyService service;
            WarrantyEventArgs completed = Run(new[] { "ABC1234", "DEF5678" }, 100,
                s => { s.ServiceTagsPerQuery = 1; s.ThreadCount = 1; s.Retries = 10; s.SecondsBetweenRetries = 30; },
                out batches, out service, s => { Thread.Sleep(500); s.CancelWarrantyRetrieval(); });

            Assert.Equal(WarrantyEventArgs.WarrantyEvents.Cancelled, completed.Status);
            Assert.Empty(batches);
            Assert.Empty(service.WarrantyInfo);

            completed = Run(new[] { "ABC1234" }, 0, s => s.SecondsBetweenRetries = 1, out batches, out service, reuse: service);   // the next retrieval runs
            Assert.Equal(WarrantyEventArgs.WarrantyEvents.Success, completed.Status);
            Assert.Contains("ABC1234", service.WarrantyInfo.Select(w => w.ServiceTag));
            Assert.DoesNotContain("DEF5678", service.WarrantyInfo.Select(w => w.ServiceTag));   // the cancelled run's queue is not carried over
        }
    }
}
