/*
 * xUnit tests that run KNmMcpar against the stub AppServer, hosted in process on a free loopback
 * port. xUnit creates a new instance for each test, so every test gets its own host and client,
 * and Dispose tears both down. Some tests close the host and reopen it on the same port, which
 * drops the per-session stub state. They then check how the client behaves across the lost
 * session.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmMcparBD;
using Xunit;

namespace KNmMcparBD.Tests
{
    public class KNmMcparTests : IDisposable
    {
        int port;
        ServiceHost host;
        KNmMcpar server = new KNmMcpar();
        object dataOut;
        string error;

        public KNmMcparTests()
        {
            // Port 0 lets the system pick a free port; the listener is stopped so the host can
            // bind that same port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = KNmMcparWCF.Program.Open(port);
            server.Set_Appserver("localhost", port.ToString());
        }

        public void Dispose()
        {
            server.Dispose();
            host.Close();
        }

        /// <summary>
        /// Asserts that a login with fixed credentials succeeds; the stub then holds "ana" as its
        /// user.
        /// </summary>
        void Login()
        {
            Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
        }

        [Fact]
        public void LoginAcceptedOrRefused()
        {
            // An empty password is refused with code 1, and the stub's message contains
            // "rechazado".
            Assert.Equal(1, server.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error));
            Assert.Contains("rechazado", error);
            Login();
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);
            // After a restart the test expects ProgramLogin to return 1. Compare the
            // lost-connection test, where EjecutarSQL after the same restart returns 0.
            host.Close();
            host = KNmMcparWCF.Program.Open(port);
            Assert.Equal(1, server.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
        }

        [Fact]
        public void GenericAnswersWithTheCompanyAssigned()
        {
            Login();
            server.AsignaEmpresa(new object[] { "E01" });
            // The stub echoes its input and then appends the user and the company. The leading ""
            // is therefore what reaches it when DBNull.Value is passed.
            Assert.Equal(0, server.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "", "ana", "E01" }, (object[])dataOut);
        }

        [Fact]
        public void ProgramCalls()
        {
            Login();
            // Duration makes the difference absolute, so a server clock slightly ahead also
            // passes.
            Assert.True((DateTime.Now - server.BuscarFechaServidor()).Duration() < TimeSpan.FromMinutes(1));
            server.ActualizarSalidas("NM001");
            server.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "C:/kactus", "A", "ana", out dataOut);
            // The stub builds each entry as pStParams + "/" + code + ".exe".
            Assert.Equal(new object[] { "C:/kactus/NM001.exe", "C:/kactus/NM002.exe" }, (object[])dataOut);
            // The stub returns the number of elements passed in.
            Assert.Equal(3, server.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void EjecutarSQLReturnsRowsOrTheError()
        {
            Login();
            Assert.Equal(0, server.EjecutarSQL(new object[] { "create table t (id int, name text)" }, out dataOut, out error));
            // The result of the insert is not checked; only the select below is.
            server.EjecutarSQL(new object[] { "insert into t values (1, 'uno'), (2, null)" }, out dataOut, out error);
            Assert.Equal(0, server.EjecutarSQL(new object[] { "select id, name from t order by id" }, out dataOut, out error));
            object[] rows = (object[])dataOut;
            Assert.Equal(new object[] { 1, "uno" }, (object[])rows[0]);
            // A SQL NULL comes back as null, because the stub maps IsDBNull columns to null.
            Assert.Equal(new object[] { 2, null }, (object[])rows[1]);
            // An unknown table returns code 1 with SQLite's message instead of throwing.
            Assert.Equal(1, server.EjecutarSQL(new object[] { "select * from missing" }, out dataOut, out error));
            Assert.Contains("no such table", error);
        }

        [Fact]
        public void ProviderCalls()
        {
            Login();
            int count, recsOut;
            object owner = "o", parameters = "p", packet = new byte[] { 1, 2, 3 };
            // The stub returns null and the test expects DBNull.Value. The stub keeps the packet
            // under "clientes", which is what AS_GetRecords returns below.
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("clientes", packet, -1, out count, ref owner));
            Assert.Equal(0, count);
            Assert.Equal(packet, server.AS_GetRecords("clientes", -1, out recsOut, 0, null, ref parameters, ref owner));
            // "p" was passed in, but after the call parameters is expected to be "".
            Assert.Equal("", parameters);
            // "clientes" is the only name, since it is the only provider stored so far.
            Assert.Equal("clientes", server.AS_GetProviderNames());
            Assert.Equal("clientes:o", server.AS_GetParams("clientes", ref owner));
            Assert.Equal("clientes:2:fila", server.AS_RowRequest("clientes", "fila", 2, ref owner));
            // The stub joins the data it receives with commas; here that gives an empty string
            // after the colon.
            Assert.Equal("clientes:", server.AS_DataRequest("clientes", DBNull.Value));
            parameters = null;
            server.AS_Execute("clientes", "create table c (id int)", ref parameters, ref owner);
            server.AS_Execute("clientes", "insert into c values (1), (2)", ref parameters, ref owner);
            // The stub writes ExecuteNonQuery's count into Params; the insert of two rows gives 2.
            Assert.Equal(2, parameters);
        }

        [Fact]
        public void ServerFaultBecomesCOMException()
        {
            Login();
            // The stub throws a FaultException with this text, and the test expects a COMException
            // carrying the same message.
            Assert.Equal("Codigo de programa vacio", Assert.Throws<COMException>(() => server.ActualizarSalidas("")).Message);
        }

        [Fact]
        public void EjecutarSQLLogsInAgainWhenTheConnectionIsLost()
        {
            Login();
            // The reopened host has a new session with no user. The 0 below means the test expects
            // the client to log in again before running the SQL.
            host.Close();
            host = KNmMcparWCF.Program.Open(port);
            Assert.Equal(0, server.EjecutarSQL(new object[] { "select 7" }, out dataOut, out error));
            // SQLite returns the integer literal as a long, hence 7L.
            Assert.Equal(new object[] { 7L }, (object[])((object[])dataOut)[0]);
        }

        [Fact]
        public void CallsFailAfterDispose()
        {
            Login();
            // The class's Dispose calls server.Dispose again after this.
            server.Dispose();
            Assert.Throws<COMException>(() => server.Generic(DBNull.Value, out dataOut));
        }
    }
}
