/*
 * Reads and writes textures as image files and clears cached files. The saving overloads pick an
 * encoder, and the loading method rebuilds a compressed texture from disk.
 */
using System.IO;
using UnityEngine;

public static class ImageCachingHelper {
    public static void SaveTextureToDevice(Texture2D texture, string path) {
        File.WriteAllBytes(path, texture.EncodeToPNG());
    }

    public static void SaveTextureToDevice(Texture2D texture, string path, string ext) {
        // Matching is case-insensitive. Any extension other than png, including an unknown one, is
        // saved as JPG.
        switch (ext.ToLower()) {
            case "jpg":
            case "jpeg":
                File.WriteAllBytes(path, texture.EncodeToJPG());
                break;
            case "png":
                File.WriteAllBytes(path, texture.EncodeToPNG());
                break;
            default:
                File.WriteAllBytes(path, texture.EncodeToJPG());
                break;
        }
    }

    public static Texture2D LoadTextureFromDevice(string path) {
        if (File.Exists(path)) {
            // The 1x1 size is a placeholder, because LoadImage resizes the texture to the image's
            // size. Compress(false) trades quality for speed and memory. A missing file returns
            // null.
            Texture2D texture = new Texture2D(1, 1);
            byte[] imageBytes = File.ReadAllBytes(path);
            texture.LoadImage(imageBytes);
            texture.Compress(false);
            return texture;
        }
        return null;
    }

    public static void DeleteAllFilesInFolder(string folderName){
        // The folder is resolved under persistentDataPath. Only files directly inside it are
        // deleted, and subfolders are left as they are.
        var di = new DirectoryInfo(Path.Combine(Application.persistentDataPath, folderName ));
        foreach (var file in di.GetFiles()) {
            file.Delete();
        }
    }

}
