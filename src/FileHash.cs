/*
 * Computes the MD5 digest of the file whose Name is resolved against a given directory, and stores
 * it in Hash as Base64 as well as returning it.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Diagnostics;

namespace UpdatesCommon
{
    [DebuggerDisplay("Name={Name}; Hash={Hash}", Name = "{Name}")]
    public class FileHash
    {
        public string Name { get; set; }
        public string Hash { get; set; }

        public string CalcHash(DirectoryInfo di)
        {
            string filepath = Path.Combine(di.FullName, Name);
            using MD5 md5 = MD5.Create();
            try
            {
                // FileShare.Read lets other readers open the file while it is hashed. A missing or
                // locked file makes this throw, and the exception is rethrown to the caller.
                using (FileStream fs = File.Open(filepath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    Byte[] retVal = md5.ComputeHash(fs);
                    Hash = Convert.ToBase64String(retVal);
                    return Hash;
                }
            }
            catch (Exception e)
            {
                e.ToString();
                throw;
            }
        }
    }
}
