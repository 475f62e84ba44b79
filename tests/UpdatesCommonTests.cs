/*
 * Tests that scan folders in a fresh temporary directory and check their results against expected
 * names, MD5 hashes and diffs. They show that scans skip instanceguid.config and files ending in
 * .deleted, use "/" in relative names, and hash content as Base64 MD5. Masks, relative paths and
 * single-file hashing are tested as well.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UpdatesCommon;
using Xunit;

public class UpdatesCommonTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own temporary folder, and
    /// Dispose deletes it recursively.
    /// </summary>
    readonly string root = Directory.CreateTempSubdirectory().FullName;

    public void Dispose()
    {
        Directory.Delete(root, true);
    }

    // Writes root/folder/name holding text and returns root/folder.
    string Write(string folder, string name, string text)
    {
        string path = Path.Combine(root, folder, name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
        return Path.Combine(root, folder);
    }

    static string Md5(string text)
    {
        // Matches the stored Hash format, which is Base64 of the MD5 over the file's UTF-8 bytes,
        // because Write stores text that way.
        return Convert.ToBase64String(MD5.HashData(Encoding.UTF8.GetBytes(text)));
    }

    static string[] Names(IEnumerable<FileHash> files)
    {
        // Ordinal sorting keeps the assertions independent of scan order.
        return files.Select(f => f.Name).OrderBy(n => n, StringComparer.Ordinal).ToArray();
    }

    [Fact]
    public void ScansFolder()
    {
        // Every Write into "site" returns the same folder, so only the last value matters.
        string site = null;
        foreach (string name in new[] { "a.txt", "img/logo.png", "instanceguid.config", "notes.deleted.txt", "old.deleted" })
        {
            site = Write("site", name, name);
        }
        FilesHashes all = new FilesHashes(site, true);
        // instanceguid.config and old.deleted are left out, while notes.deleted.txt stays because
        // the mask must fit the whole name.
        Assert.Equal(new[] { "a.txt", "img/logo.png", "notes.deleted.txt" }, Names(all));
        Assert.Equal(Md5("img/logo.png"), all["img/logo.png"].Hash);
        // The trailing slash is accepted, and false stops the scan from entering img.
        Assert.Equal(new[] { "a.txt", "notes.deleted.txt" }, Names(new FilesHashes(site + "/", false)));
    }

    [Fact]
    public void ComparesTwoScannedFolders()
    {
        Write("old", "same.txt", "1");
        Write("old", "changed.txt", "1");
        string old = Write("old", "gone.txt", "1");
        Write("new", "same.txt", "1");
        Write("new", "changed.txt", "2");
        FilesHashes curr = new FilesHashes(old, true);
        // The last file is written inline, before the new folder is scanned.
        FilesDiffs diffs = new FilesDiffs(curr, new FilesHashes(Write("new", "sub/added.txt", "1"), true));
        Assert.Equal(new[] { "sub/added.txt" }, Names(diffs.ToAdd));
        Assert.Equal(new[] { "gone.txt" }, Names(diffs.ToRemove));
        FileHash updated = Assert.Single(diffs.ToUpdate);
        Assert.Equal("changed.txt", updated.Name);
        Assert.Equal(Md5("2"), updated.Hash);
        Assert.True(diffs.IsToAdd && diffs.IsToRemove && diffs.IsToUpdate && diffs.IsToDo);
        // 1 add + 1 remove + 1 update gives 3.
        Assert.Equal(3, diffs.TotalItems);
        FilesDiffs same = new FilesDiffs(curr, new FilesHashes(old, true));
        Assert.False(same.IsToDo);
        Assert.Equal(0, same.TotalItems);
    }

    [Fact]
    public void LooksUpGivenEntriesByName()
    {
        FileHash first = new FileHash() { Name = "a.txt", Hash = "1" };
        // With a duplicate name, the indexer returns the first entry, and an unknown name returns
        // null.
        FilesHashes set = new FilesHashes(new[] { first, new FileHash() { Name = "a.txt", Hash = "2" } });
        Assert.Same(first, set["a.txt"]);
        Assert.Null(set["b.txt"]);
    }

    [Fact]
    public void HashesOneFile()
    {
        DirectoryInfo dir = new DirectoryInfo(Write("one", "a.txt", "abc"));
        Assert.Equal(Md5("abc"), new FileHash() { Name = "a.txt" }.CalcHash(dir));
        // The name is resolved against dir, and a missing file throws instead of yielding a hash.
        Assert.Throws<FileNotFoundException>(() => new FileHash() { Name = "none.txt" }.CalcHash(dir));
    }

    [Fact]
    public void MasksFitWholeNames()
    {
        Assert.True(ExtensionsIO.Fits("x.deleted", "*.deleted"));
        Assert.True(ExtensionsIO.Fits("X.DELETED", "*.deleted"));
        Assert.False(ExtensionsIO.Fits("a.deleted.bak", "*.deleted"));
        Assert.True(ExtensionsIO.Fits("ab", "a?"));
        Assert.False(ExtensionsIO.Fits("abc", "a?"));
        // A name that only contains instanceguid.config is not ignored.
        Assert.False(ExtensionsIO.IsIgnored(new FileInfo("old_instanceguid.config.bak")));
    }

    [Fact]
    public void ListsFilesRelativeToFolder()
    {
        // The relative name contains the folder's own path text, so only the leading folder prefix
        // may be stripped.
        string deep = "img" + Path.Combine(root, "site") + "/a.png";
        Write("site", "b.txt", "");
        DirectoryInfo dir = new DirectoryInfo(Write("site", deep, ""));
        // Top-level files are expected before files in subfolders.
        Assert.Equal(new[] { "b.txt", deep }, dir.GetFiles(true).Select(f => f.GetRelativePath(dir)));
        // A folder that does not exist yields an empty list rather than an exception.
        Assert.Empty(new DirectoryInfo(Path.Combine(root, "none")).GetFiles(true));
    }
}
