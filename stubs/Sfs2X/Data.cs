// SmartFox client API replacement: typed data containers (SFSObject/SFSArray), ByteArray, ConfigData, serializer marker.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Sfs2X.Util;

namespace Sfs2X.Protocol.Serialization
{
	public interface SerializableSFSType { }

	public class DefaultSFSDataSerializer
	{
		/// <summary>
		/// In this stub PutClass keeps the object itself, so this assembly is stored but not read,
		/// while SmartFox uses it to rebuild received class data into objects.
		/// </summary>
		public static Assembly RunningAssembly { get; set; }
	}
}

namespace Sfs2X.Util
{
	/// <summary>
	/// This stub only holds the bytes, while the SmartFox ByteArray also reads and writes typed
	/// values at a moving position.
	/// </summary>
	public class ByteArray
	{
		public ByteArray(byte[] buf) { Bytes = buf ?? new byte[0]; }
		public byte[] Bytes { get; set; }
	}

	public class ConfigData
	{
		public string Host { get; set; } = "127.0.0.1";
		public int Port { get; set; } = 9933;
		public string UdpHost { get; set; } = "127.0.0.1";
		public int UdpPort { get; set; } = 9933;
		public bool UseBlueBox { get; set; }
		public int HttpPort { get; set; } = 8080;
		public int HttpsPort { get; set; } = 8443;
		public string Zone { get; set; }
		public bool Debug { get; set; }
	}
}

namespace Sfs2X.Entities.Data
{
	public enum SFSDataType
	{
		NULL, BOOL, BYTE, SHORT, INT, LONG, FLOAT, DOUBLE, UTF_STRING, BOOL_ARRAY, BYTE_ARRAY, SHORT_ARRAY, INT_ARRAY,
		LONG_ARRAY, FLOAT_ARRAY, DOUBLE_ARRAY, UTF_STRING_ARRAY, SFS_ARRAY, SFS_OBJECT, CLASS, TEXT
	}

	public class SFSDataWrapper
	{
		public SFSDataWrapper(SFSDataType type, object data) { Type = (int)type; Data = data; }
		public int Type { get; private set; }
		public object Data { get; private set; }
	}

	// Reads a stored value as the type the reader asks for (numbers convert between widths, lists convert element-wise).
	internal static class Conv
	{
		internal static T Num<T>(SFSDataWrapper w)
		{
			if (w == null || w.Data == null) return default(T);
			if (w.Data is T t) return t;
			return (T)Convert.ChangeType(w.Data, typeof(T), CultureInfo.InvariantCulture);
		}
		internal static string Str(SFSDataWrapper w)
		{
			if (w == null || w.Data == null) return null;
			return w.Data as string ?? Convert.ToString(w.Data, CultureInfo.InvariantCulture);
		}
		internal static T[] Arr<T>(SFSDataWrapper w)
		{
			if (w == null || w.Data == null) return null;
			if (w.Data is T[] a) return a;
			IEnumerable<object> src = w.Data is SFSArray s ? s.items.Select(x => x.Data) : ((IEnumerable)w.Data).Cast<object>();
			return src.Select(x => x is T t ? t : (T)Convert.ChangeType(x, typeof(T), CultureInfo.InvariantCulture)).ToArray();
		}
	}

	public interface ISFSObject
	{
		bool ContainsKey(string key);
		string[] GetKeys();
		int Size();
		SFSDataWrapper GetData(string key);
		/// <summary>
		/// This interface has only these setters, while the SmartFox ISFSObject also has PutByte
		/// and setters for each typed array, such as PutIntArray.
		/// </summary>
		void PutBool(string key, bool val);
		void PutShort(string key, short val);
		void PutInt(string key, int val);
		void PutLong(string key, long val);
		void PutFloat(string key, float val);
		void PutDouble(string key, double val);
		void PutUtfString(string key, string val);
		void PutByteArray(string key, ByteArray val);
		void PutSFSArray(string key, ISFSArray val);
		void PutSFSObject(string key, ISFSObject val);
		void PutClass(string key, object val);
		bool GetBool(string key);
		byte GetByte(string key);
		short GetShort(string key);
		int GetInt(string key);
		long GetLong(string key);
		float GetFloat(string key);
		double GetDouble(string key);
		string GetUtfString(string key);
		string GetText(string key);
		bool[] GetBoolArray(string key);
		ByteArray GetByteArray(string key);
		short[] GetShortArray(string key);
		int[] GetIntArray(string key);
		long[] GetLongArray(string key);
		float[] GetFloatArray(string key);
		double[] GetDoubleArray(string key);
		string[] GetUtfStringArray(string key);
		ISFSArray GetSFSArray(string key);
		ISFSObject GetSFSObject(string key);
		object GetClass(string key);
	}

	public class SFSObject : ISFSObject
	{
		private readonly Dictionary<string, SFSDataWrapper> data = new Dictionary<string, SFSDataWrapper>();
		/// <summary>
		/// In this stub values stay as in-memory objects with no wire form, while SmartFox's
		/// SFSObject also converts to and from bytes and JSON (ToBinary, ToJson,
		/// NewFromBinaryData).
		/// </summary>
		public static SFSObject NewInstance() { return new SFSObject(); }

		public bool ContainsKey(string key) { return data.ContainsKey(key); }
		public string[] GetKeys() { return data.Keys.ToArray(); }
		public int Size() { return data.Count; }
		public SFSDataWrapper GetData(string key) { SFSDataWrapper w; return key != null && data.TryGetValue(key, out w) ? w : null; }
		private void P(string key, SFSDataType t, object v) { data[key] = new SFSDataWrapper(t, v); }

		public void PutBool(string key, bool val) { P(key, SFSDataType.BOOL, val); }
		public void PutShort(string key, short val) { P(key, SFSDataType.SHORT, val); }
		public void PutInt(string key, int val) { P(key, SFSDataType.INT, val); }
		public void PutLong(string key, long val) { P(key, SFSDataType.LONG, val); }
		public void PutFloat(string key, float val) { P(key, SFSDataType.FLOAT, val); }
		public void PutDouble(string key, double val) { P(key, SFSDataType.DOUBLE, val); }
		public void PutUtfString(string key, string val) { P(key, SFSDataType.UTF_STRING, val); }
		public void PutByteArray(string key, ByteArray val) { P(key, SFSDataType.BYTE_ARRAY, val); }
		public void PutSFSArray(string key, ISFSArray val) { P(key, SFSDataType.SFS_ARRAY, val); }
		public void PutSFSObject(string key, ISFSObject val) { P(key, SFSDataType.SFS_OBJECT, val); }
		/// <summary>
		/// In this stub the object reference is stored as it is, while SmartFox serialises a class
		/// instance into its fields.
		/// </summary>
		public void PutClass(string key, object val) { P(key, SFSDataType.CLASS, val); }

		public bool GetBool(string key) { return Conv.Num<bool>(GetData(key)); }
		public byte GetByte(string key) { return Conv.Num<byte>(GetData(key)); }
		public short GetShort(string key) { return Conv.Num<short>(GetData(key)); }
		public int GetInt(string key) { return Conv.Num<int>(GetData(key)); }
		public long GetLong(string key) { return Conv.Num<long>(GetData(key)); }
		public float GetFloat(string key) { return Conv.Num<float>(GetData(key)); }
		public double GetDouble(string key) { return Conv.Num<double>(GetData(key)); }
		public string GetUtfString(string key) { return Conv.Str(GetData(key)); }
		public string GetText(string key) { return Conv.Str(GetData(key)); }
		public bool[] GetBoolArray(string key) { return Conv.Arr<bool>(GetData(key)); }
		public ByteArray GetByteArray(string key) { SFSDataWrapper w = GetData(key); return w?.Data as ByteArray ?? (w?.Data is byte[] b ? new ByteArray(b) : null); }
		public short[] GetShortArray(string key) { return Conv.Arr<short>(GetData(key)); }
		public int[] GetIntArray(string key) { return Conv.Arr<int>(GetData(key)); }
		public long[] GetLongArray(string key) { return Conv.Arr<long>(GetData(key)); }
		public float[] GetFloatArray(string key) { return Conv.Arr<float>(GetData(key)); }
		public double[] GetDoubleArray(string key) { return Conv.Arr<double>(GetData(key)); }
		public string[] GetUtfStringArray(string key) { return Conv.Arr<string>(GetData(key)); }
		public ISFSArray GetSFSArray(string key) { return GetData(key)?.Data as ISFSArray; }
		public ISFSObject GetSFSObject(string key) { return GetData(key)?.Data as ISFSObject; }
		public object GetClass(string key) { return GetData(key)?.Data; }
	}

	public interface ISFSArray
	{
		int Size();
		object GetElementAt(int index);
		SFSDataWrapper GetWrappedElementAt(int index);
		/// <summary>
		/// This interface has only these adders, while the SmartFox ISFSArray also has AddByte,
		/// AddShort, AddFloat and adders for the typed arrays.
		/// </summary>
		void AddBool(bool val);
		void AddInt(int val);
		void AddLong(long val);
		void AddDouble(double val);
		void AddUtfString(string val);
		void AddSFSArray(ISFSArray val);
		void AddSFSObject(ISFSObject val);
		void AddClass(object val);
		bool GetBool(int index);
		byte GetByte(int index);
		short GetShort(int index);
		int GetInt(int index);
		long GetLong(int index);
		float GetFloat(int index);
		double GetDouble(int index);
		string GetUtfString(int index);
		string GetText(int index);
		bool[] GetBoolArray(int index);
		ByteArray GetByteArray(int index);
		short[] GetShortArray(int index);
		int[] GetIntArray(int index);
		long[] GetLongArray(int index);
		float[] GetFloatArray(int index);
		double[] GetDoubleArray(int index);
		string[] GetUtfStringArray(int index);
		ISFSArray GetSFSArray(int index);
		ISFSObject GetSFSObject(int index);
		object GetClass(int index);
	}

	public class SFSArray : ISFSArray
	{
		internal readonly List<SFSDataWrapper> items = new List<SFSDataWrapper>();
		public static SFSArray NewInstance() { return new SFSArray(); }

		public int Size() { return items.Count; }
		public object GetElementAt(int index) { return items[index].Data; }
		public SFSDataWrapper GetWrappedElementAt(int index) { return items[index]; }
		private void A(SFSDataType t, object v) { items.Add(new SFSDataWrapper(t, v)); }

		public void AddBool(bool val) { A(SFSDataType.BOOL, val); }
		public void AddInt(int val) { A(SFSDataType.INT, val); }
		public void AddLong(long val) { A(SFSDataType.LONG, val); }
		public void AddDouble(double val) { A(SFSDataType.DOUBLE, val); }
		public void AddUtfString(string val) { A(SFSDataType.UTF_STRING, val); }
		public void AddSFSArray(ISFSArray val) { A(SFSDataType.SFS_ARRAY, val); }
		public void AddSFSObject(ISFSObject val) { A(SFSDataType.SFS_OBJECT, val); }
		public void AddClass(object val) { A(SFSDataType.CLASS, val); }

		public bool GetBool(int index) { return Conv.Num<bool>(items[index]); }
		public byte GetByte(int index) { return Conv.Num<byte>(items[index]); }
		public short GetShort(int index) { return Conv.Num<short>(items[index]); }
		public int GetInt(int index) { return Conv.Num<int>(items[index]); }
		public long GetLong(int index) { return Conv.Num<long>(items[index]); }
		public float GetFloat(int index) { return Conv.Num<float>(items[index]); }
		public double GetDouble(int index) { return Conv.Num<double>(items[index]); }
		public string GetUtfString(int index) { return Conv.Str(items[index]); }
		public string GetText(int index) { return Conv.Str(items[index]); }
		public bool[] GetBoolArray(int index) { return Conv.Arr<bool>(items[index]); }
		public ByteArray GetByteArray(int index) { object d = items[index].Data; return d as ByteArray ?? (d is byte[] b ? new ByteArray(b) : null); }
		public short[] GetShortArray(int index) { return Conv.Arr<short>(items[index]); }
		public int[] GetIntArray(int index) { return Conv.Arr<int>(items[index]); }
		public long[] GetLongArray(int index) { return Conv.Arr<long>(items[index]); }
		public float[] GetFloatArray(int index) { return Conv.Arr<float>(items[index]); }
		public double[] GetDoubleArray(int index) { return Conv.Arr<double>(items[index]); }
		public string[] GetUtfStringArray(int index) { return Conv.Arr<string>(items[index]); }
		public ISFSArray GetSFSArray(int index) { return items[index].Data as ISFSArray; }
		public ISFSObject GetSFSObject(int index) { return items[index].Data as ISFSObject; }
		public object GetClass(int index) { return items[index].Data; }
	}
}
