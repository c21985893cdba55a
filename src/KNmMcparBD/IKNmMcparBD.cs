/*
 * Declares the COM-visible contract, pinned by a fixed GUID, for pointing the component at a host
 * and port, logging a program in, and running server requests that pass loosely typed object
 * values and out results.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmMcparBD
{
    [ComVisible(true),
System.Runtime.InteropServices.Guid("4D35E273-97B0-4BEF-93DB-7E2EC954BB4C")]

    public interface IKNmMcpar
    {
        void Set_Appserver(string host, string port);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
