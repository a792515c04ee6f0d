/*
 * Declares the COM-visible contract, under a fixed interface GUID, that COM clients call on
 * KSlConet. Arrays travel as object so COM variants can be passed, and results come back through
 * int return codes and out parameters.
 */
using System;
using System.Runtime.InteropServices;

namespace KSlConetBD
{
    [Guid("3AE6E0F3-9561-4FB5-B7BA-D4E130A516A8")]
    [ComVisible(true)]
    public interface IKSlConet
    {
        /// <summary>
        /// Must be called first, because it creates the service channel that every other member
        /// uses.
        /// </summary>
        void Set_Appserver(String valueA, String valueB);

        int ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int InvoActializaPuestos(object pDataIn, out object pDataOut, out string pStError);
        int GenerarConsolidadoUnico(object pDataIn, out object pDataOut, out string pStError);      

    }
}
