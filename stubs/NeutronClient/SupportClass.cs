// Stand-in for the Neutron client library's (Exit Games) SupportClass (the Java-port helpers Neutron.cs calls)
// and for NPeer, of which PeerBase names only the DebugLevel enum.
using System;
using System.IO;

namespace DE.Exitgames.Neutron.Client
{
	public class SupportClass
	{
		public static void WriteStackTrace(Exception e, TextWriter writer)
		{
			writer.WriteLine(e.ToString());
			writer.Flush();
		}

		public static byte[] ToByteArray(sbyte[] sbyteArray)
		{
			byte[] byteArray = new byte[sbyteArray.Length];
			Buffer.BlockCopy(sbyteArray, 0, byteArray, 0, sbyteArray.Length);
			return byteArray;
		}

		public static sbyte[] ToSByteArray(byte[] byteArray)
		{
			sbyte[] sbyteArray = new sbyte[byteArray.Length];
			Buffer.BlockCopy(byteArray, 0, sbyteArray, 0, byteArray.Length);
			return sbyteArray;
		}
	}

	public class NPeer
	{
		public enum DebugLevel
		{
			OFF,
			ERROR,
			WARNING,
			INFO,
			ALL
		}
	}
}
