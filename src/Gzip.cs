/*
 * Compresses a string into gzip bytes by UTF-8 encoding it and writing it through a
 * GZipOutputStream into memory. UnZip reverses this by inflating the bytes and UTF-8 decoding
 * them, so UnZip(Zip(s)) returns s.
 */
using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;

public class Gzip {
	public Gzip() {
	}

	
	public static byte[] Zip(string value)
	{
		// Convert string to byte[] arrary
		var bytes = Encoding.UTF8.GetBytes(value);
		
		// Convert byte[] arrary to zip[]
		var memoryStream = new MemoryStream();
		var gzip = new GZipOutputStream(memoryStream);
		gzip.Write(bytes, 0, bytes.Length);
		// Closing the gzip stream first writes its remaining compressed data and trailer into the
		// buffer before ToArray copies it.
		gzip.Close();
		
		bytes = memoryStream.ToArray();
		gzip.Close();
		memoryStream.Close();
		gzip.Dispose();
		memoryStream.Dispose();
		return bytes;
	}
	
	
	
	
	public static string UnZip(byte[] byteArray)
	{
		var stream = new MemoryStream(byteArray);
		var gzip = new GZipInputStream(stream);
		
		var memoryStream = new MemoryStream();
		byte[] writeData = new byte[4096];
		// Starting at -1 enters the loop without writing anything, and the loop stops once Read
		// returns 0 at the end of the data.
		int size = -1;
		while (size != 0)
		{
			if (size > 0)
			{
				memoryStream.Write(writeData, 0, size);
			}
			size = gzip.Read(writeData, 0, writeData.Length);
		}
		var retval = Encoding.UTF8.GetString(memoryStream.ToArray());
		gzip.Close();
		stream.Close();
		memoryStream.Close();
		gzip.Dispose();
		stream.Dispose();
		memoryStream.Dispose();
		return retval;
	}

}
