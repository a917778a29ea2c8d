// Stands in for the MsgPack plug-in (msgpack-cs) class MsgPack.ObjectPacker: Pack(object) and Unpack<T>(byte[]).
// Hands on to the MessagePack package with its contractless resolver: an object is written as a map keyed by field
// name (public and private fields, as the result classes keep some private [SerializeField] ones), read back by name.
// Bytes that are not one whole MessagePack value of the asked shape throw System.FormatException, which the callers catch.
using System;
using MessagePack;
using MessagePack.Resolvers;

namespace MsgPack
{
	public class ObjectPacker
	{
		static readonly MessagePackSerializerOptions s_Options = ContractlessStandardResolverAllowPrivate.Options;

		public byte[] Pack(object o)
		{
			return MessagePackSerializer.Serialize(o == null ? typeof(object) : o.GetType(), o, s_Options);
		}

		public T Unpack<T>(byte[] buf)
		{
			if (buf == null || buf.Length == 0)
			{
				throw new FormatException("no MessagePack data");
			}
			int read;
			T result;
			try
			{
				result = MessagePackSerializer.Deserialize<T>(new ReadOnlyMemory<byte>(buf), s_Options, out read);
			}
			catch (MessagePackSerializationException e) when (!IsResolverFault(e))
			{
				throw new FormatException("MessagePack data does not decode as " + typeof(T).Name + ": " + e.Message, e);
			}
			if (read != buf.Length)
			{
				throw new FormatException("MessagePack data has " + (buf.Length - read) + " bytes after the value");
			}
			return result;
		}

		// a type the resolver cannot handle is a fault of the program, not of the data: it is not turned into FormatException
		static bool IsResolverFault(Exception e)
		{
			for (; e != null; e = e.InnerException)
			{
				if (e is FormatterNotRegisteredException || e is TypeInitializationException || e.GetType().Name == "MessagePackDynamicObjectResolverException") return true;
			}
			return false;
		}
	}
}
