// Stand-in for SQL Server, for running and testing the site on this machine; it is not SQL Server.
// It listens on 127.0.0.1:1433, speaks the part of TDS 7.4 that Mono's System.Data.SqlClient uses
// for the hospital page (prelogin, login, SQL batch, sp_executesql with nvarchar parameters and
// result rows) and runs each statement on an in-memory SQLite database, loaded at start from the
// .sql files named on the command line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Data.Sqlite;

class SqlServer
{
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly SqliteConnection db = new SqliteConnection("Data Source=:memory:");

    static void Main(string[] args)
    {
        db.Open();
        foreach (string file in args)
            new SqliteCommand(File.ReadAllText(file), db).ExecuteNonQuery();
        TcpListener listener = new TcpListener(IPAddress.Loopback, 1433);
        listener.Start();
        Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:1433");
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)).Start();
        }
    }

    static void Serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                Stream stream = client.GetStream();
                while (true)
                {
                    byte type;
                    byte[] message = Read(stream, out type);
                    BinaryWriter reply = new BinaryWriter(new MemoryStream());
                    if (type == 0x12)
                        PreLogin(reply);
                    else if (type == 0x10)
                        Login(reply);
                    else if (type == 0x01)
                    {
                        int start = BitConverter.ToInt32(message, 0);   // after ALL_HEADERS
                        Run(reply, new SqliteCommand(Encoding.Unicode.GetString(message, start, message.Length - start)));
                    }
                    else if (type == 0x03)
                        Rpc(reply, message);
                    Send(stream, ((MemoryStream)reply.BaseStream).ToArray());
                }
            }
            catch (Exception)
            {
                // The client closed the connection, or a statement failed: the connection is dropped.
            }
        }
    }

    // Reads one message: its packets up to the one whose status has the end-of-message bit.
    static byte[] Read(Stream stream, out byte type)
    {
        MemoryStream message = new MemoryStream();
        byte[] header = new byte[8];
        do
        {
            stream.ReadExactly(header);
            byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
            stream.ReadExactly(body);
            message.Write(body);
        } while ((header[1] & 1) == 0);
        type = header[0];
        return message.ToArray();
    }

    static void Send(Stream stream, byte[] data)
    {
        for (int at = 0; ; at += 4088)
        {
            int size = Math.Min(4088, data.Length - at);
            bool last = at + size == data.Length;
            stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((size + 8) >> 8), (byte)(size + 8), 0, 0, 1, 0 });
            stream.Write(data, at, size);
            if (last)
                break;
        }
    }

    static void PreLogin(BinaryWriter w)
    {
        // VERSION, ENCRYPTION, INSTOPT, THREADID (empty) and MARS, each as token, offset and length;
        // then their values: version 15.0, encryption not supported, instance ok, MARS off.
        w.Write(new byte[] { 0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 0, 4, 0, 34, 0, 1, 0xFF,
            15, 0, 0, 0, 0, 0, 2, 0, 0 });
    }

    static void Login(BinaryWriter w)
    {
        w.Write((byte)0xE3);   // ENVCHANGE: SQL collation
        w.Write((ushort)8);
        w.Write((byte)7);
        w.Write((byte)5);
        w.Write(Collation);
        w.Write((byte)0);
        byte[] name = Encoding.Unicode.GetBytes("SqlServer stand-in");
        w.Write((byte)0xAD);   // LOGINACK: T-SQL, TDS 7.4, program name and version
        w.Write((ushort)(10 + name.Length));
        w.Write((byte)1);
        w.Write(new byte[] { 0x74, 0, 0, 4 });
        w.Write((byte)(name.Length / 2));
        w.Write(name);
        w.Write(new byte[] { 15, 0, 0, 0 });
        Done(w, 0);
    }

    // sp_executesql: the statement, its declaration list, then each named nvarchar value.
    static void Rpc(BinaryWriter w, byte[] m)
    {
        int at = BitConverter.ToInt32(m, 0) + 6;   // ALL_HEADERS, 0xFFFF, proc id, option flags
        SqliteCommand command = new SqliteCommand();
        List<string> unnamed = new List<string>();
        while (at < m.Length)
        {
            string name = Encoding.Unicode.GetString(m, at + 1, m[at] * 2);
            at += 1 + m[at] * 2 + 1 + 1 + 2 + 5;   // name, status, type, max length, collation
            int length = BitConverter.ToUInt16(m, at);
            string value = Encoding.Unicode.GetString(m, at + 2, length);
            at += 2 + length;
            if (name == "")
                unnamed.Add(value);
            else
                command.Parameters.AddWithValue(name, value);
        }
        command.CommandText = unnamed[0];
        Run(w, command);
    }

    // Columns declared int go back as INTN, all others as NVARCHAR.
    static void Run(BinaryWriter w, SqliteCommand command)
    {
        lock (db)
        {
            command.Connection = db;
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                bool[] isInt = new bool[reader.FieldCount];
                w.Write((byte)0x81);   // COLMETADATA
                w.Write((ushort)reader.FieldCount);
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    isInt[i] = reader.GetDataTypeName(i).Equals("int", StringComparison.OrdinalIgnoreCase);
                    w.Write(0);   // user type
                    w.Write((ushort)1);   // flags: nullable
                    if (isInt[i])
                        w.Write(new byte[] { 0x26, 4 });
                    else
                    {
                        w.Write((byte)0xE7);
                        w.Write((ushort)8000);
                        w.Write(Collation);
                    }
                    w.Write((byte)reader.GetName(i).Length);
                    w.Write(Encoding.Unicode.GetBytes(reader.GetName(i)));
                }
                long rows = 0;
                for (; reader.Read(); rows++)
                {
                    w.Write((byte)0xD1);   // ROW
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        if (reader.IsDBNull(i))
                            w.Write(isInt[i] ? new byte[] { 0 } : new byte[] { 0xFF, 0xFF });
                        else if (isInt[i])
                        {
                            w.Write((byte)4);
                            w.Write(reader.GetInt32(i));
                        }
                        else
                        {
                            byte[] text = Encoding.Unicode.GetBytes(reader.GetString(i));
                            w.Write((ushort)text.Length);
                            w.Write(text);
                        }
                    }
                }
                Done(w, rows);
            }
        }
    }

    static void Done(BinaryWriter w, long rows)
    {
        w.Write((byte)0xFD);
        w.Write((ushort)0x10);   // status: the count is valid
        w.Write((ushort)0);
        w.Write(rows);
    }
}
