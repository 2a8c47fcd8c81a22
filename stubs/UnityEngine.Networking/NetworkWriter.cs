// Stand-in for UnityEngine.Networking (UNET: NetworkWriter, NetworkReader and NetworkInstanceId, little-endian bytes).
using System;
using System.Text;

namespace UnityEngine.Networking
{
    [Serializable]
    public struct NetworkInstanceId : IEquatable<NetworkInstanceId>
    {
        readonly uint value;
        public NetworkInstanceId(uint value) { this.value = value; }
        public uint Value { get { return value; } }
        public static NetworkInstanceId Zero { get { return new NetworkInstanceId(0); } }
        public bool IsEmpty() { return value == 0; }
        public bool Equals(NetworkInstanceId other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is NetworkInstanceId n && n.value == value; }
        public override int GetHashCode() { return (int)value; }
        public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b) { return a.value == b.value; }
        public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b) { return a.value != b.value; }
        public override string ToString() { return value.ToString(); }
    }

    public class NetworkWriter
    {
        byte[] buffer = new byte[64];
        int position;

        public NetworkWriter() { }

        public short Position { get { return (short)position; } }
        public void SeekZero() { position = 0; }
        public byte[] ToArray() { byte[] copy = new byte[position]; Array.Copy(buffer, copy, position); return copy; }

        /// A message starts with its size (filled by FinishMessage) and its type.
        public void StartMessage(short msgType) { SeekZero(); Write((short)0); Write(msgType); }
        public void FinishMessage()
        {
            int end = position;
            position = 0;
            Write((ushort)(end - 4));
            position = end;
        }

        void Grow(int n)
        {
            if (position + n <= buffer.Length) return;
            Array.Resize(ref buffer, Math.Max(buffer.Length * 2, position + n));
        }

        public void Write(byte value) { Grow(1); buffer[position++] = value; }
        public void Write(bool value) { Write((byte)(value ? 1 : 0)); }
        public void Write(short value) { Write((ushort)value); }
        public void Write(ushort value) { Write((byte)value); Write((byte)(value >> 8)); }
        public void Write(uint value) { for (int i = 0; i < 4; i++) Write((byte)(value >> (8 * i))); }
        public void Write(float value) { Write(BitConverter.SingleToUInt32Bits(value)); }
        public void Write(string value)
        {
            if (value == null) { Write((ushort)0); return; }
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            if (bytes.Length >= 32768) throw new IndexOutOfRangeException("Serialize(string) too long: " + value.Length);
            Write((ushort)bytes.Length);
            Write(bytes, bytes.Length);
        }
        public void Write(byte[] buffer, int count) { Write(buffer, 0, count); }
        public void Write(byte[] buffer, int offset, int count) { Grow(count); Array.Copy(buffer, offset, this.buffer, position, count); position += count; }
        public void Write(Vector3 value) { Write(value.x); Write(value.y); Write(value.z); }
        public void Write(Quaternion value) { Write(value.x); Write(value.y); Write(value.z); Write(value.w); }
        public void Write(NetworkInstanceId value) { WritePackedUInt32(value.Value); }

        /// UNET's variable-length unsigned: 1 byte up to 240, then 2, 3, 4 or 5 bytes by a leading marker.
        public void WritePackedUInt32(uint value)
        {
            if (value <= 240) { Write((byte)value); return; }
            if (value <= 2287) { Write((byte)((value - 240) / 256 + 241)); Write((byte)((value - 240) % 256)); return; }
            if (value <= 67823) { Write((byte)249); Write((byte)((value - 2288) / 256)); Write((byte)((value - 2288) % 256)); return; }
            if (value <= 16777215) { Write((byte)250); Write((byte)value); Write((byte)(value >> 8)); Write((byte)(value >> 16)); return; }
            Write((byte)251); Write(value);
        }
    }

    public class NetworkReader
    {
        readonly byte[] buffer;
        int position;

        public NetworkReader() : this(new byte[0]) { }
        public NetworkReader(byte[] buffer) { this.buffer = buffer; }

        public uint Position { get { return (uint)position; } }

        public byte ReadByte()
        {
            if (position >= buffer.Length) throw new IndexOutOfRangeException("NetworkReader:ReadByte out of range:" + ToString());
            return buffer[position++];
        }
        public bool ReadBoolean() { return ReadByte() == 1; }
        public short ReadInt16() { return (short)ReadUInt16(); }
        public ushort ReadUInt16() { return (ushort)(ReadByte() | ReadByte() << 8); }
        public uint ReadUInt32() { uint v = 0; for (int i = 0; i < 4; i++) v |= (uint)ReadByte() << (8 * i); return v; }
        public float ReadSingle() { return BitConverter.UInt32BitsToSingle(ReadUInt32()); }
        public string ReadString()
        {
            ushort n = ReadUInt16();
            // Lengths of 32768 bytes or more are read here, unlike UNET, whose ReadString throws
            // for them.
            if (n == 0) return "";
            return Encoding.UTF8.GetString(ReadBytes(n));
        }
        public byte[] ReadBytes(int count)
        {
            if (count < 0 || position + count > buffer.Length) throw new IndexOutOfRangeException("NetworkReader:ReadBytes out of range: (" + count + ") " + ToString());
            byte[] b = new byte[count];
            Array.Copy(buffer, position, b, 0, count);
            position += count;
            return b;
        }
        public Vector3 ReadVector3() { return new Vector3(ReadSingle(), ReadSingle(), ReadSingle()); }
        public Quaternion ReadQuaternion() { return new Quaternion(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle()); }
        public NetworkInstanceId ReadNetworkId() { return new NetworkInstanceId(ReadPackedUInt32()); }

        public uint ReadPackedUInt32()
        {
            byte a0 = ReadByte();
            if (a0 < 241) return a0;
            byte a1 = ReadByte();
            if (a0 <= 248) return 240 + 256 * (uint)(a0 - 241) + a1;
            byte a2 = ReadByte();
            if (a0 == 249) return 2288 + 256 * (uint)a1 + a2;
            byte a3 = ReadByte();
            if (a0 == 250) return a1 + ((uint)a2 << 8) + ((uint)a3 << 16);
            byte a4 = ReadByte();
            if (a0 >= 251) return a1 + ((uint)a2 << 8) + ((uint)a3 << 16) + ((uint)a4 << 24);
            throw new IndexOutOfRangeException("ReadPackedUInt32() failure: " + a0);
        }

        public override string ToString() { return "NetBuf sz:" + buffer.Length + " pos:" + position; }
    }
}
