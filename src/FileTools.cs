/*
 * Thin static wrappers over System.IO.File that read, overwrite or test a file given its full
 * path; exceptions from File reach the caller.
 */
using UnityEngine;
using System.IO;

public static class FileTools
{
    public static string Read(string path)
    {
        string readStr = string.Empty;

        readStr = File.ReadAllText(path);	

        return readStr;
    }

    public static void Write(string path, string contents)
    {
        File.WriteAllText(path, contents);
    }

    //路径是否存在，传入完整路径
    public static bool Exists(string path)
    {
        return File.Exists(path);
    }
}
