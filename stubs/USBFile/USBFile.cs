// Stand-in for the AMT SDK's USB provisioning file tool (USBFile.exe), which can't be had here. It takes the
// arguments Storage.ExportCertificateHash gives it and writes the provisioning file named by -create in a plain
// text form of its own: the passwords, version and options, the certificate's hash computed from the file by the
// named algorithm, and one record per system. It prints what it wrote (not the passwords) and exits 0, or prints why and exits 1.
//   USBFile.exe -create <file> <current> <new> -v <version> -amt -ztc 1 -prov <0|1> [-consume 1 -nrec <n>]
//               -userConsentPolicy <0|1> [-hash <certificate file> <name> <SHA1|SHA256|SHA384>]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

static class USBFile
{
    static int Main(string[] args)
    {
        try
        {
            var values = new Dictionary<string, string[]>();
            for (int i = 0; i < args.Length; i++)
            {
                int count = args[i] == "-create" || args[i] == "-hash" ? 3 : args[i] == "-amt" ? 0 : 1;
                if (!args[i].StartsWith("-") || i + count >= args.Length)
                    throw new ArgumentException("missing value for " + args[i]);
                values[args[i]] = args.Skip(i + 1).Take(count).ToArray();
                i += count;
            }
            foreach (string required in new[] { "-create", "-v", "-prov", "-userConsentPolicy" })
                if (!values.ContainsKey(required))
                    throw new ArgumentException("missing value for " + required);

            var text = new StringBuilder();
            string[] create = values["-create"];
            text.AppendLine("CurrentPassword=" + create[1]).AppendLine("NewPassword=" + create[2]);
            text.AppendLine("Version=" + values["-v"][0]).AppendLine("AMT=" + values.ContainsKey("-amt"));
            foreach (string option in new[] { "-ztc", "-prov", "-consume", "-userConsentPolicy" })
                if (values.ContainsKey(option))
                    text.AppendLine(option.Substring(1) + "=" + values[option][0]);
            if (values.ContainsKey("-hash"))
            {
                string[] hash = values["-hash"];
                byte[] certificate = File.ReadAllBytes(hash[0]);
                using (HashAlgorithm algorithm = HashAlgorithm.Create(hash[2]))
                {
                    if (algorithm == null)
                        throw new ArgumentException("unknown hash algorithm " + hash[2]);
                    text.AppendLine("Hash=" + hash[2] + " " + BitConverter.ToString(algorithm.ComputeHash(certificate)).Replace("-", "") + " " + hash[1]);
                }
            }
            int records = values.ContainsKey("-nrec") ? int.Parse(values["-nrec"][0]) : 1;
            for (int n = 1; n <= records; n++)
                text.AppendLine("Record=" + n);

            File.WriteAllText(create[0], text.ToString());
            Console.WriteLine("Wrote " + create[0] + ": version " + values["-v"][0] + ", " + records + " record(s)" +
                (values.ContainsKey("-hash") ? ", " + values["-hash"][2] + " hash of " + values["-hash"][0] : ""));
            return 0;
        }
        catch (Exception e)
        {
            Console.WriteLine("USBFile: " + e.Message);
            return 1;
        }
    }
}
