/*
 * Derives machine-bound key strings from hardware identifiers, which it reads through WMI, the
 * network interface API and adapter calls, and it formats generated license keys. BuildPrimaryKey
 * and BuildSecondaryKey turn up to six identifier sources into a six-segment key.
 * FormatKeySegments rebuilds such a key from a cached 29-character string and replaces each
 * dropped segment with filler derived from the text before it. Most identifier getters query their
 * source once and keep the result in a static field guarded by a queried flag, so later calls
 * return the stored value even after a failure. GenerateLicenseKey and GenerateFallbackKey pass a
 * seed through blq and write its first 16 bytes between fixed affixes, with separators inserted.
 * The remaining helpers read and write files, wrap an RSA key object and run WMI lookups, most of
 * which turn failures into empty strings.
 */
namespace Licensing
{
    internal partial class ActivationLicenseProvider : System.ComponentModel.LicenseProvider
    {
        #region Fields

        private uint instanceSeed = 1;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Takes no arguments and does nothing; every method in this class is static, so an
        /// instance carries only instanceSeed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ActivationLicenseProvider()
        {
        }

        #endregion

        #region Methods

        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string BuildPrimaryKey(bool includeBoard, bool includeMac, bool includeCpu, bool includeAdapter, bool includeSystem, bool includeDisk, bool useCache)
        {
            // Both key builders lock the same SyncRoot, so a cache read or rebuild of one key
            // never overlaps with the other. GenerateFallbackKey calls some of the same identifier
            // getters without taking this lock.
            lock (ActivationLicenseProvider.SyncRoot)
            {
                // A cached key of at least 29 characters is reshaped by FormatKeySegments instead
                // of querying hardware again. 29 is the span FormatKeySegments reads: six
                // 4-character slices at offsets 0, 5, 10, 15, 20 and 25, the last ending at 29.
                // This method reads cachedPrimaryKey but never assigns it.
                if (useCache && ActivationLicenseProvider.cachedPrimaryKey != null && ActivationLicenseProvider.cachedPrimaryKey.Length >= 29)
                {
                    return ActivationLicenseProvider.FormatKeySegments(ActivationLicenseProvider.cachedPrimaryKey, includeBoard, includeMac, includeCpu, includeAdapter, includeSystem, includeDisk);
                }
                // Segments are appended in a fixed order that differs from the parameter order:
                // system, board, network address, CPU, adapter, disk. Each included source
                // contributes bytes 3 and 11 of the array bft returns for the UTF-16 bytes of that
                // identifier. Each byte is formatted with the bfv(40598) format, and every segment
                // except the last is followed by the bfv(1800) separator.
                string key = "";
                if (includeSystem)
                {
                    // An empty identifier still goes through bft, so a missing system value yields
                    // a fixed segment rather than an error, as long as bft returns at least 12
                    // bytes.
                    byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(ActivationLicenseProvider.GetComputerSystemId()));
                    key = hash[3].ToString(w.ResourceStrings.bfv(40598));
                    key = key + hash[11].ToString(w.ResourceStrings.bfv(40598)) + w.ResourceStrings.bfv(1800);
                }
                else
                {
                    // With the system segment excluded, the key starts from the fixed text
                    // bfv(40606). That text becomes the input for the next filler if board is also
                    // excluded.
                    key = w.ResourceStrings.bfv(40606);
                }

                if (includeBoard)
                {
                    byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(ActivationLicenseProvider.GetBoardSerial()));
                    key += hash[3].ToString(w.ResourceStrings.bfv(40598));
                    key = key + hash[11].ToString(w.ResourceStrings.bfv(40598)) + w.ResourceStrings.bfv(1800);
                }
                else
                {
                    // An excluded source is replaced by filler computed from the key built so far,
                    // with a different byte pair for each position: 6/7 here, then 15/7, 2/14, 1/9
                    // and 6/8. The filler therefore depends on every earlier segment.
                    // FormatKeySegments uses the same pairs, so both paths fill a dropped slot
                    // identically when the text before it matches.
                    byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(key));
                    key += hash[6].ToString(w.ResourceStrings.bfv(40598));
                    key = key + hash[7].ToString(w.ResourceStrings.bfv(40598)) + w.ResourceStrings.bfv(1800);
                }

                if (includeMac)
                {
                    byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(ActivationLicenseProvider.GetNetworkAdapterMac()));
                    key += hash[3].ToString(w.ResourceStrings.bfv(40598));
                    key = key + hash[11].ToString(w.ResourceStrings.bfv(40598)) + w.ResourceStrings.bfv(1800);
                }
                else
                {
                    byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(key));
                    // Indexing byte 15 requires bft to return at least 16 bytes for any input.
                    key += hash[15].ToString(w.ResourceStrings.bfv(40598));
                    key = key + hash[7].ToString(w.ResourceStrings.bfv(40598)) + w.ResourceStrings.bfv(1800);
                }

                if (includeCpu)
                {
                    byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(ActivationLicenseProvider.GetCpuSignature()));
                    key += hash[3].ToString(w.ResourceStrings.bfv(40598));
                    key = key + hash[11].ToString(w.ResourceStrings.bfv(40598)) + w.ResourceStrings.bfv(1800);
                }
                else
                {
                    byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(key));
                    key += hash[2].ToString(w.ResourceStrings.bfv(40598));
                    key = key + hash[14].ToString(w.ResourceStrings.bfv(40598)) + w.ResourceStrings.bfv(1800);
                }

                if (includeAdapter)
                {
                    byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(ActivationLicenseProvider.GetAdapterSerial()));
                    key += hash[3].ToString(w.ResourceStrings.bfv(40598));
                    key = key + hash[11].ToString(w.ResourceStrings.bfv(40598)) + w.ResourceStrings.bfv(1800);
                }
                else
                {
                    byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(key));
                    key += hash[1].ToString(w.ResourceStrings.bfv(40598));
                    key = key + hash[9].ToString(w.ResourceStrings.bfv(40598)) + w.ResourceStrings.bfv(1800);
                }

                // The disk segment comes last and gets no trailing separator, so a fully built key
                // is six segments with five separators. If segments are 4 characters and the
                // separator is one character, that is the 29 characters the cache check expects.
                if (includeDisk)
                {
                    byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(ActivationLicenseProvider.GetDiskDriveSerial()));
                    key += hash[3].ToString(w.ResourceStrings.bfv(40598));
                    key += hash[11].ToString(w.ResourceStrings.bfv(40598));
                }
                else
                {
                    byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(key));
                    key += hash[6].ToString(w.ResourceStrings.bfv(40598));
                    key += hash[8].ToString(w.ResourceStrings.bfv(40598));

                    return key;
                }

                return key;
            }
        }

        /// <summary>
        /// Rebuilds a key from a stored one. Each kept segment is copied as a 4-character slice at
        /// offset 0, 5, 10, 15, 20 or 25 of source, and each dropped segment is replaced by filler
        /// computed from the text built so far. The source must hold six 4-character fields, each
        /// of the first five followed by one character that is skipped, 29 characters in all; a
        /// shorter string makes Substring throw. Kept slices are re-joined with bfv(1800), so the
        /// skipped characters of source are never copied.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string FormatKeySegments(
            string source,
            bool keepBoard,
            bool keepMac,
            bool keepCpu,
            bool keepAdapter,
            bool keepSystem,
            bool keepDisk)
        {
            string key = "";
            if (keepSystem)
            {
                // System comes from offset 0; if it is not kept, the key starts from bfv(40606)
                // just as in the builders.
                key = source.Substring(0, 4) + w.ResourceStrings.bfv(1800);
            }
            else
            {
                key = w.ResourceStrings.bfv(40606);
            }

            if (keepBoard)
            {
                // Offsets step by 5 because each 4-character field in source is followed by one
                // skipped character: field k starts at 5 times k, so board (k = 1) is characters 5
                // to 8.
                key = key + source.Substring(5, 4) + w.ResourceStrings.bfv(1800);
            }
            else
            {
                // Same byte pair 6/7 as the builders' board filler, so a dropped board slot here
                // matches one dropped during a build with the same leading text.
                byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(key));
                key += hash[6].ToString(w.ResourceStrings.bfv(40598));
                key = key + hash[7].ToString(w.ResourceStrings.bfv(40598)) + w.ResourceStrings.bfv(1800);
            }

            if (keepMac)
            {
                key = key + source.Substring(10, 4) + w.ResourceStrings.bfv(1800);
            }
            else
            {
                byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(key));
                key += hash[15].ToString(w.ResourceStrings.bfv(40598));
                key = key + hash[7].ToString(w.ResourceStrings.bfv(40598)) + w.ResourceStrings.bfv(1800);
            }

            if (keepCpu)
            {
                key = key + source.Substring(15, 4) + w.ResourceStrings.bfv(1800);
            }
            else
            {
                byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(key));
                key += hash[2].ToString(w.ResourceStrings.bfv(40598));
                key = key + hash[14].ToString(w.ResourceStrings.bfv(40598)) + w.ResourceStrings.bfv(1800);
            }

            if (keepAdapter)
            {
                key = key + source.Substring(20, 4) + w.ResourceStrings.bfv(1800);
            }
            else
            {
                byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(key));
                key += hash[1].ToString(w.ResourceStrings.bfv(40598));
                key = key + hash[9].ToString(w.ResourceStrings.bfv(40598)) + w.ResourceStrings.bfv(1800);
            }

            if (keepDisk)
            {
                // The disk slice ends at index 28, the last of the 29 required characters;
                // anything after it in source is ignored.
                key += source.Substring(25, 4);

                return key;
            }

            // Disk filler uses bytes 6 and 8 with no trailing separator, matching the builders'
            // last segment.
            byte[] lastHash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(key));
            key += lastHash[6].ToString(w.ResourceStrings.bfv(40598));
            key += lastHash[8].ToString(w.ResourceStrings.bfv(40598));

            return key;
        }

        /// <summary>
        /// Builds the same six-segment layout as BuildPrimaryKey, under the same lock and with the
        /// same filler rules. It reads its network segment from GetEthernetMac, its adapter segment
        /// from GetAdapterSerialMap, and its cache from cachedSecondaryKey. The two keys can differ
        /// only when those two sources return different strings from their primary counterparts, or
        /// when the two caches hold different text. A change in one segment also changes every
        /// later filler.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string BuildSecondaryKey(bool includeBoard, bool includeMac, bool includeCpu, bool includeAdapter, bool includeSystem, bool includeDisk, bool useCache)
        {
            lock (ActivationLicenseProvider.SyncRoot)
            {
                if (useCache && ActivationLicenseProvider.cachedSecondaryKey != null && ActivationLicenseProvider.cachedSecondaryKey.Length >= 29)
                {
                    return ActivationLicenseProvider.FormatKeySegments(ActivationLicenseProvider.cachedSecondaryKey, includeBoard, includeMac, includeCpu, includeAdapter, includeSystem, includeDisk);
                }

                string key = "";
                if (includeSystem)
                {
                    byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(ActivationLicenseProvider.GetComputerSystemId()));
                    key = hash[3].ToString(w.ResourceStrings.bfv(40598));
                    key = key + hash[11].ToString(w.ResourceStrings.bfv(40598)) + w.ResourceStrings.bfv(1800);
                }
                else
                {
                    key = w.ResourceStrings.bfv(40606);
                }

                if (includeBoard)
                {
                    byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(ActivationLicenseProvider.GetBoardSerial()));
                    key += hash[3].ToString(w.ResourceStrings.bfv(40598));
                    key = key + hash[11].ToString(w.ResourceStrings.bfv(40598)) + w.ResourceStrings.bfv(1800);
                }
                else
                {
                    byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(key));
                    key += hash[6].ToString(w.ResourceStrings.bfv(40598));
                    key = key + hash[7].ToString(w.ResourceStrings.bfv(40598)) + w.ResourceStrings.bfv(1800);
                }

                if (includeMac)
                {
                    // GetEthernetMac falls back to GetNetworkAdapterMac when it finds no matching
                    // Ethernet adapter or hits an exception, so on such machines this segment
                    // equals the primary key's.
                    byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(ActivationLicenseProvider.GetEthernetMac()));
                    key += hash[3].ToString(w.ResourceStrings.bfv(40598));
                    key = key + hash[11].ToString(w.ResourceStrings.bfv(40598)) + w.ResourceStrings.bfv(1800);
                }
                else
                {
                    byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(key));
                    key += hash[15].ToString(w.ResourceStrings.bfv(40598));
                    key = key + hash[7].ToString(w.ResourceStrings.bfv(40598)) + w.ResourceStrings.bfv(1800);
                }

                if (includeCpu)
                {
                    byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(ActivationLicenseProvider.GetCpuSignature()));
                    key += hash[3].ToString(w.ResourceStrings.bfv(40598));
                    key = key + hash[11].ToString(w.ResourceStrings.bfv(40598)) + w.ResourceStrings.bfv(1800);
                }
                else
                {
                    byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(key));
                    key += hash[2].ToString(w.ResourceStrings.bfv(40598));
                    key = key + hash[14].ToString(w.ResourceStrings.bfv(40598)) + w.ResourceStrings.bfv(1800);
                }

                if (includeAdapter)
                {
                    // GetAdapterSerialMap takes the serial from the first WMI query's records, not
                    // the second's, so this segment can differ from the primary key's adapter
                    // segment.
                    byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(ActivationLicenseProvider.GetAdapterSerialMap()));
                    key += hash[3].ToString(w.ResourceStrings.bfv(40598));
                    key = key + hash[11].ToString(w.ResourceStrings.bfv(40598)) + w.ResourceStrings.bfv(1800);
                }
                else
                {
                    byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(key));
                    key += hash[1].ToString(w.ResourceStrings.bfv(40598));
                    key = key + hash[9].ToString(w.ResourceStrings.bfv(40598)) + w.ResourceStrings.bfv(1800);
                }

                if (includeDisk)
                {
                    byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(ActivationLicenseProvider.GetDiskDriveSerial()));
                    key += hash[3].ToString(w.ResourceStrings.bfv(40598));
                    key += hash[11].ToString(w.ResourceStrings.bfv(40598));
                }
                else
                {
                    byte[] hash = w.ResourceStrings.bft(System.Text.Encoding.Unicode.GetBytes(key));
                    key += hash[6].ToString(w.ResourceStrings.bfv(40598));
                    key += hash[8].ToString(w.ResourceStrings.bfv(40598));

                    return key;
                }

                return key;
            }
        }

        /// <summary>
        /// Produces a key from the fixed seed bfv(40628), optionally prefixed with KeyPrefix, after
        /// passing it through blq. With useMachineKey, it first refreshes LastComputedKey through
        /// GenerateFallbackKey (whose return value is discarded here) and afterwards records the
        /// result in LastLicenseKey. Without useMachineKey, neither static field is written.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string GenerateLicenseKey(bool useMachineKey)
        {
            if (useMachineKey)
            {
                ActivationLicenseProvider.GenerateFallbackKey();
            }

            string key = w.ResourceStrings.bfv(40628);
            if (useMachineKey && ActivationLicenseProvider.KeyPrefix.Length > 0)
            {
                key = ActivationLicenseProvider.KeyPrefix + key;
            }

            key = ActivationLicenseProvider.blq(key);
            // UTF-16 gives two bytes per character, so the 16 bytes read below cover the first 8
            // characters of blq's output; a shorter result makes the loop throw
            // IndexOutOfRangeException.
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(key);

            key = "";
            for (int i = 0; i < 16; i = i + 1)
            {
                // Each byte is formatted with the bfv(40598) format and concatenated in order,
                // forming the middle of the key between the two affixes.
                key += bytes[i].ToString(w.ResourceStrings.bfv(40598));
            }

            key = w.ResourceStrings.bfv(40712) + key + w.ResourceStrings.bfv(40718);
            // Insert positions are counted on the string as lengthened by earlier inserts. After
            // the separator lands at 9, the next goes at 14, leaving 5 minus the separator's
            // length characters between them; 19 and 24 follow the same pattern, for four
            // separators in total. The string must be at least 24 characters long by the last
            // insert, or Insert throws.
            key = key.Insert(9, w.ResourceStrings.bfv(1800));
            key = key.Insert(14, w.ResourceStrings.bfv(1800));
            key = key.Insert(19, w.ResourceStrings.bfv(1800));
            key = key.Insert(24, w.ResourceStrings.bfv(1800));
            if (useMachineKey)
            {
                // Only the machine-key variant is remembered; the plain variant is returned
                // without touching LastLicenseKey.
                ActivationLicenseProvider.LastLicenseKey = key;
            }

            return key;
        }

        /// <summary>
        /// Computes a machine-dependent key into the static LastComputedKey and returns it. The
        /// seed is cachedBoardKey when it holds at least 29 characters. Otherwise it is the first
        /// of GetCpuSignature, GetAdapterSerial and GetBoardSerial that does not throw. The
        /// bfv(40724) suffix and any KeyPrefix are then added, and the result is shaped exactly
        /// like GenerateLicenseKey's output. The field is rewritten step by step without a lock, so
        /// during the call it holds intermediate text.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string GenerateFallbackKey()
        {
            ActivationLicenseProvider.LastComputedKey = "";
            if (ActivationLicenseProvider.cachedBoardKey != null && ActivationLicenseProvider.cachedBoardKey.Length >= 29)
            {
                ActivationLicenseProvider.LastComputedKey = ActivationLicenseProvider.cachedBoardKey;
            }
            else
            {
                // The cascade advances only on an exception. A source that returns an empty string
                // is used as is, so an empty CPU signature leaves a seed of just the suffix and
                // any prefix.
                try
                {
                    ActivationLicenseProvider.LastComputedKey = ActivationLicenseProvider.GetCpuSignature();
                }
                catch
                {
                    try
                    {
                        ActivationLicenseProvider.LastComputedKey = ActivationLicenseProvider.GetAdapterSerial();
                    }
                    catch
                    {
                        try
                        {
                            ActivationLicenseProvider.LastComputedKey = ActivationLicenseProvider.GetBoardSerial();
                        }
                        catch
                        {
                            // When every source throws, the seed is empty and the key derives from
                            // the suffix and KeyPrefix alone.
                            ActivationLicenseProvider.LastComputedKey = "";
                        }
                    }
                }
            }

            ActivationLicenseProvider.LastComputedKey += w.ResourceStrings.bfv(40724);
            if (ActivationLicenseProvider.KeyPrefix.Length > 0)
            {
                ActivationLicenseProvider.LastComputedKey = ActivationLicenseProvider.KeyPrefix + ActivationLicenseProvider.LastComputedKey;
            }

            // From here the steps mirror GenerateLicenseKey: blq, the first 16 UTF-16 bytes, the
            // bfv(40712) and bfv(40718) wrappers, and separators inserted at 9, 14, 19 and 24.
            ActivationLicenseProvider.LastComputedKey = ActivationLicenseProvider.blq(ActivationLicenseProvider.LastComputedKey);
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(ActivationLicenseProvider.LastComputedKey);

            ActivationLicenseProvider.LastComputedKey = "";
            for (int i = 0; i < 16; i = i + 1)
            {
                ActivationLicenseProvider.LastComputedKey += bytes[i].ToString(w.ResourceStrings.bfv(40598));
            }

            ActivationLicenseProvider.LastComputedKey = w.ResourceStrings.bfv(40712) + ActivationLicenseProvider.LastComputedKey + w.ResourceStrings.bfv(40718);
            ActivationLicenseProvider.LastComputedKey = ActivationLicenseProvider.LastComputedKey.Insert(9, w.ResourceStrings.bfv(1800));
            ActivationLicenseProvider.LastComputedKey = ActivationLicenseProvider.LastComputedKey.Insert(14, w.ResourceStrings.bfv(1800));
            ActivationLicenseProvider.LastComputedKey = ActivationLicenseProvider.LastComputedKey.Insert(19, w.ResourceStrings.bfv(1800));
            ActivationLicenseProvider.LastComputedKey = ActivationLicenseProvider.LastComputedKey.Insert(24, w.ResourceStrings.bfv(1800));

            return ActivationLicenseProvider.LastComputedKey;
        }

        /// <summary>
        /// Returns the byte count WriteDeviceBytes reports, or 0 when it throws, so callers cannot
        /// tell a failed write from writing empty content. The callee takes content first, then
        /// directory and fileName.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static uint TryWriteSharedFile(string directory, string fileName, string content)
        {
            try
            {
                return ActivationLicenseProvider.WriteDeviceBytes(content, directory, fileName);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the file text from ReadDeviceText, or an empty string on any exception, so an
        /// empty file and one that cannot be opened look the same to callers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string TryReadSharedFile(string directory, string fileName)
        {
            try
            {
                return ActivationLicenseProvider.ReadDeviceText(directory, fileName);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Creates an RsaKeyProvider of the given key size and loads the key described by xml into
        /// it; exceptions from FromXmlString are not caught here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static ActivationLicenseProvider.RsaKeyProvider CreateRsaKey(string xml, int keySize)
        {
            ActivationLicenseProvider.RsaKeyProvider provider = new ActivationLicenseProvider.RsaKeyProvider
                (
                   keySize);
            provider.FromXmlString(xml);
            return provider;
        }

        /// <summary>
        /// Passes data and signature straight to a member of the provider and returns its bool
        /// result unchanged; nothing else is checked here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool VerifyRsaSignature(
            ActivationLicenseProvider.RsaKeyProvider provider,
            byte[] data,
            byte[] signature)
        {
            return provider.KHIPCPFMPMCFCJEDGCOJBDJKBNOBKGPHDJIH(data, signature);
        }

        /// <summary>
        /// Reads a whole file into a new array sized from the stream length, letting other handles
        /// read the file while it is open.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static byte[] ReadFileBytes(string path)
        {
            byte[] buffer;
            using (System.IO.FileStream stream = new System.IO.FileStream(
                path,
                System.IO.FileMode.Open,
                System.IO.FileAccess.Read,
                System.IO.FileShare.Read))
            {
                int offset = 0;
                long length = stream.Length;
                int remaining = (int) length;
                buffer = new byte[remaining];

                // Stream.Read may return fewer bytes than requested, so the loop keeps reading at
                // the advancing offset until remaining reaches zero. A zero-length file skips the
                // loop and yields an empty array.
                while (remaining > 0)
                {
                    int read = stream.Read(buffer, offset, remaining);
                    offset = offset + read;
                    remaining = remaining - read;
                }
            }

            return buffer;
        }

        /// <summary>
        /// FileMode.Create truncates an existing file or creates a new one, so the file ends up
        /// holding exactly data; other handles may only read it while it is open.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void WriteFileBytes(string path, byte[] data)
        {
            using (System.IO.FileStream stream = new System.IO.FileStream(
                path,
                System.IO.FileMode.Create,
                System.IO.FileAccess.Write,
                System.IO.FileShare.Read))
            {
                stream.Write(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Opens a path built from directory, bfv(40808) and fileName through CreateFile. It sizes
        /// a buffer from GetFileSize, fills it with one ReadFile call, and decodes every byte of
        /// that buffer as ASCII.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string ReadDeviceText(string directory, string fileName)
        {
            uint handle = ActivationLicenseProvider.CreateFile(
                directory + w.ResourceStrings.bfv(40808) + fileName,
                2147483648,
                1u,
                System.IntPtr.Zero,
                3u,
                0u,
                System.IntPtr.Zero);
            // A handle equal to uint.MaxValue marks a failed open. The exception carries only the
            // directory as its message, and TryReadSharedFile swallows it.
            if (handle == uint.MaxValue)
            {
                throw new System.Exception(directory);
            }

            uint size = ActivationLicenseProvider.GetFileSize(handle, System.IntPtr.Zero);
            byte[] buffer = new byte[(long) ((ulong) size)];
            uint bytesRead = 0u;
            // The handle is closed right after the read, before decoding; the decoded length is
            // the GetFileSize result, not bytesRead.
            ActivationLicenseProvider.ReadFile(handle, buffer, size, ref bytesRead, System.IntPtr.Zero);
            ActivationLicenseProvider.CloseHandle(handle);
            return System.Text.Encoding.ASCII.GetString(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Encodes content as ASCII, so characters outside that range are replaced by the encoder's
        /// substitute. It then writes the bytes through CreateFile and WriteFile to the same kind
        /// of joined path ReadDeviceText uses.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static uint WriteDeviceBytes(string content, string directory, string fileName)
        {
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(content);
            uint written = 0;
            uint handle = ActivationLicenseProvider.CreateFile(
                directory + w.ResourceStrings.bfv(40808) + fileName,
                1073741824,
                2u,
                System.IntPtr.Zero,
                2u,
                0u,
                System.IntPtr.Zero);
            // The handle is not checked before writing; a failed open surfaces through WriteFile's
            // false result instead.
            bool ok = ActivationLicenseProvider.WriteFile(handle, bytes, (uint) bytes.Length, ref written, System.IntPtr.Zero);
            ActivationLicenseProvider.CloseHandle(handle);
            // The handle is closed before the result is checked. A failed write raises
            // Win32Exception with the last Win32 error code; otherwise the method returns the
            // count WriteFile reported.
            if (!ok)
            {
                throw new System.ComponentModel.Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());
            }

            return written;
        }

        /// <summary>
        /// Returns the first non-empty value of property bfv(40848) among instances of WMI class
        /// bfv(40814). The query runs once and the value is kept in cachedBiosSerial.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetBoardSerial()
        {
            if (!ActivationLicenseProvider.biosQueried)
            {
                try
                {
                    string serial = string.Empty;

                    System.Management.ManagementClass managementClass = 
						new System.Management.ManagementClass(w.ResourceStrings.bfv(40814));

                    // Instantiate ManagementObjectCollection 
                    System.Management.ManagementObjectCollection instances = managementClass.GetInstances();

                    // Instances are walked until one yields a non-empty value. An instance whose
                    // property is missing or null throws inside the inner try and is skipped.
                    foreach (System.Management.ManagementObject instance in instances)
                    {
                        if (serial == string.Empty)
                        {
                            try
                            {
                                serial = instance.Properties[w.ResourceStrings.bfv(40848)].Value.ToString();
                                if (serial.Length == 0)
                                {
                                    serial = string.Empty;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }

                    ActivationLicenseProvider.cachedBiosSerial = serial;
                }
                catch
                {
                }

                // The flag is set after the try, so a failed query is not repeated either;
                // cachedBiosSerial then keeps whatever it held before.
                ActivationLicenseProvider.biosQueried = true;
            }

            if (ActivationLicenseProvider.cachedBiosSerial == string.Empty)
            {
                ActivationLicenseProvider.cachedBiosSerial = "";
            }

            return ActivationLicenseProvider.cachedBiosSerial;
        }

        /// <summary>
        /// Concatenates the first values of properties bfv(40908), bfv(40926) and bfv(40954) from
        /// WMI class bfv(40874), computed once and kept in cpuSignature.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetCpuSignature()
        {
            if (!ActivationLicenseProvider.cpuQueried)
            {
                // Setting the flag before querying means an exception is never retried on later
                // calls; cpuSignature keeps its earlier value in that case.
                ActivationLicenseProvider.cpuQueried = true;
                try
                {
                    System.Management.ManagementObjectCollection instances = 
						ActivationLicenseProvider.QueryWmiClass(w.ResourceStrings.bfv(40874));
                    // FirstPropertyValue turns each unreadable property into an empty string, so
                    // one absent property shortens the signature instead of failing it. The same
                    // collection is enumerated three times.
                    ActivationLicenseProvider.cpuSignature = ActivationLicenseProvider.FirstPropertyValue(instances, w.ResourceStrings.bfv(40908)) + ActivationLicenseProvider.FirstPropertyValue(instances, w.ResourceStrings.bfv(40926)) + ActivationLicenseProvider.FirstPropertyValue(
                            instances,
                            w.ResourceStrings.bfv(40954));
                }
                catch
                {
                }

                if (ActivationLicenseProvider.cpuSignature == string.Empty)
                {
                    ActivationLicenseProvider.cpuSignature = "";
                }
            }

            return ActivationLicenseProvider.cpuSignature;
        }

        /// <summary>
        /// Prefers the address read through GetAdaptersInfo and falls back to WMI class bfv(40982)
        /// only when that is empty. The result is cached in cachedAdapterMac.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetNetworkAdapterMac()
        {
            if (!ActivationLicenseProvider.adapterMacQueried)
            {
                try
                {
                    string mac = ActivationLicenseProvider.GetMacAddressFromAdapters();
                    if (mac.Length == 0)
                    {
                        mac = string.Empty;

                        System.Management.ManagementClass managementClass = 
							new System.Management.ManagementClass(w.ResourceStrings.bfv(40982));

                        // Instantiate ManagementObjectCollection 
                        System.Management.ManagementObjectCollection instances = managementClass.GetInstances();

                        // The loop stops at the start of the next pass once mac is set. An
                        // instance qualifies when its bfv(41052) property is true and bfv(41074)
                        // is non-empty. A value that is not a bool makes the cast throw, and that
                        // instance is skipped.
                        foreach (System.Management.ManagementObject instance in instances)
                        {
                            if (mac != string.Empty)
                            {
                                break;
                            }

                            try
                            {
                                if (instance[w.ResourceStrings.bfv(41052)] != null && 
									(bool) instance[w.ResourceStrings.bfv(41052)] && 
									instance[w.ResourceStrings.bfv(41074)] != null &&
                                    instance[w.ResourceStrings.bfv(41074)].ToString().Length > 0)
                                {
                                    // The WMI value is upper-cased and stripped of every
                                    // bfv(40808) occurrence before it is cached.
                                    mac = instance[w.ResourceStrings.bfv(41074)].ToString().ToUpper();
                                    mac = mac.Replace(w.ResourceStrings.bfv(40808), "");
                                }
                            }
                            catch
                            {
                            }
                        }
                    }

                    ActivationLicenseProvider.cachedAdapterMac = mac;
                }
                catch
                {
                }

                // As in GetBoardSerial, the flag is set after the try, so a failed lookup is
                // remembered too.
                ActivationLicenseProvider.adapterMacQueried = true;
            }

            if (ActivationLicenseProvider.cachedAdapterMac == string.Empty)
            {
                ActivationLicenseProvider.cachedAdapterMac = "";
            }

            return ActivationLicenseProvider.cachedAdapterMac;
        }

        /// <summary>
        /// Chooses one wired adapter's address. The address must appear in the WMI results of query
        /// bfv(41098) where bfv(41326) contains bfv(41352). It must belong to an Ethernet,
        /// FastEthernetFx or FastEthernetT interface that supports IPv4, and have the lowest IPv4
        /// interface index among such matches. The address is returned as two-character groups
        /// joined by bfv(1800). Without a match, or on any exception, GetNetworkAdapterMac supplies
        /// the value instead.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetEthernetMac()
        {
            if (!ActivationLicenseProvider.ethernetMacQueried)
            {
                try
                {
                    System.Collections.Generic.List<string> physicalAddresses = 
						new System.Collections.Generic.List<string>();
                    System.Management.ManagementObjectSearcher searcher = 
                        new System.Management.ManagementObjectSearcher
                            (w.ResourceStrings.bfv(41098));
                    foreach (System.Management.ManagementObject item in searcher.Get())
                    {
                        // A row whose bfv(41326) property is null throws here, which abandons the
                        // whole search and takes the fallback in the catch.
                        if (item[w.ResourceStrings.bfv(41326)].ToString().Contains(w.ResourceStrings.bfv(41352)))
                        {
                            // For an adapter to be chosen, the stripped WMI string must equal
                            // PhysicalAddress.ToString(), which gives the address as hexadecimal
                            // digits with no separators.
                            string address = item[w.ResourceStrings.bfv(41364)].ToString().Replace(w.ResourceStrings.bfv(40808), "");
                            physicalAddresses.Add(address);
                        }
                    }

                    string bestAddress = "";
                    int bestIndex = int.MaxValue;
                    foreach (System.Net.NetworkInformation.NetworkInterface adapter in
						System.Net.NetworkInformation.NetworkInterface
							.GetAllNetworkInterfaces())
                    {
                        if (adapter.NetworkInterfaceType == 
							System.Net.NetworkInformation.NetworkInterfaceType.Ethernet
							|| adapter.NetworkInterfaceType == 
							System.Net.NetworkInformation.NetworkInterfaceType.FastEthernetFx
							|| adapter.NetworkInterfaceType == 
							System.Net.NetworkInformation.NetworkInterfaceType.FastEthernetT)
                        {
                            if (adapter.Supports(System.Net.NetworkInformation.NetworkInterfaceComponent.IPv4))
                            {
                                string physicalAddress = adapter.GetPhysicalAddress().ToString();
                                if (physicalAddresses.Contains(physicalAddress))
                                {
                                    System.Net.NetworkInformation.IPv4InterfaceProperties ipv4 = 
										adapter.GetIPProperties().GetIPv4Properties();
                                    // The lowest IPv4 index wins. bestIndex starts at
                                    // int.MaxValue, so the first match is always taken, and an
                                    // adapter with null IPv4 properties is skipped.
                                    if (ipv4 != null && ipv4.Index < bestIndex)
                                    {
                                        bestIndex = ipv4.Index;
                                        bestAddress = physicalAddress;
                                    }
                                }
                            }
                        }
                    }

                    string formatted = "";
                    if (bestAddress.Length > 0)
                    {
                        int i = 0;
                        // Splits the address into pairs. A 12-character address such as
                        // 001A2B3C4D5E gives i from 0 to 5, producing 00, 1A, 2B, 3C, 4D and 5E,
                        // with bfv(1800) before every pair but the first. An odd length drops the
                        // last character because of the integer division.
                        while (i < bestAddress.Length / 2)
                        {
                            if (i > 0)
                            {
                                formatted += w.ResourceStrings.bfv(1800);
                            }

                            formatted += bestAddress.Substring(i * 2, 2);
                            i = i + 1;
                        }

                        ActivationLicenseProvider.cachedEthernetMac = formatted;
                    }
                    else
                    {
                        ActivationLicenseProvider.cachedEthernetMac = ActivationLicenseProvider.GetNetworkAdapterMac();
                    }
                }
                catch
                {
                    ActivationLicenseProvider.cachedEthernetMac = ActivationLicenseProvider.GetNetworkAdapterMac();
                }

                // The flag is set after both the success and fallback paths, so the search runs
                // once per process.
                ActivationLicenseProvider.ethernetMacQueried = true;
                if (ActivationLicenseProvider.cachedEthernetMac == string.Empty)
                {
                    ActivationLicenseProvider.cachedEthernetMac = "";
                }
            }

            return ActivationLicenseProvider.cachedEthernetMac;
        }

        /// <summary>
        /// Returns propertyName's value on the first instance of className whose property can be
        /// read, or an empty string when the class cannot be queried or no instance has it. A null
        /// property value throws on ToString, is caught, and the next instance is tried. A value
        /// whose text is empty still ends the loop through break.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string QueryWmiProperty(string className, string propertyName)
        {
            string value = "";
            try
            {
                System.Management.ManagementClass managementClass = new System.Management.ManagementClass(className);
                System.Management.ManagementObjectCollection instances = managementClass.GetInstances();
                foreach (System.Management.ManagementObject instance in instances)
                {
                    if (value == "")
                    {
                        try
                        {
                            value = instance[propertyName].ToString();
                            break;
                        }
                        catch
                        {
                            value = "";
                        }
                    }
                }
            }
            catch
            {
                value = "";
            }

            return value;
        }

        /// <summary>
        /// Applies the same first-readable-instance rule as QueryWmiProperty to a collection the
        /// caller already fetched, so one query can serve several properties. An empty ToString
        /// result ends the search just like a real value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string FirstPropertyValue(System.Management.ManagementObjectCollection instances, string propertyName)
        {
            string value = "";
            try
            {
                foreach (System.Management.ManagementObject instance in instances)
                {
                    if (value == "")
                    {
                        try
                        {
                            value = instance[propertyName].ToString();
                            break;
                        }
                        catch
                        {
                            value = "";
                        }
                    }
                }
            }
            catch
            {
                value = "";
            }

            return value;
        }

        /// <summary>
        /// Fetches all instances of className without catching anything; GetCpuSignature and
        /// GetComputerSystemId call it inside their own try blocks.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Management.ManagementObjectCollection QueryWmiClass(string className)
        {
            System.Management.ManagementClass managementClass = new System.Management.ManagementClass(className);

            // Instantiate ManagementObjectCollection 
            System.Management.ManagementObjectCollection instances = managementClass.GetInstances();
            return instances;
        }

        /// <summary>
        /// Concatenates four properties of WMI class bfv(41388), in the order bfv(40926),
        /// bfv(41412), bfv(41450), bfv(41476), once per process. The flag is set first and the
        /// catch clears the value, so a failed query caches an empty string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetComputerSystemId()
        {
            if (!ActivationLicenseProvider.computerSystemQueried)
            {
                try
                {
                    ActivationLicenseProvider.computerSystemQueried = true;
                    
                    System.Management.ManagementObjectCollection instances = 
						ActivationLicenseProvider.QueryWmiClass(w.ResourceStrings.bfv(41388));

                    ActivationLicenseProvider.computerSystemId = ActivationLicenseProvider.FirstPropertyValue(instances, w.ResourceStrings.bfv(40926)) + ActivationLicenseProvider.FirstPropertyValue(
                            instances,
                            w.ResourceStrings.bfv(41412)) + ActivationLicenseProvider.FirstPropertyValue(instances, w.ResourceStrings.bfv(41450)) + ActivationLicenseProvider.FirstPropertyValue(
                            instances,
                            w.ResourceStrings.bfv(41476));
                }
                catch
                {
                    ActivationLicenseProvider.computerSystemId = "";
                }
            }

            return ActivationLicenseProvider.computerSystemId;
        }

        /// <summary>
        /// Reads property bfv(40954) of the first instance of WMI class bfv(41494) once and caches
        /// it; QueryWmiProperty already maps its own failures to an empty string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetDiskDriveSerial()
        {
            if (!ActivationLicenseProvider.diskQueried)
            {
                try
                {
                    ActivationLicenseProvider.diskQueried = true;
                    
					ActivationLicenseProvider.diskSerial = ActivationLicenseProvider.QueryWmiProperty(w.ResourceStrings.bfv(41494), w.ResourceStrings.bfv(40954));

                }
                catch
                {
                    ActivationLicenseProvider.diskSerial = "";
                }
            }

            return ActivationLicenseProvider.diskSerial;
        }

        /// <summary>
        /// Matches devices across two WMI queries. The first, bfv(41540), yields bfv(25386)
        /// identifiers for entries whose bfv(41602) value is neither bfv(41632) nor bfv(41642). The
        /// second, bfv(41654), is scanned for an entry whose bfv(41724) equals one of those
        /// identifiers and carries a bfv(40954) value. The first usable value, trimmed, is cached
        /// and returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetAdapterSerial()
        {
            if (ActivationLicenseProvider.adapterSerialQueried)
            {
                return ActivationLicenseProvider.adapterSerial;
            }

            // The flag and an empty result are stored before querying, so every later call returns
            // the cached value even if this attempt throws.
            ActivationLicenseProvider.adapterSerialQueried = true;
            ActivationLicenseProvider.adapterSerial = "";
            try
            {
                System.Collections.ArrayList deviceIds = new System.Collections.ArrayList();
                System.Management.ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher
                    (w.ResourceStrings.bfv(41540));
                foreach (System.Management.ManagementObject item in searcher.Get())
                {
                    if (item[w.ResourceStrings.bfv(25386)] != null && 
						item[w.ResourceStrings.bfv(41602)] != null && 
						item[w.ResourceStrings.bfv(41602)].ToString() != w.ResourceStrings.bfv(41632)
                        && item[w.ResourceStrings.bfv(41602)].ToString() != w.ResourceStrings.bfv(41642))
                    {
                        deviceIds.Add(item[w.ResourceStrings.bfv(25386)].ToString());
                    }
                }

                searcher = new System.Management.ManagementObjectSearcher(w.ResourceStrings.bfv(41654));

                System.Management.ManagementObjectCollection collection = searcher.Get();
                // Identifiers are tried in the order the first query returned them, and the second
                // result set is enumerated again for each identifier.
                foreach (string deviceId in deviceIds)
                {
                    foreach (System.Management.ManagementObject candidate in collection)
                    {
                        if (candidate[w.ResourceStrings.bfv(41724)] != null)
                        {
                            string id = candidate[w.ResourceStrings.bfv(41724)].ToString();

                            if (id == deviceId && candidate[w.ResourceStrings.bfv(40954)] != null)
                            {
                                object serial = candidate[w.ResourceStrings.bfv(40954)];
                                // An empty value, or one whose first character has code 31, ends
                                // the scan for this identifier only. Break leaves the inner loop,
                                // and the next identifier is tried.
                                if (serial == null || serial.ToString() == string.Empty || 
                                    serial.ToString()[0] == System.Convert.ToChar(31))
                                {
                                    break;
                                }

                                ActivationLicenseProvider.adapterSerial = serial.ToString().Trim();

                                string result = ActivationLicenseProvider.adapterSerial;
                                return result;
                            }
                        }
                    }
                }
            }
            catch
            {
                ActivationLicenseProvider.adapterSerial = "";
            }

            // Reached when no identifier matched or after an exception; the cache then holds an
            // empty string.
            return "";
        }

        /// <summary>
        /// Uses the same two-query match as GetAdapterSerial. Here the serial comes from the first
        /// query's bfv(40954) property, trimmed and stored by identifier, and the second query only
        /// confirms that the identifier is present there.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetAdapterSerialMap()
        {
            if (ActivationLicenseProvider.adapterSerialMapQueried)
            {
                return ActivationLicenseProvider.adapterSerialMap;
            }

            ActivationLicenseProvider.adapterSerialMapQueried = true;
            ActivationLicenseProvider.adapterSerialMap = "";
            try
            {
                System.Collections.ArrayList deviceIds = new System.Collections.ArrayList();
                
				System.Collections.Generic.Dictionary<string, string> serials = 
                    new System.Collections.Generic.Dictionary<string, string>();
                System.Management.ManagementObjectSearcher searcher = 
                    new System.Management.ManagementObjectSearcher(w.ResourceStrings.bfv(41540));
                foreach (System.Management.ManagementObject item in searcher.Get())
                {
                    if (item[w.ResourceStrings.bfv(25386)] != null && 
						item[w.ResourceStrings.bfv(41602)] != null && 
						item[w.ResourceStrings.bfv(41602)].ToString() != w.ResourceStrings.bfv(41632)
                        && item[w.ResourceStrings.bfv(41602)].ToString() != w.ResourceStrings.bfv(41642))
                    {
                        deviceIds.Add(item[w.ResourceStrings.bfv(25386)].ToString());
                        if (item[w.ResourceStrings.bfv(40954)] != null && 
							item[w.ResourceStrings.bfv(40954)].ToString().Trim().Length > 0)
                        {
                            // A repeated identifier overwrites the earlier serial, so the last
                            // non-blank value for it wins. Identifiers with a blank serial are
                            // still listed but can never match below.
                            serials[item[w.ResourceStrings.bfv(25386)].ToString()] = item[w.ResourceStrings.bfv(40954)].ToString().Trim();
                        }
                    }
                }

                searcher = new System.Management.ManagementObjectSearcher(w.ResourceStrings.bfv(41654));

                System.Management.ManagementObjectCollection collection = searcher.Get();
                foreach (string deviceId in deviceIds)
                {
                    foreach (System.Management.ManagementObject candidate in collection)
                    {
                        if (candidate[w.ResourceStrings.bfv(41724)] != null)
                        {
                            string id = candidate[w.ResourceStrings.bfv(41724)].ToString();

                            if (id == deviceId && serials.ContainsKey(id))
                            {
                                ActivationLicenseProvider.adapterSerialMap = serials[id];

                                string result = ActivationLicenseProvider.adapterSerialMap;
                                return result;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // No match, or any exception, leaves adapterSerialMap empty, and later calls return it
            // without querying again.
            return "";
        }

        /// <summary>
        /// Takes the first bfv(41768) value from WMI class bfv(41734) that passes the filters below
        /// and keeps only the part after its last backslash. The result is cached once per process.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetDeviceName()
        {
            if (!ActivationLicenseProvider.deviceNameQueried)
            {
                ActivationLicenseProvider.deviceNameQueried = true;
                try
                {
                    string name = string.Empty;

                    System.Management.ManagementClass managementClass = 
						new System.Management.ManagementClass(w.ResourceStrings.bfv(41734));

                    // Instantiate ManagementObjectCollection 
                    System.Management.ManagementObjectCollection instances = managementClass.GetInstances();

                    foreach (System.Management.ManagementObject instance in instances)
                    {
                        try
                        {
                            if (name == string.Empty && 
								instance.Properties[w.ResourceStrings.bfv(41768)] != null &&
                                instance.Properties[w.ResourceStrings.bfv(41768)].Value != null)
                            {
                                name = instance.Properties[w.ResourceStrings.bfv(41768)].Value.ToString();
                                if (name.Length > 0)
                                {
                                    // Names containing bfv(41794) are discarded, as are entries
                                    // whose bfv(41602) equals bfv(41632) or bfv(41642). A
                                    // discarded name resets to empty, so the loop moves on to the
                                    // next instance.
                                    if (name.IndexOf(w.ResourceStrings.bfv(41794)) >= 0)
                                    {
                                        name = "";
                                    }
                                }

                                if (instance.Properties[w.ResourceStrings.bfv(41602)] != null &&
                                    instance.Properties[w.ResourceStrings.bfv(41602)].Value != null)
                                {
                                    if (instance.Properties[w.ResourceStrings.bfv(41602)].Value.ToString()
                                        == w.ResourceStrings.bfv(41632))
                                    {
                                        name = "";
                                    }

                                    if (instance.Properties[w.ResourceStrings.bfv(41602)].Value.ToString()
                                        == w.ResourceStrings.bfv(41642))
                                    {
                                        name = "";
                                    }
                                }

                                if (name.Length == 0)
                                {
                                    name = string.Empty;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    if (name == string.Empty)
                    {
                        name = "";
                    }

                    ActivationLicenseProvider.deviceName = name;
                    if (ActivationLicenseProvider.deviceName.Length > 0)
                    {
                        // For example, a value A\B\C keeps C; a value without a backslash stays
                        // whole, because Split returns it as the only element.
                        string[] parts = ActivationLicenseProvider.deviceName.Split(new[] {'\\'});
                        ActivationLicenseProvider.deviceName = parts[parts.Length - 1];
                    }
                }
                catch
                {
                    ActivationLicenseProvider.deviceName = "";
                }
            }

            return ActivationLicenseProvider.deviceName;
        }

        /// <summary>
        /// Reads the first adapter record returned by GetAdaptersInfo into an AdapterAddressBlock
        /// and formats its Reserved bytes, up to info.CreationTime of them, with bfv(40598). Only
        /// that first record is used; any failure before the loop leaves the result empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string GetMacAddressFromAdapters()
        {
            string mac = string.Empty;

            try
            {
                long size = 
					System.Runtime.InteropServices.Marshal.SizeOf(
						typeof(ActivationLicenseProvider.AdapterAddressBlock));

                System.IntPtr buffer = 
                    System.Runtime.InteropServices.Marshal.AllocHGlobal(new System.IntPtr(size));
                // A return of 111 reallocates the buffer to the size the call wrote back through
                // size, then tries exactly once more.
                int result = ActivationLicenseProvider.GetAdaptersInfo(buffer, ref size);

                if (result == 111)
                {
                    buffer = System.Runtime.InteropServices.Marshal.ReAllocHGlobal(
                        buffer,
                        new System.IntPtr(size));
                    result = ActivationLicenseProvider.GetAdaptersInfo(buffer, ref size);
                }

                // Only a result of 0 is read. Any other result frees the buffer and leaves mac
                // empty.
                if (result == 0)
                {
                    System.IntPtr pointer = buffer;

                    ActivationLicenseProvider.AdapterAddressBlock info =
                        (ActivationLicenseProvider.AdapterAddressBlock)
                        System.Runtime.InteropServices.Marshal.PtrToStructure(
                            pointer,
                            typeof(ActivationLicenseProvider.AdapterAddressBlock));

                    int i = 0;
                    // The loop count comes from info.CreationTime and each byte from
                    // info.Reserved, so mac grows by one formatted byte per iteration.
                    while (i < (long) ((ulong) info.CreationTime))
                    {
                        mac += info.Reserved[i].ToString(
                            w.ResourceStrings.bfv(40598));

                        i = i + 1;
                    }

                    System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
                }
                else
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
                }
            }
            catch
            {
            }

            if (mac == string.Empty)
            {
                mac = "";
            }

            return mac;
        }
		
        /// <summary>
        /// Returns the constant true with no input. Like every method here it is marked NoInlining,
        /// so each use stays a real call instead of being folded into the caller.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AlwaysTrue()
        {
            return true;
        }

        /// <summary>
        /// Returns the constant false, the counterpart of AlwaysTrue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AlwaysFalse()
        {
            return false;
        }
		
        /// <summary>
        /// Returns the same constant true as AlwaysTrue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AlwaysTrueAlt()
        {
            return true;
        }

        /// <summary>
        /// Returns the same constant false as AlwaysFalse.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AlwaysFalseAlt()
        {
            return false;
        }
		
        /// <summary>
        /// Returns the same constant true as AlwaysTrue.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AlwaysTrueSecond()
        {
            return true;
        }

        /// <summary>
        /// Returns the same constant false as AlwaysFalse.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
             System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool AlwaysFalseSecond()
        {
            return false;
        }
        #endregion
    }
}
