/*
 * Declares the COM-visible interface, under a fixed GUID, that COM clients call. Its methods
 * mostly mirror operations of the WCF contract, with arrays passed as plain object values.
 */
using System;
using System.Runtime.InteropServices;

namespace KBiRegdiBD
{
    [ComVisible(true)]
    [Guid("17DA29A2-A76E-45DF-B702-2A732EF6B38D")]
    public interface IKBiRegdi
    {
        /// <summary>
        /// Must run before the other methods, since it builds the service channel they all call
        /// through.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);

        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams,
            string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int DiasTrab(object pDataIn, out object pDataOut, out string pStError);
        int EnviarCorreo(object pDataIn, out object pDataOut, out string pStError);
    }

}
