/*
 * Reads a whole file, writes the SHA-1 hash of its uncompressed bytes to one file, then compresses
 * the bytes through zlibnet and writes the result to another. The hash file is written before
 * compression, so it exists even when compression fails.
 */
using System.IO;
using System.Security.Cryptography;

public class ZLIB_GEN
{
    public static void Compress(string path, string outpath, string outchecksumpath)
    {
        SHA1 sha1 = new SHA1CryptoServiceProvider();
        FileStream fileInputStream = new FileStream(@path, FileMode.Open);
        byte[] srcData = new byte[fileInputStream.Length];

        fileInputStream.Read(srcData, 0, (int)fileInputStream.Length);
        fileInputStream.Close();

        byte[] CheckSum = sha1.ComputeHash(srcData);
        sha1.Clear();

        FileStream outcheckFile = new FileStream(@outchecksumpath, FileMode.Create, FileAccess.Write);
        outcheckFile.Write(CheckSum, 0, CheckSum.Length);
        outcheckFile.Close();


        byte[] dstData = new byte[534200];
        int destLen;

        // dstData is an out argument, so the buffer allocated above is replaced by whatever
        // Compress assigns. Only the first destLen bytes are written out.
        int nRet = zlibnet.Compress(srcData, out dstData, srcData.Length, out destLen, -1);

        // A nonzero return counts as failure. Debug.Assert fires only in debug builds, and in
        // either case the method returns without creating the output file.
        if (nRet != 0)
        {
            System.Diagnostics.Debug.Assert(false, "!!!!!!Compress FAILD!!!!!" + path);
            return;
        }

        FileStream outFile = new FileStream(@outpath, FileMode.Create, FileAccess.Write);
        outFile.Write(dstData, 0, destLen);
        outFile.Close();
    }
}
