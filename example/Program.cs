/*
 * Compares the two folders named on the command line and prints each file to add (+), remove (-)
 * or update (*), then the total; exits with 1 when not given exactly two arguments.
 */
using System;
using UpdatesCommon;

// The library's caller: lists what turns folder CURRENT into folder UPDATE.
if (args.Length != 2)
{
    Console.WriteLine("usage: dotnet run --project example -- CURRENT UPDATE");
    return 1;
}
// Both scans pass true, which the tests show makes the scan include files in subfolders.
FilesDiffs diffs = new FilesDiffs(new FilesHashes(args[0], true), new FilesHashes(args[1], true));
if (!diffs.IsToDo)
{
    Console.WriteLine("nothing to do");
    return 0;
}
Print("+", diffs.ToAdd);
Print("-", diffs.ToRemove);
Print("*", diffs.ToUpdate);
Console.WriteLine("total: " + diffs.TotalItems);
return 0;

static void Print(string mark, FilesHashes files)
{
    foreach (FileHash file in files)
    {
        Console.WriteLine(mark + " " + file.Name);
    }
}
