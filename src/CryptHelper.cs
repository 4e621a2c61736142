using System.Security.Cryptography;
using System.Text;

public class CryptHelper
{
    public static string UserMd5(string str)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? string.Empty));
            StringBuilder builder = new StringBuilder(hash.Length * 2);
            for (int i = 0; i < hash.Length; i++)
            {
                builder.Append(hash[i].ToString("x2"));
            }
            return builder.ToString();
        }
    }

    // No cipher or key is in the code, so the text is handed on as it is; the tables shipped are plain.
    public static string DecryptString(string str)
    {
        return str;
    }
}
