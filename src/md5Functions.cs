using System.Security.Cryptography;
using System.Text;

/// <summary>
/// MD5 of a string's UTF-8 bytes as lowercase hex, used to sign the data mining uploads.
/// </summary>
public class md5Functions
{
    public static string Md5Sum(string text)
    {
        byte[] hashBytes = MD5.Create().ComputeHash(new UTF8Encoding().GetBytes(text));
        StringBuilder hashString = new StringBuilder();
        for (int i = 0; i < hashBytes.Length; i++)
        {
            hashString.Append(hashBytes[i].ToString("x2"));
        }
        return hashString.ToString();
    }
}
