using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

using UnityEngine;


public static class ArchFileHandler
{
    public static string GetWritablePath()
    {
        string path = Application.persistentDataPath;
#if UNITY_ANDROID
        try 
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    path = obj_Activity.Call<AndroidJavaObject>("getFilesDir").Call<string>("getCanonicalPath");
                }
            }
        } 
        catch (Exception e)
        {
            ArchLogger.Exception(e);
        }
#endif
        return path;
    }


    public static void LogFile(string filename, string data)
    {
        using (FileStream fileStream = new FileStream(filename, FileMode.Append, FileAccess.Write))
        {
            using (StreamWriter writer = new StreamWriter(fileStream, Encoding.UTF8))
            {
                writer.Write(data);
            }
        }
    }


    public static void WriteFile(string filename, string data)
    {
        using (FileStream fileStream = new FileStream(filename, FileMode.Create))
        {
            using (StreamWriter writer = new StreamWriter(fileStream, Encoding.UTF8))
            {
                writer.Write(data);
            }
        }
    }


    public static string ReadFile(string filename)
    {
        string result = null;
        using (FileStream fileStream = new FileStream(filename, FileMode.Open))
        {
            using (StreamReader reader = new StreamReader(fileStream, Encoding.UTF8))
            {
                result = reader.ReadToEnd();
            }
        }

        return result;
    }


    public static byte[] ReadFileBytes(string filename)
    {
        byte[] result = null;
        try
        {
            result = File.ReadAllBytes(filename);
        }
        catch (Exception e)
        {
            ArchLogger.Error("[ArchFileHandler.ReadFileBytes] error = {0}", e.Message);
        }
        return result;
    }


    public static void WriteFile(string filename, byte[] data)
    {
        try
        {
            File.WriteAllBytes(filename, data);
        }
        catch (Exception e)
        {
            ArchLogger.Error("[ArchFileHandler.WriteFile] error = {0}", e.Message);
        }
    }

    
    public static void ReadFile(string filename, Action<byte[]> callback)
    {
        byte[] data = null;
        try
        {
            data = File.ReadAllBytes(filename);
        }
        catch (Exception e)
        {
            ArchLogger.Error("[ArchFileHandler.ReadFile] error = {0}", e.Message);
        }

        if (data != null && data.Length > 0)
        {
            if (callback != null) callback(data);
        }
        else
        {
            if (callback != null) callback(null);
        }
    }


    public static void ReadFileLineByLine(string filename, Action<string> callback)
    {
        string line;
        using (FileStream fileStream = new FileStream(filename, FileMode.Open))
        {
            using (StreamReader reader = new StreamReader(fileStream, Encoding.UTF8))
            {
                while ((line = reader.ReadLine()) != null)
                {
                    callback(line);
                }
            }
        }
    }


    #region Encrypt

    static string skey = "FILE_ENCRYPTION_KEY_PLACEHOLDER";


    public static void WriteEncryptFile(string filename, string data)
    {
        using (RijndaelManaged cr = new RijndaelManaged())
        {
            using (FileStream fileStream = new FileStream(filename, FileMode.Create))
            {
                byte[] salt = Encoding.ASCII.GetBytes(skey.Length.ToString());
                PasswordDeriveBytes pderiveBytes = new PasswordDeriveBytes(skey, salt);
                using (ICryptoTransform encrypt = cr.CreateEncryptor(pderiveBytes.GetBytes(32), pderiveBytes.GetBytes(16)))
                {
                    using (CryptoStream encStream = new CryptoStream(fileStream, encrypt, CryptoStreamMode.Write))
                    {
                        using (StreamWriter writer = new StreamWriter(encStream, Encoding.UTF8))
                        {
                            writer.Write(data);
                        }
                    }
                }
            }       
        }
    }

    
    public static string ReadEncryptFile(string filename)
    {
        using (RijndaelManaged cr = new RijndaelManaged())
        {
            string result = null;
            using (FileStream fileStream = new FileStream(filename, FileMode.Open))
            {
                byte[] salt = Encoding.ASCII.GetBytes(skey.Length.ToString());
                PasswordDeriveBytes pderiveBytes = new PasswordDeriveBytes(skey, salt);
                using (ICryptoTransform decrypt = cr.CreateDecryptor(pderiveBytes.GetBytes(32), pderiveBytes.GetBytes(16)))
                {
                    using (CryptoStream decStream = new CryptoStream(fileStream, decrypt, CryptoStreamMode.Read))
                    {
                        using (StreamReader reader = new StreamReader(decStream, Encoding.UTF8))
                        {
                            result = reader.ReadToEnd();
                        }
                    }
                }
            }

            return result;
        }
    }

    #endregion
}
