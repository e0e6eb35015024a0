// Stand-in for SQL Server, which cannot be had here: a small TDS server on 127.0.0.1 that accepts any login and
// runs the SQL it is sent on SQLite, in a database file it creates from the schema file (T-SQL) on first start.
// It translates only what this project's code sends and SQLite lacks; the stored procedures run from their bodies
// in the schema file.
// Usage: dotnet SqlServer.dll PORT DATABASE_FILE SCHEMA_FILE
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

public static class Program
{
    public static void Main(string[] args)
    {
        int port = int.Parse(args[0]);
        string database = args[1], schema = File.ReadAllText(args[2]);
        bool create = !File.Exists(database);
        using (var db = Session.Open(database))
        {
            new SqliteCommand("PRAGMA journal_mode=WAL", db).ExecuteNonQuery();
            foreach (string batch in Regex.Split(schema, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                // The parameter list between the name and AS is captured but never read, so
                // declared parameter defaults never apply, unlike SQL Server, which fills them in
                // for parameters the caller leaves out.
                var proc = Regex.Match(batch, @"CREATE\s+PROC(?:EDURE)?\s+(\w+)(.*?)\bAS\s+BEGIN\b(.*)\bEND\s*$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                if (proc.Success)
                {
                    Session.Procedures[proc.Groups[1].Value.ToUpperInvariant()] = proc.Groups[3].Value.Split(';').Where(s => s.Trim() != "").ToArray();
                }
                else if (create && batch.Trim() != "")
                {
                    // IDENTITY(seed, increment) becomes AUTOINCREMENT, so keys start at 1 and step
                    // by 1 whatever seed and increment the schema gives, where SQL Server honours
                    // both.
                    string sql = Regex.Replace(batch, @"\b(?:BIG)?INT\s+IDENTITY\s*\([^)]*\)\s+PRIMARY\s+KEY", "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
                    new SqliteCommand(sql, db).ExecuteNonQuery();
                }
            }
        }
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() => new Session(client, database).Run()) { IsBackground = true }.Start();
        }
    }
}

/// <summary>A column or parameter type as TDS describes it.</summary>
public record TdsType(byte Code, int Length)
{
    public static readonly TdsType Int = new(0x26, 4), BigInt = new(0x26, 8), TinyInt = new(0x26, 1),
        Bit = new(0x68, 1), DateTime = new(0x6F, 8), Guid = new(0x24, 16), NVarChar = new(0xE7, 8000);
}

public class Session
{
    public static readonly Dictionary<string, string[]> Procedures = new();
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly DateTime Epoch = new(1900, 1, 1);
    const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

    readonly TcpClient client;
    readonly NetworkStream stream;
    readonly string database;
    SqliteConnection db;
    int packetSize = 4096;
    long transactionId;

    public Session(TcpClient client, string database)
    {
        this.client = client;
        stream = client.GetStream();
        this.database = database;
    }

    public static SqliteConnection Open(string database)
    {
        var db = new SqliteConnection("Data Source=" + database);
        db.Open();
        // getdate() here returns local time as text, where SQL Server returns a datetime value.
        db.CreateFunction("getdate", () => System.DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture), false);
        db.CreateFunction("datediff", (string part, string start, string end) => DateDiff(part, start, end), false);
        return db;
    }

    /// <summary>DATEDIFF: the number of date-part boundaries crossed between start and end.</summary>
    static long? DateDiff(string part, string start, string end)
    {
        if (start == null || end == null) return null;
        System.DateTime a = System.DateTime.Parse(start, CultureInfo.InvariantCulture), b = System.DateTime.Parse(end, CultureInfo.InvariantCulture);
        // Only the day and minute parts are handled and any other part throws, while SQL Server's
        // DATEDIFF takes every date part, such as hour, month and year.
        switch (part.ToLowerInvariant())
        {
            case "day": case "dd": case "d": return (long)(b.Date - a.Date).TotalDays;
            case "minute": case "mi": case "n":
                return (long)(b.AddTicks(-(b.Ticks % TimeSpan.TicksPerMinute)) - a.AddTicks(-(a.Ticks % TimeSpan.TicksPerMinute))).TotalMinutes;
            default: throw new NotSupportedException("datediff " + part);
        }
    }

    /// <summary>What SQL Server takes and SQLite does not.</summary>
    static string Translate(string sql)
    {
        sql = Regex.Replace(sql, @"\bdatediff\s*\(\s*(\w+)\s*,", "datediff('$1',", RegexOptions.IgnoreCase);
        sql = sql.Replace("@@IDENTITY", "last_insert_rowid()", StringComparison.OrdinalIgnoreCase);
        var output = Regex.Match(sql, @"\s+OUTPUT\s+INSERTED\.(\w+)", RegexOptions.IgnoreCase);
        if (output.Success)
        {
            sql = sql.Remove(output.Index, output.Length).TrimEnd().TrimEnd(';') + " RETURNING " + output.Groups[1].Value;
        }
        return sql;
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, reset, payload) = ReadMessage();
                if (reset) EndTransaction("ROLLBACK");
                var output = new MemoryStream();
                var w = new BinaryWriter(output);
                switch (type)
                {
                    case 0x12: Prelogin(w); break;
                    case 0x10: Login(w, payload); break;
                    case 0x01: Batch(w, payload); break;
                    case 0x03: Rpc(w, payload); break;
                    case 0x0E: TransactionRequest(w, payload); break;
                    case 0x06: Done(w, 0xFD, 0x20, 0); break;
                    default: throw new IOException("unknown packet type " + type);
                }
                Send(output);
            }
        }
        catch (Exception e) when (e is IOException or EndOfStreamException or SocketException) { }
        catch (Exception e)
        {
            Console.Error.WriteLine(e);
        }
        finally
        {
            db?.Dispose();
            client.Close();
        }
    }

    (byte type, bool reset, byte[] payload) ReadMessage()
    {
        var payload = new MemoryStream();
        byte type;
        bool reset = false;
        while (true)
        {
            byte[] header = ReadExactly(8);
            type = header[0];
            reset |= (header[1] & 0x08) != 0;
            payload.Write(ReadExactly(((header[2] << 8) | header[3]) - 8));
            if ((header[1] & 0x01) != 0) return (type, reset, payload.ToArray());
        }
    }

    byte[] ReadExactly(int count)
    {
        var buffer = new byte[count];
        stream.ReadExactly(buffer, 0, count);
        return buffer;
    }

    /// <summary>Sends a response in packets of the negotiated size.</summary>
    void Send(MemoryStream output)
    {
        byte[] data = output.ToArray();
        int chunk = packetSize - 8, offset = 0;
        byte packetId = 1;
        do
        {
            int length = Math.Min(chunk, data.Length - offset);
            bool last = offset + length >= data.Length;
            stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 51, packetId++, 0 });
            stream.Write(data, offset, length);
            offset += length;
        } while (offset < data.Length);
    }

    static void Prelogin(BinaryWriter w)
    {
        // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS, terminator
        var options = new (byte token, byte[] data)[] { (0, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, Array.Empty<byte>()), (4, new byte[] { 0 }) };
        int offset = options.Length * 5 + 1;
        foreach (var (token, data) in options)
        {
            w.Write(token);
            w.Write(BigEndian((ushort)offset));
            w.Write(BigEndian((ushort)data.Length));
            offset += data.Length;
        }
        w.Write((byte)0xFF);
        foreach (var (_, data) in options) w.Write(data);
    }

    static byte[] BigEndian(ushort value) => new[] { (byte)(value >> 8), (byte)value };

    void Login(BinaryWriter w, byte[] login)
    {
        packetSize = BitConverter.ToInt32(login, 8) is int size and >= 512 and <= 32767 ? size : 4096;
        db = Open(database);
        var ack = new MemoryStream();
        var a = new BinaryWriter(ack);
        a.Write((byte)1);
        a.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        BVarChar(a, "Microsoft SQL Server");
        a.Write(new byte[] { 15, 0, 0x07, 0xD0 });
        w.Write((byte)0xAD);
        w.Write((ushort)ack.Length);
        w.Write(ack.ToArray());
        EnvChange(w, 1, Ucs(DbName()), Ucs("master"));
        EnvChange(w, 7, Collation, Array.Empty<byte>());
        EnvChange(w, 4, Ucs(packetSize.ToString()), Ucs("4096"));
        Done(w, 0xFD, 0, 0);
    }

    string DbName() => Path.GetFileNameWithoutExtension(database);

    static byte[] Ucs(string s) => Encoding.Unicode.GetBytes(s);

    static void BVarChar(BinaryWriter w, string s)
    {
        w.Write((byte)s.Length);
        w.Write(Ucs(s));
    }

    static void EnvChange(BinaryWriter w, byte type, byte[] newValue, byte[] oldValue)
    {
        bool chars = type != 7 && type != 8 && type != 9 && type != 10;
        w.Write((byte)0xE3);
        w.Write((ushort)(3 + newValue.Length + oldValue.Length));
        w.Write(type);
        w.Write((byte)(chars ? newValue.Length / 2 : newValue.Length));
        w.Write(newValue);
        w.Write((byte)(chars ? oldValue.Length / 2 : oldValue.Length));
        w.Write(oldValue);
    }

    static void Done(BinaryWriter w, byte token, ushort status, long count)
    {
        w.Write(token);
        w.Write(status);
        w.Write((ushort)0);
        w.Write(count);
    }

    static int SkipHeaders(byte[] payload) => BitConverter.ToInt32(payload, 0);

    void Batch(BinaryWriter w, byte[] payload)
    {
        int start = SkipHeaders(payload);
        string sql = Encoding.Unicode.GetString(payload, start, payload.Length - start);
        try
        {
            long count = Execute(w, Translate(sql), new Dictionary<string, object>(), 0xFD);
            Done(w, 0xFD, 0x10, count);
        }
        catch (Exception e)
        {
            // Rows already written for earlier statements of the batch are discarded, so the
            // client sees only the error, whereas SQL Server sends the results produced before the
            // error.
            w.BaseStream.SetLength(0);
            Error(w, e.Message);
            Done(w, 0xFD, 0x02, 0);
        }
    }

    /// <summary>Runs one statement: a result set followed by DONE, or the row count for the caller's DONE.</summary>
    long Execute(BinaryWriter w, string sql, Dictionary<string, object> parameters, byte doneToken)
    {
        using var command = new SqliteCommand(sql, db);
        foreach (var p in parameters) command.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
        using var reader = command.ExecuteReader();
        do
        {
            if (reader.FieldCount == 0) continue;
            var rows = new List<object[]>();
            string[] declared = null;
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
                declared ??= DeclaredTypes(reader);
            }
            declared ??= DeclaredTypes(reader);
            var types = declared.Select((d, i) => ColumnType(d, rows.Select(r => r[i]))).ToArray();
            w.Write((byte)0x81);
            w.Write((ushort)types.Length);
            for (int i = 0; i < types.Length; i++)
            {
                w.Write(0);
                w.Write((ushort)0x0001);
                TypeInfo(w, types[i]);
                BVarChar(w, reader.GetName(i));
            }
            foreach (var row in rows)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < types.Length; i++) Value(w, types[i], row[i]);
            }
            Done(w, doneToken, 0x11, rows.Count);
        } while (reader.NextResult());
        return Math.Max(0, reader.RecordsAffected);
    }

    /// <summary>The columns' declared types, or where there is none (an expression), their values' storage class.</summary>
    static string[] DeclaredTypes(SqliteDataReader reader) =>
        Enumerable.Range(0, reader.FieldCount).Select(i => reader.GetDataTypeName(i).ToUpperInvariant()).ToArray();

    /// <summary>
    /// The type comes from the declared type name alone, so FLOAT, REAL, DECIMAL and MONEY columns
    /// go out as nvarchar text, unlike SQL Server, which sends them in their own types.
    /// </summary>
    static TdsType ColumnType(string declared, IEnumerable<object> values)
    {
        var present = values.Where(v => v != DBNull.Value).ToList();
        if (declared.Contains("BIGINT")) return TdsType.BigInt;
        if (declared.Contains("TINYINT")) return TdsType.TinyInt;
        if (declared.Contains("INT")) return present.All(v => v is long l && l >= int.MinValue && l <= int.MaxValue) ? TdsType.Int : TdsType.BigInt;
        if (declared.Contains("BIT")) return TdsType.Bit;
        if (declared.Contains("DATE")) return TdsType.DateTime;
        if (declared.Contains("UNIQUEIDENTIFIER")) return TdsType.Guid;
        return TdsType.NVarChar;
    }

    static void TypeInfo(BinaryWriter w, TdsType type)
    {
        w.Write(type.Code);
        if (type.Code == TdsType.NVarChar.Code)
        {
            w.Write((ushort)type.Length);
            w.Write(Collation);
        }
        else
        {
            w.Write((byte)type.Length);
        }
    }

    static void Value(BinaryWriter w, TdsType type, object value)
    {
        bool varLength = type.Code == TdsType.NVarChar.Code;
        if (value == null || value == DBNull.Value)
        {
            if (varLength) w.Write((ushort)0xFFFF); else w.Write((byte)0);
            return;
        }
        byte[] data;
        switch (type.Code)
        {
            case 0x26:
                long number = Convert.ToInt64(value, CultureInfo.InvariantCulture);
                data = BitConverter.GetBytes(number)[..type.Length];
                break;
            case 0x68: data = new[] { (byte)(Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0 ? 1 : 0) }; break;
            case 0x24: data = (value is byte[] bytes ? new Guid(bytes) : Guid.Parse(value.ToString())).ToByteArray(); break;
            case 0x6F:
                var date = System.DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture);
                data = BitConverter.GetBytes((int)(date.Date - Epoch).TotalDays)
                    .Concat(BitConverter.GetBytes((uint)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3))).ToArray();
                break;
            default: data = Ucs(Convert.ToString(value, CultureInfo.InvariantCulture)); break;
        }
        if (varLength) w.Write((ushort)data.Length); else w.Write((byte)data.Length);
        w.Write(data);
    }

    /// <summary>
    /// Every error goes out as number 50000 with severity 16, whatever its cause, while SQL Server
    /// reports the number and severity of the actual error.
    /// </summary>
    static void Error(BinaryWriter w, string message)
    {
        var body = new MemoryStream();
        var b = new BinaryWriter(body);
        b.Write(50000);
        b.Write((byte)1);
        b.Write((byte)16);
        b.Write((ushort)message.Length);
        b.Write(Ucs(message));
        BVarChar(b, "SqlServerStandIn");
        BVarChar(b, "");
        b.Write(1);
        w.Write((byte)0xAA);
        w.Write((ushort)body.Length);
        w.Write(body.ToArray());
    }

    /// <summary>A parameter of an RPC request: its name, status, type and value.</summary>
    record Parameter(string Name, bool Output, TdsType Type, object Value);

    void Rpc(BinaryWriter w, byte[] payload)
    {
        var r = new BinaryReader(new MemoryStream(payload));
        r.BaseStream.Position = SkipHeaders(payload);
        ushort nameLength = r.ReadUInt16();
        // An RPC sent by procedure id is recognised only for sp_executesql; any other id becomes
        // "?" and fails as an unknown procedure, while SQL Server runs all of its special
        // procedures.
        string proc = nameLength == 0xFFFF ? (r.ReadUInt16() == 10 ? "SP_EXECUTESQL" : "?") : Encoding.Unicode.GetString(r.ReadBytes(nameLength * 2)).ToUpperInvariant();
        r.ReadUInt16();
        var parameters = new List<Parameter>();
        while (r.BaseStream.Position < payload.Length) parameters.Add(ReadParameter(r));
        var values = parameters.Where(p => p.Name != "").ToDictionary(p => p.Name, p => p.Value);
        try
        {
            if (proc == "SP_EXECUTESQL")
            {
                long count = Execute(w, Translate((string)parameters[0].Value), values, 0xFF);
                Done(w, 0xFF, 0x11, count);
            }
            else if (Procedures.TryGetValue(proc, out var body))
            {
                foreach (string statement in body)
                {
                    // Inside a procedure only the form SELECT @var = expression is treated as an
                    // assignment, storing the scalar result for later statements and output
                    // parameters; DECLARE, SET, IF and the like go to SQLite as written, where SQL
                    // Server would run them itself.
                    var assign = Regex.Match(statement, @"^\s*SELECT\s+(@\w+)\s*=\s*(.*)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                    if (!assign.Success)
                    {
                        Done(w, 0xFF, 0x11, Execute(w, Translate(statement), values, 0xFF));
                        continue;
                    }
                    using var command = new SqliteCommand(Translate("SELECT " + assign.Groups[2].Value), db);
                    foreach (var p in values) command.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
                    values[assign.Groups[1].Value] = command.ExecuteScalar();
                }
            }
            else
            {
                throw new SqliteException("Could not find stored procedure '" + proc + "'.", 1);
            }
        }
        catch (Exception e)
        {
            w.BaseStream.SetLength(0);
            Error(w, e.Message);
            Done(w, 0xFE, 0x02, 0);
            return;
        }
        // The return status is always 0, where SQL Server sends the procedure's RETURN value.
        w.Write((byte)0x79);
        w.Write(0);
        for (int i = 0; i < parameters.Count; i++)
        {
            if (!parameters[i].Output) continue;
            w.Write((byte)0xAC);
            w.Write((ushort)i);
            BVarChar(w, parameters[i].Name);
            w.Write((byte)1);
            w.Write(0);
            w.Write((ushort)0x0001);
            TypeInfo(w, parameters[i].Type);
            // An output parameter of sp_executesql comes back with the value it was sent with,
            // since nothing assigns it there; SQL Server returns the value the statement set.
            Value(w, parameters[i].Type, values[parameters[i].Name]);
        }
        Done(w, 0xFE, 0, 0);
    }

    /// <summary>Reads the parameter types this project's calls send: int, bigint, bit, datetime, uniqueidentifier and nvarchar.</summary>
    static Parameter ReadParameter(BinaryReader r)
    {
        string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
        bool output = (r.ReadByte() & 0x01) != 0;
        byte code = r.ReadByte();
        switch (code)
        {
            case 0x26: case 0x68: case 0x6F: case 0x24:
            {
                var type = new TdsType(code, r.ReadByte());
                byte[] data = r.ReadBytes(r.ReadByte());
                return new Parameter(name, output, type, data.Length == 0 ? null : ToSqlite(type, data));
            }
            case 0xE7:
            {
                ushort max = r.ReadUInt16();
                r.ReadBytes(5);
                byte[] data = max == 0xFFFF ? Plp(r) : r.ReadUInt16() is ushort len and not 0xFFFF ? r.ReadBytes(len) : null;
                return new Parameter(name, output, TdsType.NVarChar, data == null ? null : Encoding.Unicode.GetString(data));
            }
            default: throw new IOException("unsupported parameter type 0x" + code.ToString("X2"));
        }
    }

    static byte[] Plp(BinaryReader r)
    {
        if (r.ReadUInt64() == ulong.MaxValue) return null;
        var data = new MemoryStream();
        for (uint chunk = r.ReadUInt32(); chunk != 0; chunk = r.ReadUInt32()) data.Write(r.ReadBytes((int)chunk));
        return data.ToArray();
    }

    /// <summary>A parameter's value as SQLite stores it: numbers, text dates and GUIDs as Guid.ToString() gives them.</summary>
    static object ToSqlite(TdsType type, byte[] data)
    {
        switch (type.Code)
        {
            case 0x24: return new Guid(data).ToString();
            case 0x6F:
                var date = Epoch.AddDays(BitConverter.ToInt32(data)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(data, 4) / 0.3));
                return date.ToString(DateFormat, CultureInfo.InvariantCulture);
            default:
                return data.Length switch { 1 => data[0], 4 => BitConverter.ToInt32(data), _ => BitConverter.ToInt64(data) };
        }
    }

    void TransactionRequest(BinaryWriter w, byte[] payload)
    {
        ushort request = BitConverter.ToUInt16(payload, SkipHeaders(payload));
        // Request types other than begin, commit and rollback, such as save points, are answered
        // with DONE and do nothing, unlike SQL Server.
        switch (request)
        {
            case 5:
                new SqliteCommand("BEGIN", db).ExecuteNonQuery();
                transactionId = Environment.TickCount64 | 1;
                EnvChange(w, 8, BitConverter.GetBytes(transactionId), Array.Empty<byte>());
                break;
            case 7: EnvChange(w, 9, Array.Empty<byte>(), BitConverter.GetBytes(EndTransaction("COMMIT"))); break;
            case 8: EnvChange(w, 10, Array.Empty<byte>(), BitConverter.GetBytes(EndTransaction("ROLLBACK"))); break;
        }
        Done(w, 0xFD, 0, 0);
    }

    long EndTransaction(string sql)
    {
        long id = transactionId;
        if (id != 0) new SqliteCommand(sql, db).ExecuteNonQuery();
        transactionId = 0;
        return id;
    }
}
