/*
 * Base for tests that run against the machine-wide CommonApplicationData\Torvitor folder. xUnit
 * builds a new instance for each test, so the constructor wipes and recreates the folder before
 * every test and Dispose deletes it afterwards. Parallel test runs are turned off for the whole
 * assembly because all tests share this one folder and would delete each other's files.
 */
using System;
using System.IO;
using Torvitor.Crypto;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torvitor.Tests
{
    /// <summary>
    /// Gives each test an empty CommonApplicationData\Torvitor with dicts and lists folders, and
    /// removes it afterwards.
    /// </summary>
    public abstract class DataFolderTest : IDisposable
    {
        protected static readonly string DataFolder =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Torvitor");

        protected const string EnglishDeutsch =
            "@English@|@Deutsch@\r\n@Author name@|@Anna@\r\n@Font@|@Arial\\12\\Tahoma\\14@\r\n@dog@|@Hund@\r\n@cat@|@Katze, Kater@\r\n";

        protected DataFolderTest()
        {
            // Clears anything left from an earlier run so each test starts from empty folders.
            if (Directory.Exists(DataFolder))
            {
                Directory.Delete(DataFolder, true);
            }
            Directory.CreateDirectory(Path.Combine(DataFolder, "dicts"));
            Directory.CreateDirectory(Path.Combine(DataFolder, "lists"));
        }

        protected static void WriteDictionary(string fileName, string content)
        {
            // Stores the encrypted bytes rather than the text, overwriting any file of that name
            // in dicts.
            File.WriteAllBytes(Path.Combine(DataFolder, "dicts", fileName), Encryptor.EncryptData(content));
        }

        public void Dispose()
        {
            Directory.Delete(DataFolder, true);
        }
    }
}
