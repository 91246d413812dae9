// Stand-in for the TWAIN host connection (TwainSource) through which the host application sends
// messages to the capture form. Here the host is standard input: one message code (a decimal
// integer) per line, read on a background thread; each code raises MessageReceived on that thread.
// Lines that are not integers are skipped; a closed or empty standard input just ends the reading.
using System;
using System.Globalization;
using System.IO;
using System.Threading;

namespace MivaToNS
{
    public class TwainSource
    {
        private readonly object sync = new object();
        private Thread reader;

        public event Action<int> MessageReceived;

        /// <summary>
        /// Starts listening; later calls do nothing.
        /// </summary>
        public void Start()
        {
            lock (sync)
            {
                if (reader != null)
                {
                    return;
                }
                reader = new Thread(ReadMessages);
                reader.IsBackground = true;
                reader.Name = "TwainSource";
                reader.Start();
            }
        }

        private void ReadMessages()
        {
            TextReader input;
            try
            {
                input = Console.In;
            }
            catch (Exception)
            {
                return;
            }

            while (true)
            {
                string line;
                try
                {
                    line = input.ReadLine();
                }
                catch (Exception)
                {
                    // A standard input that cannot be read counts as closed.
                    return;
                }
                if (line == null)
                {
                    return;
                }

                int code;
                if (!int.TryParse(line.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out code))
                {
                    continue;
                }
                Action<int> handler = MessageReceived;
                if (handler != null)
                {
                    handler(code);
                }
            }
        }
    }
}
