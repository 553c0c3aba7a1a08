/*
 * Reads a whole word list stream into memory: Populate drives a CsvReader over the stream and
 * keeps each parsed line as a CsvRecord holding its fields.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Torvitor.Util {
    /// <summary>
    /// All records of a word list file, read through CsvReader.
    /// </summary>
    public class CsvFile {
        public CsvFile() {
            Records = new List<CsvRecord>();
        }

        public List<CsvRecord> Records { get; private set; }

        /// <summary>
        /// Appends to Records without clearing it, so a second call adds the second stream's
        /// records after the first's.
        /// </summary>
        public void Populate(Stream stream, Encoding encoding, bool hasHeaderRow, bool trimColumns) {
            // Disposing the reader disposes its StreamReader and with it the stream passed in.
            using (var reader = new CsvReader(stream, encoding) { HasHeaderRow = hasHeaderRow, TrimColumns = trimColumns }) {
                while (reader.ReadNextRecord()) {
                    var record = new CsvRecord();
                    // Copies the fields, so each record owns its list rather than the reader's.
                    record.Fields.AddRange(reader.Fields);
                    Records.Add(record);
                }
            }
        }
    }

    public class CsvRecord {
        public CsvRecord() {
            Fields = new List<string>();
        }

        public List<string> Fields { get; private set; }
    }
}
