// Stand-in for the Goheer EXIF extractor: reads the property items (EXIF tags) of a bitmap and
// gives each value by its tag name (tags not named below by "0x" and the hexadecimal tag id).
// Text tags give a string, single integers a number, fractions "numerator/denominator", and tags
// with several values their values joined by the separator given to the constructor.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;

namespace Goheer.EXIF
{
    public class EXIFextractor
    {
        private static readonly Dictionary<int, string> TagNames = new Dictionary<int, string>
        {
            { 0x0112, "Orientation" },
        };

        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly string separator;

        public EXIFextractor(ref Bitmap bitmap, string separator)
        {
            this.separator = separator ?? "";
            if (bitmap == null)
            {
                return;
            }
            foreach (PropertyItem item in bitmap.PropertyItems)
            {
                string name;
                if (!TagNames.TryGetValue(item.Id, out name))
                {
                    name = "0x" + item.Id.ToString("X4");
                }
                object value = ReadValue(item);
                if (value != null)
                {
                    values[name] = value;
                }
            }
        }

        /// <summary>
        /// The value of a tag, or null when the bitmap does not have it.
        /// </summary>
        public object this[string name]
        {
            get
            {
                object value;
                return name != null && values.TryGetValue(name, out value) ? value : null;
            }
        }

        private object ReadValue(PropertyItem item)
        {
            byte[] data = item.Value ?? new byte[0];
            List<object> parts = new List<object>();
            switch (item.Type)
            {
                case 2:
                    // ASCII, ended by a zero byte.
                    return Encoding.ASCII.GetString(data).TrimEnd('\0');
                case 3:
                    for (int i = 0; i + 2 <= data.Length; i += 2)
                    {
                        parts.Add(BitConverter.ToUInt16(data, i));
                    }
                    break;
                case 4:
                    for (int i = 0; i + 4 <= data.Length; i += 4)
                    {
                        parts.Add(BitConverter.ToUInt32(data, i));
                    }
                    break;
                case 9:
                    for (int i = 0; i + 4 <= data.Length; i += 4)
                    {
                        parts.Add(BitConverter.ToInt32(data, i));
                    }
                    break;
                case 5:
                    for (int i = 0; i + 8 <= data.Length; i += 8)
                    {
                        parts.Add(BitConverter.ToUInt32(data, i) + "/" + BitConverter.ToUInt32(data, i + 4));
                    }
                    break;
                case 10:
                    for (int i = 0; i + 8 <= data.Length; i += 8)
                    {
                        parts.Add(BitConverter.ToInt32(data, i) + "/" + BitConverter.ToInt32(data, i + 4));
                    }
                    break;
                default:
                    // Bytes and undefined data.
                    foreach (byte value in data)
                    {
                        parts.Add(value);
                    }
                    break;
            }
            if (parts.Count == 0)
            {
                return null;
            }
            if (parts.Count == 1)
            {
                return parts[0];
            }
            return string.Join(separator, parts);
        }
    }
}
