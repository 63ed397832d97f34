/*
 * Plays a SQL Server for the tests on a loopback port. Each TCP connection gets its own thread,
 * which reads whole TDS messages and answers prelogin, login and transaction requests with fixed
 * tokens. It decodes each stored-procedure RPC into a SqlCall and replies from what the test
 * stored. Tests register replies per procedure with Answer (an object whose properties give output
 * values, plus row objects per result table), then inspect what was sent through Call or Calls;
 * Reset clears both between tests. A procedure with no answer makes the client see an error
 * starting with NoAnswer, except the token check, which is answered from TokenValid. Calls and
 * answers share the lock on Calls because connection threads write to them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Xunit;

namespace Grid_API.Tests
{
    /// One stored-procedure call that reached the stand-in.
    public class SqlCall
    {
        /// <summary>
        /// The name as sent, with any schema prefix removed, or "#" and a number when the client
        /// sends a procedure id instead of a name.
        /// </summary>
        public string Procedure;
        /// <summary>
        /// Keyed by the parameter name as sent, with its '@', and matched without regard to case;
        /// values are what ReadValue makes, null for SQL NULL.
        /// </summary>
        public Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Fails the test and lists the names that were sent when the parameter is absent, so a
        /// missing parameter shows up as an assertion rather than a KeyNotFoundException.
        /// </summary>
        public object this[string name]
        {
            get
            {
                Assert.True(Values.ContainsKey(name), Procedure + " was called without " + name + " (sent: " + string.Join(", ", Values.Keys) + ")");
                return Values[name];
            }
        }
    }

    /// <summary>
    /// Stands in for SQL Server where the test configuration's connection strings point: the TDS
    /// messages that SqlClient sends here (prelogin without encryption, login, RPC calls of stored
    /// procedures, transaction requests, SQL batches, attention) and the tokens it reads back.
    /// </summary>
    public class FakeSqlServer : IDisposable
    {
        /// <summary>
        /// Start of the error message a client gets for a procedure that has no Answer; it is
        /// public so tests can match on it.
        /// </summary>
        public const string NoAnswer = "No answer for ";
        /// <summary>
        /// This procedure is answered from TokenValid without any Answer call, so token checks pass
        /// unless a test sets TokenValid to false.
        /// </summary>
        const string TokenCheck = "Proc_BOS_Token_Validate";
        static readonly byte[] Collation = { 9, 4, 208, 0, 52 };

        public bool TokenValid = true;
        public List<SqlCall> Calls { get; } = new List<SqlCall>();
        /// <summary>
        /// Maps a procedure name to its output object and result tables; it is guarded, like Calls,
        /// by the lock on Calls.
        /// </summary>
        readonly Dictionary<string, Tuple<object, object[][]>> answers = new Dictionary<string, Tuple<object, object[][]>>();
        readonly TcpListener listener;
        /// <summary>
        /// Every accepted connection, kept so Dispose can close them and so end their Serve
        /// threads.
        /// </summary>
        readonly List<TcpClient> clients = new List<TcpClient>();

        /// <summary>
        /// Listening starts before the constructor returns, so the server is live at once, and
        /// background threads never keep the test process alive.
        /// </summary>
        public FakeSqlServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Answers and recorded calls from one test would otherwise carry over into the next, and a
        /// cleared TokenValid would keep failing token checks.
        /// </summary>
        public void Reset()
        {
            lock (Calls)
            {
                Calls.Clear();
                answers.Clear();
                TokenValid = true;
            }
            System.Data.SqlClient.SqlConnection.ClearAllPools();   // a pool that failed to connect earlier (no server) blocks its next opens for a while
        }

        /// <summary>
        /// A second Answer for the same procedure replaces the first. Output parameters are matched
        /// to properties of outputs by name without the '@', and a null outputs leaves them all
        /// NULL. Each array in tables becomes one result set, in order, with its columns taken from
        /// the first row's properties.
        /// </summary>
        public void Answer(string procedure, object outputs, params object[][] tables)
        {
            lock (Calls) answers[procedure] = Tuple.Create(outputs, tables);
        }

        /// <summary>
        /// Returns the most recent call of that procedure, so a test that triggers it twice sees
        /// the second.
        /// </summary>
        public SqlCall Call(string procedure)
        {
            lock (Calls)
            {
                SqlCall call = Calls.LastOrDefault(c => c.Procedure == procedure);
                Assert.True(call != null, procedure + " was not called; calls: " + string.Join(", ", Calls.Select(c => c.Procedure)));
                return call;
            }
        }

        /// <summary>
        /// Stopping the listener ends Accept; closing the clients makes each blocked read in Serve
        /// throw, which ends that thread.
        /// </summary>
        public void Dispose()
        {
            listener.Stop();
            lock (clients) clients.ForEach(c => c.Close());
        }

        /// <summary>
        /// One thread per connection, so pooled and parallel connections are served independently.
        /// </summary>
        void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    lock (clients) clients.Add(client);
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }   // the listener was stopped
        }

        /// <summary>
        /// Each client message gets exactly one reply message, built whole in memory and then split
        /// into packets by Send. Read never returns null, so the loop ends only when it throws as
        /// the connection closes.
        /// </summary>
        void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    int type;
                    byte[] message;
                    while ((message = Read(stream, out type)) != null)
                    {
                        var reply = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                        // Message types 0x12 prelogin, 0x10 login, 0x03 RPC and 0x0E transaction
                        // manager. Any other type, such as a SQL batch (0x01) or an attention
                        // (0x06), gets a bare DONE. The 0x20 status bit acknowledges an attention
                        // so the client's cancel can complete.
                        if (type == 0x12) PreloginReply(reply);
                        else if (type == 0x10) LoginReply(reply);
                        else if (type == 0x03) Rpc(new BinaryReader(new MemoryStream(message), Encoding.Unicode), reply);
                        else if (type == 0x0E) Transaction(message, reply);
                        else Done(reply, 0xFD, type == 0x06 ? 0x20 : 0, 0);   // SQL batch, attention
                        Send(stream, ((MemoryStream)reply.BaseStream).ToArray());
                    }
                }
            }
            catch (Exception) { }   // the client or the stand-in closed the connection
        }

        // A message: packets of an 8-byte header (type, status, big-endian length) and data, the last one with status bit 1.
        static byte[] Read(Stream stream, out int type)
        {
            var message = new MemoryStream();
            while (true)
            {
                byte[] header = ReadExactly(stream, 8);
                type = header[0];
                // The header length counts the 8 header bytes too, so a packet of length 4096
                // carries 4088 data bytes.
                message.Write(ReadExactly(stream, (header[2] << 8 | header[3]) - 8), 0, (header[2] << 8 | header[3]) - 8);
                if ((header[1] & 1) != 0) return message.ToArray();
            }
        }

        /// <summary>
        /// Stream.Read may return fewer bytes than asked, hence the loop. A read of zero means the
        /// peer closed, and the resulting EndOfStreamException ends Serve.
        /// </summary>
        static byte[] ReadExactly(Stream stream, int count)
        {
            var data = new byte[count];
            for (int read = 0, n; read < count; read += n)
                if ((n = stream.Read(data, read, count - read)) == 0) throw new EndOfStreamException();
            return data;
        }

        /// <summary>
        /// Splits a reply into packets of type 4 with at most 4088 data bytes each, setting the
        /// end-of-message bit only on the last. For 5000 bytes this sends a packet of length 4096
        /// with status 0, then one of length 920 with status 1. The at == 0 test makes an empty
        /// reply still go out as one header-only packet of length 8.
        /// </summary>
        static void Send(Stream stream, byte[] data)
        {
            for (int at = 0; at == 0 || at < data.Length; at += 4088)
            {
                int length = Math.Min(4088, data.Length - at);
                stream.Write(new byte[] { 4, (byte)(at + length >= data.Length ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, 1, 0 }, 0, 8);
                stream.Write(data, at, length);
            }
        }

        static void PreloginReply(BinaryWriter w)
        {
            // Options version, encryption (2: not supported), instance, thread id, MARS; then their data.
            w.Write(new byte[] { 0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 0, 4, 0, 34, 0, 1, 0xFF,
                14, 0, 0, 0, 0, 0, 2, 0, 0 });
        }

        /// <summary>
        /// Sends environment changes for database, collation and packet size, then a LOGINACK and a
        /// DONE. In each EnvChange the first value is the new one and the second the old.
        /// </summary>
        static void LoginReply(BinaryWriter w)
        {
            EnvChange(w, 1, BVarChar("Grid"), BVarChar("master"));
            EnvChange(w, 7, new byte[] { 5 }.Concat(Collation).ToArray(), new byte[] { 0 });
            EnvChange(w, 4, BVarChar("4096"), BVarChar("4096"));
            byte[] program = BVarChar("FakeSqlServer");
            w.Write((byte)0xAD);
            // The LOGINACK length counts the interface byte, the 4-byte version, the name with its
            // length byte and the 4-byte program version, hence 9 plus the name.
            w.Write((ushort)(9 + program.Length));
            w.Write(new byte[] { 1, 0x74, 0, 0, 4 });   // SQL interface, TDS 7.4
            w.Write(program);
            w.Write(new byte[] { 14, 0, 0, 0 });
            Done(w, 0xFD, 0, 0);
        }

        /// <summary>
        /// The message starts with headers whose first four bytes give their total length, so the
        /// request type is read just past them. Request 5 begins and 7 commits; any other request
        /// is answered as a rollback. The descriptor is fixed, so every connection reports the same
        /// transaction.
        /// </summary>
        static void Transaction(byte[] message, BinaryWriter w)
        {
            int request = BitConverter.ToUInt16(message, BitConverter.ToInt32(message, 0));
            byte[] descriptor = { 8, 1, 1, 1, 1, 1, 1, 1, 1 }, none = { 0 };
            if (request == 5) EnvChange(w, 8, descriptor, none);   // begin
            else EnvChange(w, (byte)(request == 7 ? 9 : 10), none, descriptor);   // commit, rollback
            Done(w, 0xFD, 0, 0);
        }

        /// <summary>
        /// The call is recorded before answering, so Calls shows it even when the procedure has no
        /// answer and the client gets an error.
        /// </summary>
        void Rpc(BinaryReader r, BinaryWriter w)
        {
            // The first int32 is the total length of the headers, including itself.
            r.ReadBytes(r.ReadInt32() - 4);   // headers
            int nameLength = r.ReadUInt16();
            // A name length of 0xFFFF means the client sent a procedure id instead of a name.
            var call = new SqlCall { Procedure = nameLength == 0xFFFF ? "#" + r.ReadUInt16() : new string(r.ReadChars(nameLength)) };
            // Drops any schema or database prefix: "dbo.Proc_X" becomes "Proc_X", and a name
            // without a dot stays whole because LastIndexOf gives -1.
            call.Procedure = call.Procedure.Substring(call.Procedure.LastIndexOf('.') + 1);
            r.ReadUInt16();   // options
            var outputs = new List<Tuple<int, string, Type>>();
            // Parameters run to the end of the message. ordinal counts them from 0 and is the
            // number the RETURNVALUE token reports back.
            for (int ordinal = 0; r.BaseStream.Position < r.BaseStream.Length; ordinal++)
            {
                string name = new string(r.ReadChars(r.ReadByte()));
                // Bit 1 of the status byte marks an output (by-reference) parameter.
                bool output = (r.ReadByte() & 1) != 0;
                Type type;
                try { call.Values[name] = ReadValue(r, out type); }
                catch (NotSupportedException) { break; }   // e.g. a table-valued parameter: it and the ones after it are not read
                if (output) outputs.Add(Tuple.Create(ordinal, name, type));
            }
            Tuple<object, object[][]> answer;
            lock (Calls)
            {
                Calls.Add(call);
                // The token check is answered with no result tables and isValid as its output,
                // ahead of any Answer stored under that name.
                if (call.Procedure == TokenCheck) answer = Tuple.Create((object)new { isValid = TokenValid }, new object[0][]);
                else if (!answers.TryGetValue(call.Procedure, out answer)) answer = null;
            }
            // Error 50000 of class 16, followed by a DONEPROC with the error bit (2), makes
            // SqlClient throw a SqlException whose message starts with NoAnswer.
            if (answer == null)
            {
                Error(w, NoAnswer + call.Procedure);
                Done(w, 0xFE, 2, 0);
                return;
            }
            // Result sets go first, then the return status token (always 0), then one RETURNVALUE
            // per output parameter in the order the parameters came.
            foreach (object[] rows in answer.Item2) Table(w, rows);
            w.Write((byte)0x79);
            w.Write(0);   // return status
            foreach (Tuple<int, string, Type> output in outputs)
            {
                // An output gets NULL when outputs is null or has no property of that name. A
                // value of another type is converted to the parameter's type, so an int 5 for a
                // decimal parameter becomes 5m with scale 0.
                object value = answer.Item1 == null ? null : Get(answer.Item1, output.Item2.TrimStart('@'));
                if (value != null && value.GetType() != output.Item3) value = Convert.ChangeType(value, output.Item3);
                w.Write((byte)0xAC);
                w.Write((ushort)output.Item1);
                w.Write(BVarChar(output.Item2));
                w.Write(new byte[] { 1, 0, 0, 0, 0, 0, 0 });   // output status, user type, flags
                // Type and value use the scale of the value itself, so 12.50m goes back as a
                // decimal of scale 2.
                WriteType(w, output.Item3, Scale(value));
                WriteValue(w, output.Item3, value, Scale(value));
            }
            Done(w, 0xFE, 0, 0);
        }

        // A parameter's TYPE_INFO and value, as the .NET value and type that SqlCall and the answer use.
        static object ReadValue(BinaryReader r, out Type type)
        {
            // Character and binary types come first. 0xE7 and 0xEF carry UTF-16 text, 0xA7 and
            // 0xAF single-byte text read as Latin-1, and 0xA5 and 0xAD bytes.
            byte tds = r.ReadByte();
            if (tds == 0xE7 || tds == 0xA7 || tds == 0xEF || tds == 0xAF || tds == 0xA5 || tds == 0xAD)
            {
                bool binary = tds == 0xA5 || tds == 0xAD;
                type = binary ? typeof(byte[]) : typeof(string);
                int max = r.ReadUInt16();
                if (!binary) r.ReadBytes(5);   // collation
                // A declared maximum of 0xFFFF marks a MAX type sent in chunks; otherwise a 2-byte
                // length follows, where 0xFFFF means NULL.
                byte[] data = max == 0xFFFF ? ReadPlp(r) : ReadShortData(r);
                if (data == null || binary) return data;
                return tds == 0xE7 || tds == 0xEF ? Encoding.Unicode.GetString(data) : Encoding.GetEncoding(28591).GetString(data);
            }
            // Fixed-size nullable types send a maximum-length byte, then precision and scale for
            // decimal and numeric only, then the actual length, which is 0 for NULL.
            r.ReadByte();   // maximum length
            if (tds == 0x6A || tds == 0x6C) r.ReadByte();   // precision
            int scale = tds == 0x6A || tds == 0x6C ? r.ReadByte() : 0;
            byte[] v = r.ReadBytes(r.ReadByte());
            switch (tds)
            {
                // Integer sizes 1, 2 and 4 all come back as int and only size 8 as long; a 4-byte
                // float comes back widened to double.
                case 0x26: type = v.Length == 8 ? typeof(long) : typeof(int); break;
                case 0x68: type = typeof(bool); break;
                case 0x6A: case 0x6C: type = typeof(decimal); break;
                case 0x6D: type = typeof(double); break;
                case 0x24: type = typeof(Guid); break;
                case 0x6F: type = typeof(DateTime); break;
                // Rpc treats this exception as the end of the parameters it can read.
                default: throw new NotSupportedException("TDS type " + tds);
            }
            if (v.Length == 0) return null;
            if (type == typeof(int)) return v.Length == 4 ? BitConverter.ToInt32(v, 0) : v.Length == 2 ? BitConverter.ToInt16(v, 0) : v[0];
            if (type == typeof(long)) return BitConverter.ToInt64(v, 0);
            if (type == typeof(bool)) return v[0] != 0;
            // The first byte is the sign, 1 for positive. The next twelve bytes form the 96-bit
            // magnitude and any further bytes are ignored. Scale 2 with magnitude 1250 gives
            // 12.50.
            if (type == typeof(decimal)) return new decimal(BitConverter.ToInt32(v, 1), BitConverter.ToInt32(v, 5), BitConverter.ToInt32(v, 9), v[0] == 0, (byte)scale);
            if (type == typeof(double)) return v.Length == 8 ? BitConverter.ToDouble(v, 0) : BitConverter.ToSingle(v, 0);
            if (type == typeof(Guid)) return new Guid(v);
            // The first four bytes count days since 1900-01-01 and the next four count the time of
            // day in 1/300 seconds, so 900 adds 3000 ms.
            return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(v, 0)).AddMilliseconds(BitConverter.ToUInt32(v, 4) * 10 / 3.0);
        }

        static byte[] ReadShortData(BinaryReader r)
        {
            int length = r.ReadUInt16();
            return length == 0xFFFF ? null : r.ReadBytes(length);
        }

        /// <summary>
        /// A total length of all ones means NULL. Otherwise chunks follow, each with a 4-byte
        /// length, until a chunk of length 0; the total itself is not used.
        /// </summary>
        static byte[] ReadPlp(BinaryReader r)
        {
            if (r.ReadUInt64() == ulong.MaxValue) return null;
            var data = new MemoryStream();
            for (int chunk; (chunk = r.ReadInt32()) != 0;) data.Write(r.ReadBytes(chunk), 0, chunk);
            return data.ToArray();
        }

        // One result table: column metadata from the first row's properties, then the rows and a DONEINPROC.
        static void Table(BinaryWriter w, object[] rows)
        {
            // Columns come from the first row only; a later row lacking one of those properties
            // sends NULL for it, through Get.
            PropertyInfo[] columns = rows.Length > 0 ? rows[0].GetType().GetProperties() : new PropertyInfo[0];
            // Nullable<T> columns are sent as T, and object columns as nvarchar holding the
            // value's ToString.
            var types = columns.Select(c => Nullable.GetUnderlyingType(c.PropertyType) ?? (c.PropertyType == typeof(object) ? typeof(string) : c.PropertyType)).ToList();
            // A decimal column uses the largest scale among its rows, so 1.5 and 2.25 both go out
            // at scale 2, with 1.5 sent as 150.
            var scales = columns.Select(c => rows.Max(row => Scale(Get(row, c.Name)))).ToList();
            w.Write((byte)0x81);
            w.Write((ushort)Math.Max(columns.Length, 1));
            // With no rows there are no properties to read, so the client is sent a result set
            // with one string column named Empty and no rows.
            if (columns.Length == 0)
            {
                w.Write(new byte[] { 0, 0, 0, 0, 1, 0 });
                WriteType(w, typeof(string), 0);
                w.Write(BVarChar("Empty"));
            }
            for (int i = 0; i < columns.Length; i++)
            {
                w.Write(new byte[] { 0, 0, 0, 0, 1, 0 });   // user type, flags: nullable
                WriteType(w, types[i], scales[i]);
                w.Write(BVarChar(columns[i].Name));
            }
            foreach (object row in rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < columns.Length; i++) WriteValue(w, types[i], Get(row, columns[i].Name), scales[i]);
            }
            // A DONEINPROC with the count bit (0x10) reports how many rows the set had.
            Done(w, 0xFF, 0x10, rows.Length);
        }

        /// <summary>
        /// Gives null when the object has no public property of that name.
        /// </summary>
        static object Get(object row, string property)
        {
            return row.GetType().GetProperty(property)?.GetValue(row);
        }

        /// <summary>
        /// Bits 16 to 23 of the fourth decimal word hold the scale: 12.50m gives 2, and any value
        /// that is not a decimal gives 0.
        /// </summary>
        static int Scale(object value)
        {
            return value is decimal ? decimal.GetBits((decimal)value)[3] >> 16 & 0xFF : 0;
        }

        /// <summary>
        /// Each TYPE_INFO matches what WriteValue then writes. Strings go out as nvarchar and byte
        /// arrays as varbinary, both with a fixed maximum length; any type not listed is sent as a
        /// string.
        /// </summary>
        static void WriteType(BinaryWriter w, Type type, int scale)
        {
            if (type == typeof(int)) w.Write(new byte[] { 0x26, 4 });
            else if (type == typeof(long)) w.Write(new byte[] { 0x26, 8 });
            else if (type == typeof(bool)) w.Write(new byte[] { 0x68, 1 });
            else if (type == typeof(decimal)) w.Write(new byte[] { 0x6A, 17, 38, (byte)scale });
            else if (type == typeof(double)) w.Write(new byte[] { 0x6D, 8 });
            else if (type == typeof(Guid)) w.Write(new byte[] { 0x24, 16 });
            else if (type == typeof(DateTime)) w.Write(new byte[] { 0x6F, 8 });
            else if (type == typeof(byte[])) w.Write(new byte[] { 0xA5, 0x40, 0x1F });
            else w.Write(new byte[] { 0xE7, 0x40, 0x1F }.Concat(Collation).ToArray());
        }

        /// <summary>
        /// Strings and byte arrays get a 2-byte length, with 0xFFFF for NULL; other values get a
        /// 1-byte length, with 0 for NULL. A string column holding a non-string value sends that
        /// value's ToString as UTF-16.
        /// </summary>
        static void WriteValue(BinaryWriter w, Type type, object value, int scale)
        {
            if (type == typeof(string) || type == typeof(byte[]))
            {
                byte[] data = value as byte[] ?? (value == null ? null : Encoding.Unicode.GetBytes(value.ToString()));
                w.Write((ushort)(data == null ? 0xFFFF : data.Length));
                if (data != null) w.Write(data);
            }
            else if (value == null) w.Write((byte)0);
            else if (type == typeof(int)) { w.Write((byte)4); w.Write((int)value); }
            else if (type == typeof(long)) { w.Write((byte)8); w.Write((long)value); }
            else if (type == typeof(bool)) { w.Write((byte)1); w.Write((bool)value); }
            else if (type == typeof(double)) { w.Write((byte)8); w.Write((double)value); }
            else if (type == typeof(Guid)) { w.Write((byte)16); w.Write(((Guid)value).ToByteArray()); }
            else if (type == typeof(DateTime))
            {
                TimeSpan since = (DateTime)value - new DateTime(1900, 1, 1);
                w.Write((byte)8);
                w.Write(since.Days);
                // The time of day is sent in 1/300 seconds: 12:00 gives 43200 × 300 = 12,960,000.
                w.Write((uint)(since.Ticks % TimeSpan.TicksPerDay * 300 / TimeSpan.TicksPerSecond));
            }
            else
            {
                decimal d = (decimal)value;
                // The magnitude is the value scaled to the column's scale and truncated, so 2.345m
                // written at scale 2 sends 234, which the client reads as 2.34.
                int[] bits = decimal.GetBits(decimal.Truncate(Math.Abs(d) * (decimal)Math.Pow(10, scale)));
                w.Write((byte)17);
                // A sign byte of 1 for positive or zero and 0 for negative, then 16 bytes of
                // magnitude whose top four are zero.
                w.Write((byte)(d < 0 ? 0 : 1));
                w.Write(bits[0]); w.Write(bits[1]); w.Write(bits[2]); w.Write(0);
            }
        }

        /// <summary>
        /// The length covers the kind byte and both values, which the caller passes already
        /// length-prefixed.
        /// </summary>
        static void EnvChange(BinaryWriter w, byte kind, byte[] newValue, byte[] oldValue)
        {
            w.Write((byte)0xE3);
            w.Write((ushort)(1 + newValue.Length + oldValue.Length));
            w.Write(kind);
            w.Write(newValue);
            w.Write(oldValue);
        }

        static void Error(BinaryWriter w, string message)
        {
            byte[] server = BVarChar("FakeSqlServer");
            w.Write((byte)0xAA);
            // The length counts the 4-byte number, state, class, the 2-byte message length, the
            // UTF-16 message, the server name with its length byte, the empty procedure name (1)
            // and the 4-byte line.
            w.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + server.Length + 1 + 4));
            w.Write(50000);
            w.Write(new byte[] { 1, 16 });   // state, class: an error the client raises
            w.Write((ushort)message.Length);
            w.Write(Encoding.Unicode.GetBytes(message));
            w.Write(server);
            w.Write((byte)0);   // procedure name
            w.Write(1);   // line
        }

        /// <summary>
        /// Writes a DONE, DONEPROC or DONEINPROC token: status, current command (0), then an 8-byte
        /// row count.
        /// </summary>
        static void Done(BinaryWriter w, byte token, int status, long rows)
        {
            w.Write(token);
            w.Write((ushort)status);
            w.Write((ushort)0);
            w.Write(rows);
        }

        /// <summary>
        /// A one-byte character count followed by UTF-16 text.
        /// </summary>
        static byte[] BVarChar(string s)
        {
            return new[] { (byte)s.Length }.Concat(Encoding.Unicode.GetBytes(s)).ToArray();
        }
    }
}
