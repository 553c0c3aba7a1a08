/*
 * Parses word list text one line at a time: each call to ReadNextRecord reads the next non-empty
 * line and splits it into Fields, handling '@' quoting and '|' separators in one pass over the
 * characters. An optional header line is read once and dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Torvitor.Util {
    /// <summary>
    /// Reads word list files record by record: one record a line, fields separated by '|' and
    /// wrapped in '@', e.g. "@key@|@value@"; inside a wrapped field "@@" stands for one '@'.
    /// Reading starts at the beginning of the stream.
    /// </summary>
    public class CsvReader : IDisposable {
        private const char Separator = '|';
        private const char Quote = '@';

        private readonly StreamReader reader;
        private bool headerRead;

        public CsvReader(Stream stream, Encoding encoding) {
            // Needed because Encryptor.GetDecryptedDictionaryStream leaves its stream at the end;
            // the stream must be seekable.
            stream.Seek(0, SeekOrigin.Begin);
            reader = new StreamReader(stream, encoding);
            Fields = new List<string>();
        }

        public bool HasHeaderRow { get; set; }

        public bool TrimColumns { get; set; }

        /// <summary>
        /// The fields of the record last read.
        /// </summary>
        public List<string> Fields { get; private set; }

        public bool ReadNextRecord() {
            // The header is consumed only on the first call; a file holding only a header returns
            // false there.
            if (HasHeaderRow && !headerRead) {
                headerRead = true;
                if (!ReadRecord())
                    return false;
            }
            return ReadRecord();
        }

        private bool ReadRecord() {
            string line;
            // Empty lines are skipped, while lines of spaces are parsed as records.
            do {
                line = reader.ReadLine();
                if (line == null)
                    return false;
            } while (line.Length == 0);

            Fields = ParseLine(line);
            return true;
        }

        private List<string> ParseLine(string line) {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;

            // Example: "@a@@b@|@c@" opens a quote, takes 'a', turns "@@" into '@', takes 'b',
            // closes the quote, splits at '|' and gives "a@b" and "c".
            for (int i = 0; i < line.Length; i++) {
                char c = line[i];
                if (quoted) {
                    if (c != Quote) {
                        field.Append(c);
                    }
                    else if (i + 1 < line.Length && line[i + 1] == Quote) {
                        field.Append(Quote);
                        i++;
                    }
                    else {
                        // A lone '@' ends the quote; characters after it still join the same
                        // field, so "@a@x" gives "ax".
                        quoted = false;
                    }
                }
                else if (c == Quote) {
                    quoted = true;
                }
                else if (c == Separator) {
                    // A '|' inside quotes was appended as text in the quoted branch, so only
                    // unquoted ones split fields.
                    fields.Add(FieldValue(field));
                    field.Clear();
                }
                else {
                    field.Append(c);
                }
            }
            // The last field is always added, so "a|" gives "a" and an empty field, and a line
            // without '|' gives one field.
            fields.Add(FieldValue(field));

            return fields;
        }

        private string FieldValue(StringBuilder field) {
            // Trimming comes after unquoting, so spaces inside '@' quotes are removed too.
            return TrimColumns ? field.ToString().Trim() : field.ToString();
        }

        public void Dispose() {
            reader.Dispose();
        }
    }
}
