/*
 * Extracts single zip entries to disk, either to an explicit file path or into a folder. The
 * folder variant checks that the resolved target lies inside the destination before delegating the
 * copy to the file variant.
 */
using System;
using System.IO;
using System.IO.Compression;

internal static class ZipArchiveExtensions
{
    public static string ExtractEntryToFolder(this ZipArchiveEntry file, string destination)
    {
        var path = Path.Combine(destination, file.FullName);
        var basePath = Path.GetFullPath(string.IsNullOrEmpty(destination) ? Directory.GetCurrentDirectory() : destination);
        // The trailing separator stops "/data/out" from matching a sibling such as "/data/out2/x"
        // by prefix.
        if (!Path.EndsInDirectorySeparator(basePath))
        {
            basePath += Path.DirectorySeparatorChar;
        }

        if (!Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
        {
            throw new IOException("Entry '" + file.FullName + "' is outside the destination folder.");
        }

        return file.ExtractEntryToFile(path);
    }

    public static string ExtractEntryToFile(this ZipArchiveEntry file, string path)
    {
        using var entryStream = file.Open();
        // FileMode.Create overwrites an existing file. The target's directory must already exist.
        using var fileStream = new FileStream(path, FileMode.Create);
        entryStream.CopyTo(fileStream);

        return path;
    }
}
