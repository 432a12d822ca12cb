// Stand-in for the SQL Server of a Configuration Manager site, which can't run here. It speaks as much
// of TDS 7.4 on 127.0.0.1 as System.Data.SqlClient needs: pre-login (no encryption), a SQL Server
// login checked against the user and password given at its start, and SQL batches, which it hands to
// an SQLite database (Mono.Data.Sqlite) filled from the SQL data file given at its start, in which
// the views v_GS_COMPUTER_SYSTEM and v_GS_SYSTEM_ENCLOSURE are tables. Columns come back as nvarchar.
// Start: mono SqlServer.exe <data.sql> [port, 0 = any free one] [user password]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;

public class SqlServerStub
{
    private readonly SqliteConnection _database = new SqliteConnection("Data Source=:memory:");
    private readonly TcpListener _listener;
    private readonly string _user;
    private readonly string _password;

    /// <summary>The server as a connection string names it: 127.0.0.1,port.</summary>
    public string DataSource { get; private set; }

    public SqlServerStub(string dataFile, int port, string user, string password)
    {
        _database.Open();
        using (SqliteCommand command = _database.CreateCommand())
        {
            command.CommandText = File.ReadAllText(dataFile);
            command.ExecuteNonQuery();
        }
        _user = user;
        _password = password;
        _listener = new TcpListener(IPAddress.Loopback, port);
        _listener.Start();
        DataSource = "127.0.0.1," + ((IPEndPoint)_listener.LocalEndpoint).Port;
        new Thread(Listen) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        _listener.Stop();
    }

    private void Listen()
    {
        while (true)
        {
            TcpClient client;
            try { client = _listener.AcceptTcpClient(); }
            catch (Exception) { return; }
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    private void Serve(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            try
            {
                byte type;
                byte[] message;
                while ((message = ReadMessage(stream, out type)) != null)
                {
                    MemoryStream reply = new MemoryStream();
                    BinaryWriter writer = new BinaryWriter(reply, Encoding.Unicode);
                    if (type == 0x12) PreLogin(writer);
                    else if (type == 0x10) Login(message, writer);
                    else if (type == 0x01) Batch(Encoding.Unicode.GetString(message, BitConverter.ToInt32(message, 0), message.Length - BitConverter.ToInt32(message, 0)), writer);
                    else if (type == 0x06) Done(writer, 0x20, 0);
                    else return;
                    WriteMessage(stream, reply.ToArray());
                }
            }
            catch (IOException) { }
        }
    }

    private static byte[] ReadMessage(Stream stream, out byte type)
    {
        MemoryStream message = new MemoryStream();
        byte[] header = new byte[8];
        type = 0;
        do
        {
            if (!ReadFully(stream, header, 8)) return null;
            type = header[0];
            byte[] data = new byte[((header[2] << 8) | header[3]) - 8];
            if (!ReadFully(stream, data, data.Length)) return null;
            message.Write(data, 0, data.Length);
        } while ((header[1] & 0x01) == 0);
        return message.ToArray();
    }

    private static bool ReadFully(Stream stream, byte[] buffer, int count)
    {
        for (int read = 0, n; read < count; read += n)
        {
            if ((n = stream.Read(buffer, read, count - read)) <= 0) return false;
        }
        return true;
    }

    private static void WriteMessage(Stream stream, byte[] message)
    {
        byte packet = 1;
        int offset = 0;
        do
        {
            int length = Math.Min(4088, message.Length - offset);
            bool last = offset + length == message.Length;
            stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packet++, 0 }, 0, 8);
            stream.Write(message, offset, length);
            offset += length;
        } while (offset < message.Length);
    }

    /// <summary>Answers with the server version, encryption not supported and no MARS.</summary>
    private static void PreLogin(BinaryWriter writer)
    {
        writer.Write(new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF,
            11, 0, 0x08, 0x34, 0, 0, 2, 0, 0 });
    }

    private void Login(byte[] login, BinaryWriter writer)
    {
        string user = LoginField(login, 40);
        byte[] password = new byte[BitConverter.ToUInt16(login, 46) * 2];
        for (int i = 0; i < password.Length; i++)
        {
            int b = login[BitConverter.ToUInt16(login, 44) + i] ^ 0xA5;
            password[i] = (byte)((b >> 4) | (b << 4));
        }
        if (_user != null && (user != _user || Encoding.Unicode.GetString(password) != _password))
        {
            Error(writer, 18456, 14, string.Format("Login failed for user '{0}'.", user));
            return;
        }
        string database = LoginField(login, 68);
        writer.Write((byte)0xE3);
        writer.Write((ushort)(3 + 2 * (database.Length + "master".Length)));
        writer.Write((byte)1);
        BVarChar(writer, database);
        BVarChar(writer, "master");
        writer.Write((byte)0xAD);
        writer.Write((ushort)(10 + 2 * "SqlServer".Length));
        writer.Write(new byte[] { 1, 0x74, 0, 0, 4 });
        BVarChar(writer, "SqlServer");
        writer.Write(new byte[] { 11, 0, 0x08, 0x34 });
        Done(writer, 0, 0);
    }

    private static string LoginField(byte[] login, int position)
    {
        return Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, position), BitConverter.ToUInt16(login, position + 2) * 2);
    }

    /// <summary>Runs the batch on the SQLite database and sends its rows back.</summary>
    private void Batch(string sql, BinaryWriter writer)
    {
        lock (_database)
        {
            try
            {
                using (SqliteCommand command = new SqliteCommand(sql, _database))
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    long rows = 0;
                    if (reader.FieldCount > 0)
                    {
                        writer.Write((byte)0x81);
                        writer.Write((ushort)reader.FieldCount);
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            writer.Write(new byte[] { 0, 0, 0, 0, 1, 0, 0xE7, 0x40, 0x1F, 0x09, 0x04, 0xD0, 0x00, 0x34 });
                            BVarChar(writer, reader.GetName(i));
                        }
                        for (; reader.Read(); rows++)
                        {
                            writer.Write((byte)0xD1);
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                if (reader.IsDBNull(i))
                                {
                                    writer.Write(ushort.MaxValue);
                                    continue;
                                }
                                string value = Convert.ToString(reader.GetValue(i));
                                writer.Write((ushort)(value.Length * 2));
                                writer.Write(value.ToCharArray());
                            }
                        }
                    }
                    Done(writer, 0x10, rows);
                }
            }
            catch (SqliteException ex)
            {
                Error(writer, 50000, 16, ex.Message);
            }
        }
    }

    private static void Error(BinaryWriter writer, int number, byte severity, string text)
    {
        writer.Write((byte)0xAA);
        writer.Write((ushort)(4 + 1 + 1 + 2 + text.Length * 2 + 1 + 2 * "SqlServer".Length + 1 + 4));
        writer.Write(number);
        writer.Write((byte)1);
        writer.Write(severity);
        writer.Write((ushort)text.Length);
        writer.Write(text.ToCharArray());
        BVarChar(writer, "SqlServer");
        BVarChar(writer, "");
        writer.Write(1);
        Done(writer, 0x02, 0);
    }

    private static void Done(BinaryWriter writer, ushort status, long rows)
    {
        writer.Write((byte)0xFD);
        writer.Write(status);
        writer.Write((ushort)0);
        writer.Write(rows);
    }

    private static void BVarChar(BinaryWriter writer, string text)
    {
        writer.Write((byte)text.Length);
        writer.Write(text.ToCharArray());
    }

    public static void Main(string[] args)
    {
        SqlServerStub stub = new SqlServerStub(args[0], args.Length > 1 ? int.Parse(args[1]) : 0,
            args.Length > 3 ? args[2] : null, args.Length > 3 ? args[3] : null);
        Console.WriteLine(stub.DataSource);
        Thread.Sleep(Timeout.Infinite);
    }
}
