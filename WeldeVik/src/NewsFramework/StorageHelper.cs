/*
 * Persists objects as XML files in the application's isolated storage, and clears the two cached
 * feed files. SaveFile and ReadFile both use an XmlSerializer for type T, so a file should be read
 * back with the same T it was written with. Each call opens and disposes its own user store.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;

namespace WeldeVik.NewsFramework
{
    internal sealed class StorageHelper
    {
        public static void ClearCache()
        {
            string[] fileNames =
                {
                    FxConstants.FeedItemsXmlFileName,
                    FxConstants.RSSItemsXmlFileName
                };
            using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                foreach (string fileName in fileNames)
                {
                    // DeleteFile can throw, for example when the file is absent; swallowing the
                    // exception lets the other file still be deleted.
                    try
                    {
                        isolatedStorage.DeleteFile(fileName);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        public static void SaveFile<T>(string fileName, T collection)
        {
            using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // FileMode.Create truncates an existing file, so each save replaces the previous
                // contents.
                using (IsolatedStorageFileStream isolatedStorageFileStream = isolatedStorage.OpenFile(fileName, FileMode.Create))
                {
                    using (TextWriter writer = new StreamWriter(isolatedStorageFileStream))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(T));
                        serializer.Serialize(writer, collection);
                        writer.Close();
                    }
                    isolatedStorageFileStream.Close();
                }
            }
        }

        public static T ReadFile<T>(string fileName) where T : new()
        {
            T feedsCollection = new T();
            using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // OpenOrCreate keeps a missing file from throwing here; such a file then reads as
                // empty.
                using (IsolatedStorageFileStream isolatedStorageFileStream = new IsolatedStorageFileStream(fileName, FileMode.OpenOrCreate, FileAccess.Read, isolatedStorage))
                {
                    using (StreamReader textReader = new StreamReader(isolatedStorageFileStream))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(T));
                        // An empty stream yields a fresh new T(), which is why T needs a
                        // parameterless constructor; otherwise the XML is deserialized, and
                        // malformed content throws.
                        feedsCollection = !textReader.EndOfStream ? (T)serializer.Deserialize(textReader) : new T();
                        textReader.Close();
                    }
                    isolatedStorageFileStream.Close();
                }
            }
            return feedsCollection;
        }
    }
}
