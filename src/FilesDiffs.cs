/*
 * Compares a current set of file hashes with an update set by exact, case-sensitive name. Names
 * found only in the current set go to ToRemove, names found only in the update set go to ToAdd,
 * and names in both whose hashes differ go to ToUpdate. The Is* flags and TotalItems are read off
 * these three counts.
 */
using System.Collections.Generic;

namespace UpdatesCommon
{
    public class FilesDiffs
    {
        public FilesHashes ToAdd { get; private set; }
        public FilesHashes ToRemove { get; private set; }
        public FilesHashes ToUpdate { get; private set; }

        public bool IsToAdd { get { return ToAdd.Count > 0; } }
        public bool IsToRemove { get { return ToRemove.Count > 0; } }
        public bool IsToUpdate { get { return ToUpdate.Count > 0; } }
        public bool IsToDo { get { return IsToAdd || IsToRemove || IsToUpdate; } }
        public int TotalItems { get { return ToAdd.Count + ToRemove.Count + ToUpdate.Count; } }

        public FilesDiffs(FilesHashes curr, FilesHashes upds)
        {
            List<FileHash> A = new List<FileHash>();
            List<FileHash> R = new List<FileHash>();
            List<FileHash> U = new List<FileHash>();

            //Finding to Remove and to Update
            foreach (FileHash file in curr)
            {
                // Each lookup is a linear search, so the comparison takes time proportional to the
                // product of the two set sizes.
                FileHash file2 = upds[file.Name];
                if (file2 == null)
                {
                    R.Add(file);
                }
                else
                {
                    if (file2.Hash != file.Hash)
                    {
                        // The update set's entry is stored, so it carries the new hash. For
                        // example, current {a:X, b:Y} and update {b:Z, c:W} give remove a, update
                        // b with hash Z, and add c.
                        U.Add(file2);
                    }
                }
            }
            //Now do Add search
            foreach (FileHash file in upds)
            {
                FileHash file2 = curr[file.Name];
                if (file2 == null)
                {
                    A.Add(file);
                }
            }
            //Construct resulting object
            ToAdd = new FilesHashes(A.ToArray());
            ToRemove = new FilesHashes(R.ToArray());
            ToUpdate = new FilesHashes(U.ToArray());
        }
    }
}
