/*
 * Lists the files of a directory tree, leaving out those whose names match a fixed set of wildcard
 * masks, and turns their full paths into paths relative to a base directory. Fits turns one mask
 * into a case-insensitive regular expression that must match the whole name. IsIgnored tests a
 * file's name against each mask. GetFiles walks the tree lazily, calling itself for
 * subdirectories, and yields only the files no mask matches.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UpdatesCommon
{
    public static class ExtensionsIO
    {
        /// <summary>
        /// The masks are checked against the bare file name, not its path, so they apply in every
        /// subdirectory.
        /// </summary>
        static string[] ignoremasks = new string[] {
            "*.deleted",
            "instanceguid.config",
            "website.sfx.exe",
            "superscript_*"
        };

        static public bool Fits(string filename, string mask)
        {
            // Anchored, so a mask fits the whole name: "*.deleted" becomes "^.*\.deleted\z" and
            // misses "a.deleted.bak". Lowercasing both sides makes it case-insensitive.
            string pattern = Regex.Escape(mask).Replace(@"\*", ".*").Replace(@"\?", ".");
            return Regex.IsMatch(filename.ToLower(), "^" + pattern.ToLower() + @"\z");
        }

        static public bool IsIgnored(FileInfo fi)
        {
            foreach (string mask in ignoremasks)
            {
                if (Fits(fi.Name, mask))
                {
                    return true;
                }
            }
            return false;
        }

        static public IEnumerable<FileInfo> GetFiles(this DirectoryInfo dirInfo, bool Recursive)
        {
            // If the directory is missing, nothing is yielded and no exception is raised.
            if (dirInfo.Exists)
            {
                var files = dirInfo.GetFiles();
                foreach (var file in files)
                {
                    if (!IsIgnored(file))
                    {
                        yield return file;
                    }
                }
                // A directory's own files come out before those of its subdirectories, so the walk
                // is depth-first.
                if (Recursive)
                {
                    var dirs = dirInfo.GetDirectories();
                    foreach (var dir in dirs)
                    {
                        foreach (var file in dir.GetFiles(Recursive))
                        {
                            if (!IsIgnored(file))
                            {
                                yield return file;
                            }
                        }
                    }
                }
            }
        }

        static public string GetRelativePath(this FileInfo file, DirectoryInfo baseDir)
        {
            // Base "C:\site", file "C:\site\img\a.png" gives "img\a.png": what follows the base
            // path, with the leading separator ('\' or this platform's) trimmed.
            string res = file.FullName.Substring(baseDir.FullName.Length);
            res = res.TrimStart(new char[] { '\\', Path.DirectorySeparatorChar });
            return res;
        }
    }
}
