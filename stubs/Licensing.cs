// Stand-in for the licence toolkit (App.Licensing: LicenseService, License, ImportResult) and for
// the members of the protector's licence runtime (Licensing.ActivationLicenseProvider) that
// in-build code calls. It never grants a licence: every key file is refused, nothing is registered
// or active, no licence entry or feature exists, and no key, setting or date changes that. It only
// computes the machine code shown for registration.
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace App.Licensing
{
    public enum ImportResult
    {
        /// <summary>No key file was given or it could not be found or read.</summary>
        NotFound,
        BadKey,
        Expired,
        WrongProduct,
        TrialKey,
        GNBLIDHONKKGJPJMNBCLJNBKKNIIEEKGNBJPO,
        GMGKLAPAFNHKOHKGCPPJHGHLBPDLPFOJDBBI,
        Success
    }

    /// <summary>
    /// The current licence: always the absent one. It has no entries, no days, no expiry date,
    /// and every state query answers as for a licence that grants nothing.
    /// </summary>
    public class License
    {
        private readonly ImportResult record;

        internal License(ImportResult record)
        {
            this.record = record;
        }

        public DateTime ExpirationDate
        {
            get
            {
                return DateTime.MinValue;
            }
        }

        public int ExpirationDays
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// The result of reading the key file behind this licence.
        /// </summary>
        public ImportResult GetLicenseRecord()
        {
            return record;
        }

        public ImportResult FJDCFMKGDFEBIJACHKHANJOBGNLEDIHOJGAO()
        {
            return record;
        }

        /// <summary>
        /// The licence's entries (name to value): none.
        /// </summary>
        public SortedList IAFKNCCNCOOMJGCGKIDABCADOFNCJMCBOOFO()
        {
            return new SortedList();
        }

        /// <summary>
        /// Days counted on the licence: none.
        /// </summary>
        public int NNAGBBHFNCAJNDGMHNGBIDMNMPGICDFHKLKF()
        {
            return 0;
        }

        /// <summary>
        /// Whether the licence's usable period is over: always, as there is none.
        /// </summary>
        public bool AHHNOBFPHKLBMKODLLJKAGCIAJIBEFCFLJGH()
        {
            return true;
        }

        public bool MDKPCMMNBCFEOAFHFIECDFHAPMPGLPJIBFGG()
        {
            return false;
        }

        public bool CMEEJOFCEEEHLNFBAIHJNGBFPEOHGECCCCCB()
        {
            return false;
        }

        public bool OHJGONPCIJGFCKFHHKEIGDMMIMKEDABKMIMK()
        {
            return false;
        }
    }

    public class LicenseService
    {
        private static readonly object Sync = new object();
        private static readonly LicenseService Instance = new LicenseService();
        private static string keyPath;

        private LicenseService()
        {
        }

        /// <summary>
        /// Number of registered instances: none.
        /// </summary>
        public int Instances
        {
            get
            {
                return 0;
            }
        }

        public static LicenseService GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Sets the key file that DecodeLicenseFile reads.
        /// </summary>
        public static void SetKeyPath(string path)
        {
            lock (Sync)
            {
                keyPath = path;
            }
        }

        public static License GetCurrentLicense()
        {
            return new License(Instance.DecodeLicenseFile());
        }

        public static License FMKIKIGMHBFPKCOHEPLEABAPDLBMDIBNIAII()
        {
            return GetCurrentLicense();
        }

        /// <summary>
        /// Reads the key file set by SetKeyPath. A missing or unreadable file gives NotFound; any
        /// file that can be read is refused as BadKey.
        /// </summary>
        public ImportResult DecodeLicenseFile()
        {
            string path;
            lock (Sync)
            {
                path = keyPath;
            }
            if (string.IsNullOrEmpty(path))
            {
                return ImportResult.NotFound;
            }
            try
            {
                File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                return ImportResult.NotFound;
            }
            return ImportResult.BadKey;
        }

        public bool IsRegistered()
        {
            return false;
        }

        public bool IsActive()
        {
            return false;
        }

        /// <summary>
        /// The registered licence's entries (name to value): none.
        /// </summary>
        public SortedList GetLicenses()
        {
            return new SortedList();
        }

        /// <summary>
        /// The distributor named by a licence: none.
        /// </summary>
        public string GetDistributorId()
        {
            return "";
        }
    }
}

namespace Licensing
{
    /// <summary>
    /// The machine code a user quotes to register: six groups of four hexadecimal digits, one per
    /// machine property, "0000" for a property left out.
    /// </summary>
    internal static class MachineIdentifier
    {
        public static string GetMachineId(bool includeName, bool includeSystem, bool includeProcessors, bool includeDomain, bool includeVersion, bool includeDirectory)
        {
            bool[] include = { includeName, includeSystem, includeProcessors, includeDomain, includeVersion, includeDirectory };
            string[] properties =
            {
                Environment.MachineName,
                Environment.OSVersion.Platform.ToString(),
                Environment.ProcessorCount.ToString(),
                Environment.UserDomainName,
                Environment.OSVersion.Version.ToString(),
                Environment.SystemDirectory
            };
            StringBuilder code = new StringBuilder();
            using (SHA256 sha = SHA256.Create())
            {
                for (int i = 0; i < properties.Length; i++)
                {
                    if (i > 0)
                    {
                        code.Append('-');
                    }
                    if (include[i])
                    {
                        byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(properties[i] ?? ""));
                        code.Append(hash[0].ToString("X2")).Append(hash[1].ToString("X2"));
                    }
                    else
                    {
                        code.Append("0000");
                    }
                }
            }
            return code.ToString();
        }
    }

    /// <summary>
    /// The members of the protector's licence runtime that in-build code calls: the machine code
    /// (blm) under a shared lock.
    /// </summary>
    public static class ActivationLicenseProvider
    {
        public static readonly object SyncRoot = new object();

        /// <summary>
        /// Whether blm may reuse a code it computed before; the in-build caller passes false, and
        /// this stand-in computes each code anew.
        /// </summary>
        public static void bkr(bool useCache)
        {
        }

        public static string blm(bool option1, bool option2, bool option3, bool option4, bool option5, bool option6)
        {
            return MachineIdentifier.GetMachineId(option1, option2, option3, option4, option5, option6);
        }
    }
}
