using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// システムファイル関連のユーティリティ
/// エディタ拡張で実装されているので、ファイル操作のメソッドが少ない
/// 常識的に考えて怪しい処理はtry~catchで囲む
/// </summary>
public class FileUtility
{
    /// <summary>
    /// 文字列を書き込む
    /// 書き込みに失敗すれば無視する
    /// </summary>
    /// <param name="path"></param>
    /// <param name="txt"></param>
    public static void WriteText(string path, string txt, System.Text.Encoding encoding)
    {
        // Creating the parent directory sits outside the try, so a bad path or a denied directory
        // can still throw here even though the write itself swallows failures.
        CreateDirectory(path);

        try
        {
            System.IO.File.WriteAllText(path, txt, encoding);
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// バイナリデータをファイルに書き込む
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="bytes"></param>
    /// <returns></returns>
    public static void WriteBytes(string filePath, byte[] bytes)
    {
        // Null or empty data writes nothing and never creates or truncates the file, unlike
        // WriteText, which writes an empty string.
        if (bytes == null || bytes.LongLength <= 0)
        {
            return;
        }

        CreateDirectory(filePath);
        try
        {
            System.IO.File.WriteAllBytes(filePath, bytes);
        }
        catch (System.Exception)
        {
        }
    }


    /// <summary>
    /// ファイルのテキストを読み込む
    /// 失敗したらnullを返す
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static string ReadText(string filePath, System.Text.Encoding encoding)
    {
        // Null or empty paths and any read failure both yield null, so callers cannot tell a
        // missing file from an unreadable one.
        if (string.IsNullOrEmpty(filePath))
        {
            return null;
        }

        try
        {
            return System.IO.File.ReadAllText(filePath, encoding);
        }
        catch (System.Exception)
        {
        }
        return null;
    }

    /// <summary>
    /// ファイルのバイナリデータを取得する
    /// ファイル指定を誤っている可能性の方が大きいのでnullチェック前提
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static byte[] ReadBytes(string filePath)
    {
        if (string.IsNullOrEmpty(filePath))
        {
            return null;
        }

        try
        {
            return System.IO.File.ReadAllBytes(filePath);
        }
        catch (System.Exception)
        {
        }
        return null;
    }


    /// <summary>
    /// ファイルが存在するか
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static bool IsFileExists(string filePath)
    {
        return System.IO.File.Exists(filePath);
    }

    /// <summary>
    /// ファイルサイズを取得する
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static long GetFileByteSize(string filePath)
    {
        // A missing file reports size 0, the same as an existing empty file.
        if (!IsFileExists(filePath))
        {
            return 0;
        }
        System.IO.FileInfo file = new System.IO.FileInfo(filePath);
        return file.Length;
    }

    /// <summary>
    /// ディレクトリが存在するか
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static bool IsDirExists(string filePath)
    {
        return System.IO.Directory.Exists(filePath);
    }

    /// <summary>
    /// ファイルの置かれるディレクトリを作成する（存在していれば何もしない)
    /// </summary>
    /// <param name="filePath"></param>
    public static void CreateDirectory(string filePath)
    {
        // GetDirectoryName returns an empty string for a bare file name, so a file in the working
        // directory needs no directory to be created.
        string dir = System.IO.Path.GetDirectoryName(filePath);
        if (!string.IsNullOrEmpty(dir))
        {
            if (!System.IO.Directory.Exists(dir))
            {
                System.IO.Directory.CreateDirectory(dir);
            }
        }
        return;
    }

    /// <summary>
    /// ファイルを削除する
    /// </summary>
    /// <param name="filePath"></param>
    public static void DeleteFile(string filePath)
    {
        if (IsFileExists(filePath))
        {
            System.IO.File.Delete(filePath);
        }
    }

    /// <summary>
    /// ファイルの末尾にテキストを追加する
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="addLine"></param>
    public static void WriteAddLine(string filePath, string addLine)
    {
        // ディレクトリとファイルが存在しなければ先に作っとく
        string fileName = System.IO.Path.GetFileName(filePath);
        // The directory is recovered by deleting the file name text, so every occurrence of that
        // name anywhere in the path is removed, not only the trailing one.
        string dir = filePath.Replace(fileName, string.Empty);
        if (!IsDirExists(dir))
        {
            // CreateDirectory takes the parent of its argument; with dir ending in a separator,
            // e.g. "a/b/", GetDirectoryName gives "a/b", so the intended folder is the one
            // created.
            CreateDirectory(dir);
        }

        if (!IsFileExists(filePath))
        {

            // File.Create returns an open stream, and it must be disposed before AppendAllText can
            // open the same file.
            System.IO.File.Create(filePath).Dispose();
        }
        try
        {
            System.IO.File.AppendAllText(filePath, addLine, Encoding.UTF8);
        }
        catch (System.Exception)
        {
        }
    }
    /// <summary>
    /// ファイルをコピーする
    /// </summary>
    /// <param name="sourceDirName"></param>
    /// <param name="destDirName"></param>
    public static void FileCopy(string sourceDirName, string destDirName)
    {
        var f = new FileInfo(sourceDirName);
        // The destination is overwritten if it exists; failures throw, unlike the write helpers
        // above.
        f.CopyTo(destDirName, true);
    }

    /// <summary>
    /// フォルダごとコピーする。
    /// </summary>
    /// <param name="sourceDirName"></param>
    /// <param name="destDirName"></param>
    /// <param name="copySubDirs"></param>
    /// <exception cref="DirectoryNotFoundException"></exception>
    public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs = true)
    {
        // Get the subdirectories for the specified directory.
        var dir = new DirectoryInfo(sourceDirName);

        if (!dir.Exists)
        {
            throw new DirectoryNotFoundException("Source directory does not exist or could not be found: "
                + sourceDirName);
        }

        // Subdirectories are listed before the destination is created, so a destination nested
        // inside the source is not copied into itself on this level.
        DirectoryInfo[] dirs = dir.GetDirectories();

        // If the destination directory doesn't exist, create it. 
        if (!Directory.Exists(destDirName))
        {
            Directory.CreateDirectory(destDirName);
        }

        // Get the files in the directory and copy them to the new location.
        FileInfo[] files = dir.GetFiles();

        foreach (var file in files)
        {
            string temppath = Path.Combine(destDirName, file.Name);
            // Overwrite is false, so copying into a folder that already holds a file of the same
            // name throws.
            file.CopyTo(temppath, false);
        }

        // If copying subdirectories, copy them and their contents to new location. 
        if (copySubDirs)
        {
            foreach (var subdir in dirs)
            {
                string temppath = Path.Combine(destDirName, subdir.Name);
                DirectoryCopy(subdir.FullName, temppath, copySubDirs);
            }
        }
    }

    /// <summary>
    /// 絶対パスを返します。
    /// </summary>
    /// <param name="_assetPath">Assetへのパス</param>
    public static string GetAbsoluteUnityAssetPath(string _assetPath)
    {
        string buff = "Assets";
        string defaultPath = Application.dataPath;
        // TrimEnd removes any trailing run of the characters A, s, e, t, not the word "Assets", so
        // a project folder whose name ends in those letters loses them too.
        defaultPath = defaultPath.TrimEnd(buff.ToCharArray());
        defaultPath = defaultPath + _assetPath;
        return defaultPath;
    }


    /// <summary>
    ///  指定したディレクトリから全てのファイルパスを取得します。
    ///  再帰的に取得します。
    /// </summary>
    /// <param name="_rootDir"></param>
    public static List<string> GetAllFilesWithoutMeta(string _rootDir)
    {
        List<string> buff = new List<string>();
        string[] dirs = Directory.GetDirectories(_rootDir);

        //この階層の全てのディレクトリから再帰的にファイルを取得します。
        foreach (string dir in dirs)
        {
            List<string> inDirFiles = GetAllFilesWithoutMeta(dir);
            buff.AddRange(inDirFiles);
        }

        //meta以外のファイルを取得
        var inDirOwnFiles = Directory.GetFiles(_rootDir).Where(_f => _f.EndsWith(".meta") == false);
        buff.AddRange(inDirOwnFiles);


        return buff;
    }

    /// <summary>
    /// ルートにログファイルを書き込んで、簡易トレースログとして用います。
    /// </summary>
    public static void WriteAddFunctionRuntimeLog(string functionName, string addInfo)
    {
        // The log is written next to the Assets folder, e.g. ".../Project/functionRuntime.log"; on
        // a device dataPath may not contain "/Assets" and the name is appended to it directly.
        string path = Application.dataPath.Replace("/Assets", "/") + "functionRuntime.log";
        // "tt" gives AM/PM and "hh" is a 12-hour clock, so the prefix stays unambiguous only with
        // the AM/PM marker.
        var nowTimeStr = DateTime.Now.ToString("yyyy_MM_dd-tthh_mm_ss_fff");
        WriteAddLine(path, nowTimeStr + "\t[" + functionName + "]\t" + addInfo + "\n");
    }
    

}
