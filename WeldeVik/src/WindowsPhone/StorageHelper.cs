/*
 * Saves an object of type T to a named file in the application's isolated storage as XML and reads
 * it back. SaveFile replaces any existing file. ReadFile returns a new, empty T when the file is
 * missing or has no content, so callers get an instance back rather than an exception.
 */
namespace WeldeVik.WindowsPhone {
    using System.IO;
    using System.IO.IsolatedStorage;
    using System.Xml.Serialization;

    using Microsoft.Phone.Controls;
    using System.Windows;
    using NewsFramework;
    using System.Windows.Resources;

    /// <summary>
    /// Provide Storage Read/Write Logic for Isolated Storage.
    /// </summary>
    sealed class StorageHelper {

        /// <summary>
        /// Saves the file.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="collection">The collection.</param>
        public static void SaveFile<T>(string fileName, T collection) {
            using (IsolatedStorageFile isoStoreFile = IsolatedStorageFile.GetUserStoreForApplication()) {
                // FileMode.Create truncates an existing file, so each save replaces the previous
                // contents entirely.
                using (IsolatedStorageFileStream isoStream = isoStoreFile.OpenFile(fileName, FileMode.Create)) {
                    using (StreamWriter writer = new StreamWriter(isoStream)) {
                        XmlSerializer serializer = new XmlSerializer(typeof(T));
                        serializer.Serialize(writer, collection);
                        writer.Close();
                    }

                    isoStream.Close();
                }
            }
        }

        /// <summary>
        /// Reads the file.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        public static T ReadFile<T>(string fileName)
            where T : new () {

            // This value is always replaced inside the using block; it only gives rtn a starting
            // value.
            T rtn = new T();

            using (IsolatedStorageFile isoStoreFile = IsolatedStorageFile.GetUserStoreForApplication()) {
                // OpenOrCreate creates a missing file as empty instead of throwing, so a first
                // read before any save still succeeds.
                using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(fileName, FileMode.OpenOrCreate, FileAccess.Read, isoStoreFile)) {
                    using (StreamReader reader = new StreamReader(isoStream)) {
                        XmlSerializer serializer = new XmlSerializer(typeof(T));
                        // A zero-length file is not passed to the serializer, which cannot
                        // deserialize empty input; a new T is returned instead.
                        rtn = (reader.EndOfStream == false) ?
                            /* then */ (T)serializer.Deserialize(reader) :
                            /* else */ new T();

                        reader.Close();
                    }

                    isoStream.Close();
                }
            }

            return rtn;
        }
    }
}
