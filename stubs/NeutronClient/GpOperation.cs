// Stand-in for the Neutron client library's (Exit Games) GpOperation: one operation with its parameters and,
// once answered, its return values. Wire format (the same in stubs/NeutronServer): the request is what
// Neutron.serializeParameters writes (headerBytes, roundtrip time, 4, invocID, 255, opCode, parameters); the
// response is headerBytes, opCode, parameters, the return code being the int parameter P_ERR.
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("NeutronServer")]
[assembly: InternalsVisibleTo("Braingame.Tests")]

namespace DE.Exitgames.Neutron.Client
{
	public class GpOperation
	{
		// type codes of serialized values
		public const char CT_INT = 'i';
		public const char CT_STRING = 's';
		public const char CT_STRING_ARRAY = 'a';
		public const char CT_ANYTYPE_ARRAY = 'v';
		public const char CT_BYTE_ARRAY = 'x';
		public const char CT_INT_ARRAY = 'n';
		public const char CT_HASH = 'h';
		public const char CT_BOOL = 'o';
		public const char CT_SHORT = 'k';
		public const char CT_LONG = 'l';
		public const char CT_BYTE = 'b';

		// operation types
		public const int OT_DEFAULT = 0;
		public const int OT_POLL = 1;
		public const int OT_CUSTOM = 6;

		// operation codes NeutronGame sends
		public const sbyte OC_RENAME = Neutron.OPC_NAME;
		public const sbyte OC_DEACTIVATE_GAME = Neutron.OPC_DEACTIVATE;
		public const sbyte OC_RAISE_EVENT = Neutron.OPC_RAISEEVENT;
		public const sbyte OC_END = Neutron.OPC_END;
		public const sbyte OC_START = Neutron.OPC_START;
		public const sbyte OC_QUIT = Neutron.OPC_QUIT;
		public const sbyte OC_RAISE_IN_CHANNEL = Neutron.OPC_RAISE_CHEV_GAME;
		public const sbyte OC_INVITE = Neutron.OPC_INVITE;
		public const sbyte OC_RESERVED_SPOTS_CHANGE = Neutron.OPC_SETRESERVEDSPOTS;
		public const sbyte OC_SET_PROPERTIES = Neutron.OPC_SETPROPERTY;
		public const sbyte OC_GET_PROPERTIES = Neutron.OPC_GETPROPERTY;

		public static byte[] headerBytes = { 0xF3, (byte)'N', 5 };
		public static sbyte[] tcpHead = { -5, 0, 0, 0, 0, 0, 0, 0, 0 };

		internal Hashtable _parameters = new Hashtable();
		internal Hashtable _returnValues = Hashtable.Synchronized(new Hashtable());
		internal int returnCode;
		internal sbyte opCode;
		internal int _opType = OT_DEFAULT;
		internal short invocID;
		internal bool dispatchedManually;
		internal string url;

		public GpOperation(string url, sbyte[] sid, sbyte opCode) : this(url, sid, opCode, false)
		{
		}

		/// <summary>Operation to the given URL; the session id goes along as P_SID. Encryption is not supported.</summary>
		public GpOperation(string url, sbyte[] sid, sbyte opCode, bool encrypt)
		{
			this.url = url;
			this.opCode = opCode;
			invocID = Neutron.invocID++;
			if (opCode == Neutron.OPC_GETEVENTS)
			{
				_opType = OT_POLL;
			}
			if (sid != null)
			{
				AddParameter(Neutron.P_SID, sid);
			}
		}

		public void AddParameter(sbyte key, object value)
		{
			_parameters[key] = value;
		}

		public object GetRetVal(sbyte key)
		{
			return _returnValues[key];
		}

		public void SetUrl(string url)
		{
			this.url = url;
		}

		/// <summary>Reads a response body into the return values and the return code.</summary>
		internal void SetResponse(byte[] response)
		{
			_returnValues.Clear();
			MemoryStream stream = new MemoryStream(response);
			stream.Position = headerBytes.Length + 1;
			Neutron.deserializeParameters(stream, _returnValues, false);
			object code = _returnValues[Neutron.P_ERR];
			returnCode = code is int ? (int)code : NeutronError.OK;
			if (code is int)
			{
				_returnValues.Remove(Neutron.P_ERR);
			}
		}
	}
}
