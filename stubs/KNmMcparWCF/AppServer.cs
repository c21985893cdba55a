// Stand-in for the application server: the service IKNmMcparWCF, one instance per session,
// with an in-memory SQLite database of its own.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Mono.Data.Sqlite;
using KNmMcparBD.ServiceReference;

namespace KNmMcparWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IKNmMcparWCF, IDisposable
    {
        string user;
        string company = "";
        SqliteConnection db;
        Dictionary<string, object> packets = new Dictionary<string, object>();

        void Logged()
        {
            if (user == null)
            {
                throw new FaultException("No ha iniciado sesion en el servidor de aplicaciones");
            }
        }

        SqliteCommand Command(string sql)
        {
            Logged();
            if (db == null)
            {
                db = new SqliteConnection("Data Source=:memory:");
                db.Open();
            }
            return new SqliteCommand(sql, db);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Logged();
            packets[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Logged();
            object packet;
            packets.TryGetValue(ProviderName, out packet);
            RecsOut = packet == null ? 0 : 1;
            return packet;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Logged();
            return ProviderName + ":" + string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            Logged();
            return string.Join(",", packets.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Logged();
            return ProviderName + ":" + OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Logged();
            return ProviderName + ":" + RequestType + ":" + Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            using (SqliteCommand command = Command(CommandText))
            {
                Params = command.ExecuteNonQuery();
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string name = pDataIN.Length > 0 ? pDataIN[0] as string : null;
            string password = pDataIN.Length > 1 ? pDataIN[1] as string : null;
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password))
            {
                pDataOUT = new object[0];
                pStError = "Ingreso rechazado: usuario o clave vacios";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Logged();
            List<object> answer = new List<object>(pDataIN);
            answer.Add(user);
            answer.Add(company);
            pDataOUT = answer.ToArray();
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Logged();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Logged();
            if (string.IsNullOrEmpty(pStCodProg))
            {
                throw new FaultException("Codigo de programa vacio");
            }
            Console.WriteLine(user + " salio de " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Logged();
            pDataOUT = Array.ConvertAll(pArrPrograma, code => (object)(pStParams + "/" + code + ".exe"));
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Logged();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Logged();
            company = (string)pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            List<object> rows = new List<object>();
            pStError = "";
            try
            {
                using (SqliteCommand command = Command((string)pDataIN[0]))
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++)
                        {
                            row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                        }
                        rows.Add(row);
                    }
                }
                pDataOUT = rows.ToArray();
                return 0;
            }
            catch (SqliteException error)
            {
                pDataOUT = new object[0];
                pStError = error.Message;
                return 1;
            }
        }

        public void Dispose()
        {
            if (db != null)
            {
                db.Dispose();
            }
        }
    }
}
