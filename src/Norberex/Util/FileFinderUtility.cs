/*
 * Collects file paths under a root folder, including all subfolders. It visits subfolders first
 * and then this folder's own files. A file is kept when its name ends with any of the given
 * extensions.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Norberex.Util
{
    public class FileFinderUtility
    {
        public static List<string> GetAllFilePath(string root, string[] fileNameExtensionList)
        {
            List<string> allFilePath = new List<string>();

            //子ディレクトリ検索
            string[] directory = null;
            try
            {
                directory = Directory.GetDirectories(root);
            }
            catch (DirectoryNotFoundException)
            {
                // A missing root returns null rather than an empty list.
                return null;
            }
            foreach (string dir in directory)
            {
                List<string> filePath = GetAllFilePath(dir, fileNameExtensionList);
                allFilePath.AddRange(filePath);
            }

            //このディレクトリのファイルを取ってくる
            string[] fileName = Directory.GetFiles(root);
            foreach (string fn in fileName)
            {
                foreach (string ext in fileNameExtensionList)
                {
                    // The match is a plain suffix test, so "txt" also matches "a.mytxt". A file
                    // that matches two entries, such as ".txt" and "txt", is added twice.
                    if (fn.EndsWith(ext) == true)
                    {
                        allFilePath.Add(fn);
                    }
                }
            }

            return allFilePath;
        }
    }
}
