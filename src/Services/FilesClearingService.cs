/*
 * Deletes each file in the pictures folder under the working directory unless its full path is the
 * cover of one of the given books. Cover paths are made absolute so they can match
 * FileInfo.FullName. Null or blank covers are skipped. A failed delete is written to the console,
 * and the loop goes on to the next file.
 */
using flakeStory.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace flakeStory.Services
{
    internal class FilesClearingService
    {
        public static void ClearPictures(ObservableCollection<Book> loadedBooks)
        {
            // Only covers of the books passed in are kept, and every other file in the folder is
            // treated as unused.
            List<string> picturesPaths = [.. loadedBooks.Select(i=>i.Cover)];
            List<string> usedPicturesPaths = [];
            foreach (string path in picturesPaths)
            {
                if(path == null || path.Trim() == string.Empty) { continue; }
                // GetFullPath resolves a relative cover against the current directory, the same
                // base that "./pictures" uses.
                usedPicturesPaths.Add(System.IO.Path.GetFullPath(path));
            }
            DirectoryInfo di = new DirectoryInfo("./pictures");
            foreach (FileInfo file in di.GetFiles())
            {
                if (usedPicturesPaths.Contains(file.FullName) == false) {
                    try
                    {
                        file.Delete();
                    }
                    catch (Exception ex)
                    {
                        // The exception is only logged, so one locked file does not stop the rest
                        // from being removed.
                        Console.WriteLine(ex.ToString());
                    }
                }
            }
        }
    }
}
