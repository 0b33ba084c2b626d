/*
 * Declares the COM-visible contract that COM clients use to reach the login, query, SQL and
 * processing calls that the KBpLiqPS class forwards to the remote service.
 */
using System;
using System.Runtime.InteropServices;

namespace KBpLiqPSBD
{
    [ComVisible(true)]
    [Guid("87CBDB96-5BB7-4DA4-A393-CBF7A9F5E3F2")]
    public interface IKBpLiqPS
    {
        void Set_Appserver(string valueA, string valueB);
        /// <summary>
        /// The out parameters are object and string, so COM sees them as variants and strings. The
        /// implementation returns 0 with the error text when a communication error or timeout
        /// occurs.
        /// </summary>
        Int32 ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        Int32 Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        Int32 GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        Int32 EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        Int32 Procesar(object pDataIn, out object pDataOut, out string pStError);
        Int32 Progreso(object pDataIn, out object pDataOut, out string pStError);
       
    }
}
