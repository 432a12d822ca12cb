/*
 * Carries one progress update: a status line, its detail text, an optional details section and a
 * completion percentage. The percentage is a plain int with no range check.
 */
using System;
using System.Collections.Generic;

namespace Torritix.CommandIntegrationSuite.SccmUtils
{
    public class ProgressInformation
    {
        public String Status;
        public String StatusDetail;
        public List<DetailsSection> DetailsSectionList;
        public String DetailsSectionString;
        public int PercentCompleted;

        public ProgressInformation(String status, String statusDetail, int percentCompleted)
        {
            Status = status;
            StatusDetail = statusDetail;
            PercentCompleted = percentCompleted;
        }
        /// <summary>
        /// Each constructor sets at most one of DetailsSectionList and DetailsSectionString, and
        /// the other stays null, so readers should check both.
        /// </summary>
        public ProgressInformation(String status, String statusDetail, List<DetailsSection> detailsSectionList, int percentCompleted)
        {
            Status = status;
            StatusDetail = statusDetail;
            DetailsSectionList = detailsSectionList;
            PercentCompleted = percentCompleted;
        }
        public ProgressInformation(String status, String statusDetail, String detailsSectionString, int percentCompleted)
        {
            Status = status;
            StatusDetail = statusDetail;
            PercentCompleted = percentCompleted;
            DetailsSectionString = detailsSectionString;
        }
    }
}
