/*
 * Holds the properties describing one BIOS attribute, with numeric and yes/no values also kept as
 * unparsed strings.
 */
using System;
using System.Collections;

namespace Torritix.Command.vProOutOfBand.Data.Tasks
{
    public class BIOSElements
    {
         public String AttributeName { get; set; }
         public String CurrentValue { get; set; }
         public String DefaultValue { get; set; }
         public String InstanceID { get; set; }
         public String IsreadOnly { get; set; }
         public String LowerBound { get; set; }
         public String ScalarIncrement { get; set; }
         public String UpperBound { get; set; }

         public String IsSet { get; set; }
         public String MaxLength { get; set; }
         public String MinLength { get; set; }
         public String PasswordEncodign { get; set; }
         public String PendingValues { get; set; }

         public ArrayList PossibleValues
         {
             get { return possibleValues; }
             set { possibleValues = value; }
         }

         /// <summary>
         /// Starts as an empty non-generic ArrayList, so items come back as object and must be
         /// cast. The setter can replace it with null.
         /// </summary>
         private ArrayList possibleValues = new ArrayList();
    }
}
