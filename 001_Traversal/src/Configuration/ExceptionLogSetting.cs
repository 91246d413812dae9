/*
 * Plain data holders with no logic beyond field access. RegistryLocation keeps a registry hive, a
 * subkey path and a value name. DumpSettings keeps options for writing dump files: a LogLevel,
 * file count and size limits, folder, prefix, file name, included and excluded module strings,
 * summary and thread-info flags, an enabled switch and a ready flag. No setter validates its
 * input; each one stores what it is given.
 */
using Microsoft.Win32;
using System;
using System.Runtime.CompilerServices;

namespace Configuration
{
    class RegistryLocation
    {
        private RegistryHive _hive;
        private String _subkey;
        private String _valueName;

        public RegistryHive GetHive() { return _hive; }
        public void SetHive(RegistryHive value) { _hive = value; }
        public String GetSubKey() { return _subkey; }
        public void SetSubKey(String value) { _subkey = value; }
        public String GetValueName() { return _valueName; }
        public void SetValueName(String value) { _valueName = value; }
    }

    class DumpSettings
    {
        LogLevel level;
        private Int32 maxFileCount;

        private Int32 maxFileSize;
        /// <summary>
        /// Stored inverted. A new instance leaves this false by default, so GetEnabled reports true
        /// until SetEnabled(false) is called.
        /// </summary>
        private bool disabled;
        private Boolean writeSummary;
        private Boolean showThreadInfo;
        private String dumpFolder;
        private String dumpPrefix;
        private String includedModules;
        private String excludedModules;
        private String dumpFileName;
        private Boolean isReady;

        public Boolean ShowThreadInfo { get { return showThreadInfo; } set { showThreadInfo = value; } }

        public String ExcludedModules
        {
            get { return excludedModules; }
            set { excludedModules = value; }
        }

        public string IncludedModules
        {
            // NoInlining stops the JIT from inlining these accessors, so each read or write stays
            // a real method call.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return includedModules; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { includedModules = value; }
        }

        public String GetDumpPrefix() { return dumpPrefix; }
        public void SetDumpPrefix(String value) { dumpPrefix = value; }
        public String GetDumpFolder() { return dumpFolder; }
        public void SetDumpFolder(String value) { dumpFolder = value; }
        public Boolean GetWriteSummary() { return writeSummary; }
        public void SetWriteSummary(Boolean value) { writeSummary = value; }

        public bool GetEnabled()
        {
            return !disabled;
        }

        public void SetEnabled(bool value)
        {
            disabled = !value;
        }

        /// <summary>
        /// Backed by maxFileCount, not a field of the same name. Zero or negative values are stored
        /// as given.
        /// </summary>
        public int MaxFileNumber { get { return maxFileCount; } set { maxFileCount = value; } }

        public int MaxFileSize { get { return maxFileSize; } set { maxFileSize = value; } }

        /// <summary>
        /// Reads and writes the LogLevel field level, despite the DumpWriter name.
        /// </summary>
        public LogLevel GetDumpWriter() { return level; }
        public void SetDumpWriter(LogLevel value) { level = value; }
        public String GetDumpFileName() { return dumpFileName; }
        public void SetDumpFileName(String value) { dumpFileName = value; }
        public Boolean GetIsReady() { return isReady; }
        /// <summary>
        /// Internal, so only code in this assembly can change the flag; other callers can only read
        /// it through GetIsReady.
        /// </summary>
        internal void SetIsReady(Boolean value) { isReady = value; }
    }
}
