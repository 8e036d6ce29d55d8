/*
 * Reads and writes plain text, JSON and encrypted JSON under the persistent data path, an editor
 * data folder or the Resources data folder. Write_FileString first copies the current file to a
 * sibling ".backup" file, and Exist restores that backup when the main file is missing or empty,
 * so an existence check can also repair a file. JSON goes through JsonUtility; the encrypted
 * variants wrap it in an AES string cipher keyed from Password and stored as Base64. Each
 * write/read pair builds the same path, so what one writes the other reads.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class Manager_File
{
    /// <summary>
    /// Evaluated when the class is first used; the methods that take a bare file name prefix it
    /// with this.
    /// </summary>
    public static string Path                   = UnityEngine.Application.persistentDataPath;
    public static string EditorPath             = "Assets/Data";
    public static string ResourcePath           = "Assets/Resources/Data";
    
    /// <summary>
    /// Key material for EncryptString and DecryptString; changing it leaves files written with the
    /// old value unreadable.
    /// </summary>
    private static readonly string Password     = "ENCRYPTION_PASSWORD";

    /// <summary>
    /// Overwrites any earlier backup. Exist may first restore the file from that backup, in which
    /// case the same contents are copied back.
    /// </summary>
    public static void Create_Backup(string filePath)
    {
        if (Exist(filePath))
        {
            File.Copy(filePath, filePath + ".backup", true);
        }
    }
    /// <summary>
    /// Backs up the old contents before FileMode.Create truncates the file, so if the write stops
    /// partway the previous version remains in the .backup file for Exist to restore.
    /// </summary>
    public static void Write_FileString(string fileName, string data)
    {
        string  path        = Manager_File.Path + "/" + fileName;
        
        Create_Backup(path);
        
        FileStream           file   = new FileStream(path, FileMode.Create);
        StreamWriter sw     = new StreamWriter(file);

        sw.Write(data);
        sw.Close();
        
        file.Close();

        sw.Dispose();
        file.Dispose();
    }

    /// <summary>
    /// Takes a full path rather than a file name, and writes UTF-8 bytes without making a backup.
    /// </summary>
    public static void Write_StringByte(string filePath, string data)
    {
        FileStream  file    = new FileStream(filePath, FileMode.Create);

        byte[] bytes        = StringToByte(data);
        
        file.Write(bytes, 0, bytes.Length);

        file.Close();
    }
    
    /// <summary>
    /// Reads the whole file as UTF-8 but skips Exist, so a missing file makes FileMode.Open throw
    /// instead of returning null.
    /// </summary>
    public static string Read_StringByte(string fileName)
    {
        string  path        = Manager_File.Path + "/" + fileName;

        FileStream          file    = new FileStream(path, FileMode.Open);
        BinaryReader     br      = new BinaryReader(file);

        int count   = (int)new FileInfo(path).Length;
        
        byte[] bytes = br.ReadBytes(count);
        
        br.Close();
        file.Close();

        return ByteToString(bytes);
    }
    
    public static void WriteJson(string fileName, object data)
    {
        string jsonString = JsonUtility.ToJson(data, true);
        
        Write_StringByte(Path + "/" + fileName, jsonString);
    }

    public static void WriteJsonEditor(string fileName, object data)
    {
        string jsonString = JsonUtility.ToJson(data, true);
        
        Write_StringByte(EditorPath + "/" + fileName, jsonString);
    }

    /// <summary>
    /// Returns null when neither the file nor a non-empty backup exists.
    /// </summary>
    public static T ReadJson<T>(string fileName) where T : class
    {
        string path = Manager_File.Path + "/" + fileName;
        return ReadJsonPath<T>(path);
    }

    private static T ReadJsonPath<T>(string path) where T : class
    {
        if (Exist(path))
        {
            return JsonUtility.FromJson<T>(Read_FileString(path));
        }
        else
        {
            return null;
        }
    }

    public static T ReadJsonEditor<T>(string fileName) where T : class
    {
        string path = EditorPath + "/" + fileName;
        return ReadJsonPath<T>(path);
    }
    
    /// <summary>
    /// Resources.Load takes a path relative to a Resources folder with no extension, so "Data/"
    /// corresponds to ResourcePath.
    /// </summary>
    public static string Read_ResourceString(string fileName)
    {
        string path = "Data/" + fileName;
        
        var textFile = Resources.Load<TextAsset>(path);
        return textFile.text;
    }
    
    /// <summary>
    /// Exist runs first and may restore the file from its .backup copy; null comes back only when
    /// neither file is usable.
    /// </summary>
    public static string Read_FileString(string filePath)
    {
        if (Exist(filePath))
        {
            FileStream           file  = new FileStream(filePath, FileMode.Open);
            StreamReader stream      = new StreamReader(file);
            string data = stream.ReadToEnd();

            stream.Close();
            file.Close();
        
            stream.Dispose();
            file.Dispose();
        
            return data;
        }
        return null;
    }

    /// <summary>
    /// Compact JSON is encrypted to Base64 and written through Write_FileString, so the previous
    /// file gets backed up; ReadEncryptJson reverses this.
    /// </summary>
    public static void WriteEncryptJson(string fileName, object data)
    {
        string jsonString   = JsonUtility.ToJson(data);
        string encryptText = EncryptString(jsonString, Password);
        
        Write_FileString(fileName, encryptText);
    }
    
    /// <summary>
    /// A zero-length file counts as absent. In that case a non-empty backup is copied over filePath
    /// and true is returned, so this check can change files on disk.
    /// </summary>
    public static bool Exist(string filePath)
    {
        FileInfo fileInfo = FileInfo(filePath);

        if (fileInfo.Exists && fileInfo.Length > 0)
        {
            return true;
        }
        else
        {
            fileInfo = FileInfo(filePath + ".backup");
            if (fileInfo.Exists && fileInfo.Length > 0)
            {
                fileInfo.CopyTo(filePath, true);
                return true;
            }
        }
        
        return false;
    }

    public static FileInfo FileInfo(string filePath) => new FileInfo(filePath);

    /// <summary>
    /// Expects the resource text to be Base64 ciphertext produced by EncryptString with the same
    /// Password.
    /// </summary>
    public static T ReadEncryptJsonFromResources<T>(string fileName)
    {
        string rawText          = Read_ResourceString(fileName);

        return JsonUtility.FromJson<T>(DecryptString(rawText, Password));
    }

    public static T ReadEncryptJson<T>(string fileName) where T : class
    {
        string path = Manager_File.Path + "/" + fileName;
        
        if (Exist(path))
        {
            string rawText      = Read_FileString(path);
            
            return JsonUtility.FromJson<T>(DecryptString(rawText, Password));
        }
        else
        {
            return null;
        }
    }
    
    /// <summary>
    /// The salt is the ASCII digits of the password length, so a 9-character password gives the one
    /// byte "9". The 32-byte key and the 16-byte IV come from successive GetBytes calls on one
    /// PasswordDeriveBytes, so the key-then-IV order must match DecryptString. With a fixed
    /// password and salt, equal input always gives equal output.
    /// </summary>
    public static string EncryptString(string inputText, string password)
    {
        RijndaelManaged     RijndaelCipher      = new RijndaelManaged();

        byte[] PlainText            = Encoding.UTF8.GetBytes(inputText);
        byte[] Salt                 = Encoding.ASCII.GetBytes(password.Length.ToString());

        PasswordDeriveBytes SecretKey   = new PasswordDeriveBytes(password, Salt);

        ICryptoTransform Encryptor          = RijndaelCipher.CreateEncryptor(SecretKey.GetBytes(32), SecretKey.GetBytes(16));
        
        MemoryStream     memoryStream       = new MemoryStream();
        CryptoStream     cryptoStream       = new CryptoStream(memoryStream, Encryptor, CryptoStreamMode.Write);
        
        cryptoStream.Write(PlainText, 0, PlainText.Length);
        // Writes the final padded block; without this call the last block would be missing from
        // memoryStream.
        cryptoStream.FlushFinalBlock();
        
        byte[] CipherBytes      = memoryStream.ToArray();
        
        memoryStream.Close();
        cryptoStream.Close();
        
        string EncryptedData    = Convert.ToBase64String(CipherBytes);

        return EncryptedData;
    }

    public static string DecryptString(string inputText, string password)
    {
        RijndaelManaged     RijndaelCipher      = new RijndaelManaged();
        byte[] EncryptedData        = Convert.FromBase64String(inputText);
        byte[] Salt                 = Encoding.ASCII.GetBytes(password.Length.ToString());
        
        PasswordDeriveBytes SecretKey   = new PasswordDeriveBytes(password, Salt);
        
        ICryptoTransform Decryptor      = RijndaelCipher.CreateDecryptor(SecretKey.GetBytes(32), SecretKey.GetBytes(16));
        
        MemoryStream memoryStream   = new MemoryStream(EncryptedData);
        CryptoStream cryptoStream   = new CryptoStream(memoryStream, Decryptor, CryptoStreamMode.Read);

        // Padding only adds bytes, so the ciphertext is never shorter than the plaintext and this
        // buffer fits it. For example, 20 plaintext bytes encrypt to 32, and the read below
        // returns 20.
        byte[] PlainText        = new byte[EncryptedData.Length];

        // With throwOnEndOfStream false, this reads until the buffer is full or the stream ends
        // and returns the real byte count, which then limits the UTF-8 decode.
        int DecryptedCount      = cryptoStream.ReadAtLeast(PlainText, PlainText.Length, false);

        memoryStream.Close();
        cryptoStream.Close();

        string DecryptedData    = Encoding.UTF8.GetString(PlainText, 0, DecryptedCount);

        return DecryptedData;
    }

    private static string ByteToString(byte[] strByte) => Encoding.UTF8.GetString(strByte);

    private static byte[] StringToByte(string str) => Encoding.UTF8.GetBytes(str);
}
