using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Runtime;

public class BinaryXmlReader
{
	private const int BUFFER_SIZE = 1024;

	public BinaryXmlReader()
	{
	}

	private void WriteBase64Data(string sourceFile, string targetFile)
	{
		 
		try
		{
			byte[] dataAsBase64;
			// Dateiinhalt als Bytearray einlesen
			using (FileStream myFile = new FileStream(sourceFile, FileMode.Open, FileAccess.Read))
			using (BinaryReader myBinaryReader = new BinaryReader(myFile))
			{
				// The whole file is read into a single array, so its length must fit in an int.
				dataAsBase64 = myBinaryReader.ReadBytes((int)myFile.Length); 
				myBinaryReader.Close();
				myFile.Close();
			}
			// Bytearray in Base64-String konvertieren und in MemoryStream schreiben
			using (MemoryStream myMemoryStream = new MemoryStream())
			using (StreamReader myMemoryStreamReader = new StreamReader(myMemoryStream))
			using (XmlTextWriter myXMLWriter = new XmlTextWriter(myMemoryStream, Encoding.UTF8))
			{
				// Dateiname und Base64Konvertierung als XML-Elemente in den XmlWriter schreiben
				myXMLWriter.WriteStartElement("BinaryData");
				myXMLWriter.WriteStartElement("FileName");
				// Keeps only the part after the last backslash, so "C:\data\a.bin" becomes
				// "a.bin". A path that uses only forward slashes is kept whole.
				myXMLWriter.WriteValue(sourceFile.Substring(sourceFile.LastIndexOf('\\') + 1));
				myXMLWriter.WriteEndElement();
				myXMLWriter.WriteStartElement("Data");
				myXMLWriter.WriteBase64(dataAsBase64, 0, dataAsBase64.Length);
				myXMLWriter.WriteEndElement();
				myXMLWriter.WriteEndElement();
				// Flushing first puts the buffered XML into the MemoryStream before it is rewound
				// and read back.
				myXMLWriter.Flush();
				// Schreib-Cursor im MemoryStream auf den Anfang setzen
				myMemoryStream.Position = 0;
					// StreamReader liest den MemoryStream in einen StringBuilder ein
				StringBuilder sb = new StringBuilder();
				sb.Append(myMemoryStreamReader.ReadToEnd());
				// StringXML in XmlDocument konvertieren
				XmlDocument myXmlDoc = new XmlDocument();
				myXmlDoc.LoadXml(sb.ToString());
				// XmlDocument in Datei schreiben
				myXmlDoc.Save(targetFile);
				myMemoryStream.Close(); //redundant da using
			}
		}
		catch
		{
			throw;
		}
	}

	private void ReadBase64Data(string sourceFile, string targetPath)
	{
		try
		{
			XmlDocument myXMLDoc = new XmlDocument();
			myXMLDoc.Load(sourceFile);
			// Stream des Base64xml-Quellfiles öffnen und  über Pfad und Dateinamen des Attributs FileName des Base64-Quelldateien einenTargetStream Öffnen
			XmlNode myXMLNodeFileName = myXMLDoc.SelectSingleNode("BinaryData/FileName");
			XmlNode myXMLNodeData = myXMLDoc.SelectSingleNode("BinaryData/Data");
			string myTargetFile = targetPath;
			// The trailing separator lets the prefix check below match whole directory names only.
			// For a target of "C:\out", the base is "C:\out\", so a FileName of "..\out2\a"
			// resolving to "C:\out2\a" is rejected.
			if (!myTargetFile.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
				myTargetFile += System.IO.Path.DirectorySeparatorChar;
		
			string myTargetBase = System.IO.Path.GetFullPath(myTargetFile);
			myTargetFile = System.IO.Path.GetFullPath(myTargetFile + myXMLNodeFileName.InnerText);
			// Rejects a FileName that resolves outside the target directory, or to the directory
			// itself (for example an empty FileName).
			if (!myTargetFile.StartsWith(myTargetBase, StringComparison.Ordinal) || myTargetFile.Length == myTargetBase.Length)
				throw new IOException("FileName does not denote a file inside the target path.");

			// FileMode.Create truncates any existing file of the same name.
			using (FileStream myTargetBinaryWriter = new FileStream(myTargetFile, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
			{
			int myReadCount = 0;
			byte[] myByteArray = new byte[BUFFER_SIZE];
						
			using (BinaryWriter myBinaryWriter = new BinaryWriter(myTargetBinaryWriter))
			{
				// Reads only the Data element, so after MoveToContent the reader sits on it and
				// ReadBase64 decodes its text.
				using (StringReader myStringReader = new StringReader(myXMLNodeData.OuterXml))
				using (XmlTextReader myXMLTextReader = new XmlTextReader(myStringReader))
				{
					// XML File einlesen und binarzievrt in die Datei zielldatei schreiben  
					myXMLTextReader.MoveToContent();
					do
					{
						myReadCount = myXMLTextReader.ReadBase64(myByteArray, 0, BUFFER_SIZE);
						myBinaryWriter.Write(myByteArray, 0, myReadCount);
					}
					while (myReadCount >= BUFFER_SIZE);
				}
				myBinaryWriter.Flush();
			}
			}
		}
		catch
		{
			throw;
		}
	}
}
