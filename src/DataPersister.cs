/*
 * Builds .dat paths under Application.persistentDataPath and reads and writes objects there as XML
 * with XmlSerializer. Save and Load log exceptions raised while serialising and return false. Load
 * leaves the caller's value untouched unless deserialising succeeds. Subfolders are not created
 * here; GlobalPersistent creates them at startup.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public static class DataPersister
{
    public static string GetDataFilePathOnRoot(string filename)
    {
        return Path.Combine(Application.persistentDataPath, filename + ".dat");
    }   

    /// <summary>
    /// Example: ("demo_designs", "users_designs") gives
    /// &lt;persistentDataPath&gt;/users_designs/demo_designs.dat.
    /// </summary>
    public static string GetDataFilePathInSubFolder(string filename, string subfolder)
    {
        string subfolderPath = Path.Combine(subfolder, filename + ".dat");
        return Path.Combine(Application.persistentDataPath, subfolderPath);
    }

    /// <summary>
    /// Same as the overload above, but with a caller-chosen extension given without the dot.
    /// </summary>
    public static string GetDataFilePathInSubFolder(string filename, string fileExtention, string subfolder)
    {

        string subfolderPath = Path.Combine(subfolder, filename + "." + fileExtention);
        return Path.Combine(Application.persistentDataPath, subfolderPath);
    }

    public static bool Save<T>(string filepath, T data)
    {
        try
        {
            // T must be a type XmlSerializer can handle; File.Create replaces any existing file at
            // the path.
            var serializer = new XmlSerializer(typeof(T));
            using (var fileStream = File.Create(filepath))
            {
                serializer.Serialize(fileStream, data);
                fileStream.Close();
                fileStream.Dispose();

                return true;
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
            return false;
        }
    }

    public static bool Load<T>(string filepath, ref T data)
    {
        // A missing file returns false without logging, which callers treat as a first run.
        if(File.Exists(filepath))
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var fileStream = File.Open(filepath, FileMode.Open))
            {
                try
                {
                    var readerSettings = new XmlReaderSettings();
                    // DTDs are refused and no resolver is set, so parsing fetches no external
                    // entities.
                    readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                    readerSettings.XmlResolver = null;
                    using (var reader = XmlReader.Create(fileStream, readerSettings))
                    {
                        data = (T)serializer.Deserialize(reader);
                    }
                    fileStream.Close();
                    fileStream.Dispose();
                    return true;
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e.Message);
                    fileStream.Close();
                    fileStream.Dispose();
                    return false;
                }
            
            }
        }

        return false;
    }

    public static void RemoveFile(string path)
    {
        File.Delete(path);
    }
}
