/*
 * A list of file hashes with lookup by relative name. It is filled either from a given array or,
 * by the path constructor, through Calc, which hashes every file GetFiles yields under Path.
 */
using System.Collections.Generic;
using System.IO;

namespace UpdatesCommon
{
    public class FilesHashes : List<FileHash>
    {
        public string Path { get; set; }
        public bool Recursive { get; set; }

        public FileHash this[string filePath]
        {
            get 
            {
                // Returns the first entry whose name is exactly equal, or null if there is none,
                // which FilesDiffs relies on.
                return Find(delegate(FileHash f) { return f.Name == filePath; });
            }
        }

        public FilesHashes(string path, bool recursive)
        {
            Path = path;
            Recursive = recursive;
            Calc();
        }

        public FilesHashes(FileHash[] files)
        {
            AddRange(files);
        }

        int Calc()
        {
            Clear();
            DirectoryInfo di = new DirectoryInfo(Path);
            var files = di.GetFiles(Recursive);
            foreach (FileInfo fi in files)
            {
                if (fi != null)
                {
                    // The name is made relative to the root, so snapshots taken from different
                    // root folders can still be matched by name.
                    FileHash hash = new FileHash() { Name = fi.GetRelativePath(di) };
                    hash.CalcHash(di);
                    this.Add(hash);
                }
            }
            return this.Count;
        }
    }
}
